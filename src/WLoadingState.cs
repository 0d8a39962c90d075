/// <summary>
/// Runs a LoadingStateArgs: enters its loader while WLoadingPanel shows; when the loader is
/// complete it closes the panel, completes and enters nextStateType with nextStateArgs (which may
/// be this state again).
/// </summary>
public class WLoadingState : WGameState
{
    private LoadingStateArgs _loadingArgs;

    public WLoadingState(WGameMachine machine) : base(machine)
    { }

    public override bool Enter(WState preState, StateArgs stateArgs)
    {
        if (base.Enter(preState, stateArgs))
        {
            _loadingArgs = (LoadingStateArgs)stateArgs;
            WEntry.instance.GetManager<WUIManager>().OpenPanel<WLoadingPanel>();
            _loadingArgs.loader.Enter(_loadingArgs.loaderEnterArgs);
            return true;
        }
        return false;
    }

    public override void DoUpdate()
    {
        base.DoUpdate();
        if (_loadingArgs.loader.isComplete)
        {
            WEntry.instance.GetManager<WUIManager>().ClosePanel<WLoadingPanel>();
            _statePhase = EStatePhase.Complete;
            machine.Enter(_loadingArgs.nextStateType, _loadingArgs.nextStateArgs);
        }
    }
}
