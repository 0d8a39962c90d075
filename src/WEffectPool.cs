/// <summary>
/// Instances of effect prefabs, by short path.
/// </summary>
public class WEffectPool : WMultInstancePool
{
}
