/// <summary>
/// A state of a WStateMachine. Enter starts it (phase Doing); a subclass sets _statePhase to
/// Complete when done, and the machine then leaves it. Leaving calls the entry's callback with
/// true when the state completed, false otherwise.
/// </summary>
public abstract class WState : WLogic
{
    protected EStatePhase _statePhase = EStatePhase.Empty;
    public EStatePhase statePhase
    {
        get { return _statePhase; }
    }

    protected StateArgs _stateArgs;

    private WStateMachine _machine;
    public WStateMachine machine
    {
        get { return _machine; }
    }

    public WState(WStateMachine machine)
    {
        _machine = machine;
    }

    /// <summary>
    /// Trunk states replace each other; branch states run beside the trunk.
    /// </summary>
    public virtual EStateLevel stateLevel
    {
        get { return EStateLevel.Trunk; }
    }

    public virtual bool Enter(WState preState, StateArgs stateArgs)
    {
        _statePhase = EStatePhase.Doing;
        _stateArgs = stateArgs;
        return true;
    }

    /// <summary>
    /// Entered again while running: the new args replace the old ones, whose callback gets false.
    /// </summary>
    public virtual bool Merge(StateArgs stateArgs)
    {
        DelayCompleteCallBack(_stateArgs, false);
        _stateArgs = stateArgs;
        _statePhase = EStatePhase.Doing;
        return true;
    }

    public virtual void Leave()
    {
        StateArgs stateArgs = _stateArgs;
        _stateArgs = null;
        DelayCompleteCallBack(stateArgs, _statePhase == EStatePhase.Complete);
        _statePhase = EStatePhase.Empty;
    }

    /// <summary>
    /// The callback runs at the end of the machine's next DoUpdate, after the current transition.
    /// </summary>
    public void DelayCompleteCallBack(StateArgs stateArgs, bool result)
    {
        _machine.DelayCallBack(stateArgs, result);
    }
}
