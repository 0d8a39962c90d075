/// <summary>
/// Game state machine that registers a GamingState once the base initialization has run.
/// </summary>
public class GameMachine : WGameMachine
{
    public GameMachine() : base()
    {

    }
    public override void Initialize()
    {
        base.Initialize();
        this.RegistState(new GamingState(this));
    }
}
