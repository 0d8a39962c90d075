/// <summary>
/// Subclass of WMsgHandleManager that adds nothing; Initialize only calls the base.
/// </summary>
public class GameMsgHandkeManager : WMsgHandleManager
{
    public GameMsgHandkeManager()
    {

    }
    public override void Initialize()
    {
        base.Initialize();
    }
}
