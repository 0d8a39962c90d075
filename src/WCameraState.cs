/// <summary>
/// Base for states of a WCameraMachine: Enter reaches the base only when the owner is a
/// WCameraMachine, otherwise it fails through the delayed completion callback; CameraStateArgs
/// ignores its id.
/// </summary>
public abstract class WCameraState : WState
{
    public WCameraState(WCameraMachine machine) : base(machine)
    { }

    protected WCameraMachine cameraMachine
    {
        get
        {
            return machine as WCameraMachine;
        }
    }

    public override bool Enter(WState preState, StateArgs stateArgs)
    {
        if (cameraMachine != null)
        {
            return base.Enter(preState, stateArgs);
        }
        else
        {
            DelayCompleteCallBack(stateArgs, false);
        }
        return false;
    }
}

public class CameraStateArgs : StateArgs
{
    public CameraStateArgs(int id) : base(null)
    { }
}
