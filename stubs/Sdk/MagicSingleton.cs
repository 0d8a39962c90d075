// Stand-in for the Magic platform SDK's singleton holder.

/// <summary>
/// One instance of T, made on first use.
/// </summary>
public class MagicSingleton<T> where T : class, new()
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
                _instance = new T();
            return _instance;
        }
    }
}
