/// <summary>
/// A state machine bound to one WCamera that registers a WDefaultState on Initialize and enters it
/// when the base null-trunk handling still leaves no trunk state.
/// </summary>
public class WCameraMachine : WStateMachine
{
    protected WCamera _wCamera;
    public WCameraMachine(WCamera lCamera)
        : base()
    {
        _wCamera = lCamera;
    }

    public WCamera wCamera
    {
        get
        {
            return _wCamera;
        }
    }

    public override void Initialize()
    {
        base.Initialize();
        RegistState(new WDefaultState(this));
    }

    protected override void WhileThunkStateIsNull()
    {
        base.WhileThunkStateIsNull();
        if (_currentTrunkState == null)
        {
            Enter<WDefaultState>(null);
        }
    }
}
