/// <summary>
/// Game-level state bound to a GameMachine, adding nothing beyond WGameState.
/// </summary>
public class GameState : WGameState
{
    public GameState(GameMachine machine) : base(machine)
    {
    }
}
