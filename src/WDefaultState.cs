/// <summary>
/// The camera machine's default state; it adds nothing to WCameraState.
/// </summary>
public class WDefaultState : WCameraState
{
    private CameraStateArgs _defStateArgs;

    public WDefaultState(WCameraMachine machine) : base(machine)
    { }
}
