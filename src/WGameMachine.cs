/// <summary>
/// The game's state machine; registers the framework's own states.
/// </summary>
public class WGameMachine : WStateMachine
{
    public WGameMachine() : base()
    { }

    public override void Initialize()
    {
        base.Initialize();
        RegistState(new WVerifyCacheState(this));
        RegistState(new WLoadingState(this));
    }
}
