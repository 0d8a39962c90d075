/*
 * Runs the registered states, keyed by type: at most one trunk state, plus branch states beside
 * it. Enter leaves the old trunk before entering a new one, merges fresh args into a state that is
 * running and not Complete, and restarts a running state that is already Complete. DoUpdate drives
 * the trunk and then each branch, leaving any state that reports Complete after its update. It
 * then runs the callbacks that WState queued through DelayCallBack. Subclasses register their
 * states in Initialize, because GetState returns null for a type that was never registered.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Runs one trunk state and any number of branch states out of the registered ones. A state whose
/// phase is Complete after its update is left. Callbacks of entries run at the end of DoUpdate.
/// </summary>
public class WStateMachine : WLogic
{
    /// <summary>
    /// Keyed by the exact runtime type, so registering a second state of the same type replaces the
    /// first.
    /// </summary>
    private Dictionary<Type, WState> _stateDict = new Dictionary<Type, WState>();
    private List<KeyValuePair<StateArgs, bool>> _delayCallBacks = new List<KeyValuePair<StateArgs, bool>>();

    protected WState _currentTrunkState;
    protected List<WState> _branchStates = new List<WState>();

    public event Action<Type> onEnterState;
    public event Action<Type> onLeaveState;

    public WStateMachine()
    { }

    /// <summary>
    /// Registers the states; the base registers none.
    /// </summary>
    public virtual void Initialize()
    { }

    public void RegistState(WState state)
    {
        _stateDict[state.GetType()] = state;
    }

    public T GetState<T>() where T : WState
    {
        return GetState(typeof(T)) as T;
    }

    private WState GetState(Type stateType)
    {
        WState state;
        _stateDict.TryGetValue(stateType, out state);
        return state;
    }

    public bool isInState<T>() where T : WState
    {
        // The is test also matches subclasses of T, whereas GetState needs the exact type.
        return _currentTrunkState is T || _branchStates.Exists(state => state is T);
    }

    public bool Enter<T>(StateArgs stateArgs) where T : WState
    {
        return Enter(typeof(T), stateArgs);
    }

    /// <summary>
    /// A trunk state leaves the current trunk state and enters; a running state merges the args.
    /// </summary>
    public bool Enter(Type stateType, StateArgs stateArgs)
    {
        WState state = GetState(stateType);
        bool running = state == _currentTrunkState || _branchStates.Contains(state);
        if (running && state.statePhase != EStatePhase.Complete)
        {
            return state.Merge(stateArgs);
        }
        // A state that is running and already Complete has not been left yet. It is left here, so
        // its old callback gets true, and then entered again from scratch.
        if (running)
        {
            Leave(state);
        }

        if (state.stateLevel == EStateLevel.Branch)
        {
            // A branch receives the current trunk as preState. If it refuses to enter, it is not
            // added to the list.
            if (!state.Enter(_currentTrunkState, stateArgs))
            {
                return false;
            }
            _branchStates.Add(state);
        }
        else
        {
            WState preState = _currentTrunkState;
            if (preState != null)
            {
                // The old trunk is left before the new one enters. If the new Enter returns false,
                // the machine has no trunk until the next Enter.
                Leave(preState);
            }
            if (!state.Enter(preState, stateArgs))
            {
                return false;
            }
            _currentTrunkState = state;
        }
        if (onEnterState != null)
        {
            onEnterState(state.GetType());
        }
        return true;
    }

    /// <summary>
    /// Leaves the running state of that type, if any.
    /// </summary>
    public void Leave(Type stateType)
    {
        // IsInstanceOfType lets a base type match. The trunk is checked first, and only the first
        // matching branch is left.
        if (_currentTrunkState != null && stateType.IsInstanceOfType(_currentTrunkState))
        {
            Leave(_currentTrunkState);
            return;
        }
        WState branch = _branchStates.Find(state => stateType.IsInstanceOfType(state));
        if (branch != null)
        {
            Leave(branch);
        }
    }

    private void Leave(WState state)
    {
        // The state is removed from the running set before its own Leave runs, so its callback and
        // onLeaveState see it as no longer running.
        if (state == _currentTrunkState)
        {
            _currentTrunkState = null;
        }
        else
        {
            _branchStates.Remove(state);
        }
        state.Leave();
        if (onLeaveState != null)
        {
            onLeaveState(state.GetType());
        }
    }

    /// <summary>
    /// Queues the args' callback for the end of the next DoUpdate.
    /// </summary>
    public void DelayCallBack(StateArgs stateArgs, bool result)
    {
        // Null args have no callback, so nothing is queued.
        if (stateArgs != null)
        {
            _delayCallBacks.Add(new KeyValuePair<StateArgs, bool>(stateArgs, result));
        }
    }

    /// <summary>
    /// Called each update while there is no trunk state.
    /// </summary>
    protected virtual void WhileThunkStateIsNull()
    { }

    public override void DoUpdate()
    {
        base.DoUpdate();
        if (_currentTrunkState == null)
        {
            WhileThunkStateIsNull();
        }
        // This is a second check rather than an else, so a trunk entered by WhileThunkStateIsNull
        // is updated in the same frame.
        if (_currentTrunkState != null)
        {
            WState trunk = _currentTrunkState;
            trunk.DoUpdate();
            LeaveIfComplete(trunk);
        }
        // The loop walks a copy because updates can enter or leave branches. Contains skips a
        // branch that an earlier update in this pass has already left.
        foreach (WState branch in _branchStates.ToArray())
        {
            if (_branchStates.Contains(branch))
            {
                branch.DoUpdate();
                LeaveIfComplete(branch);
            }
        }

        // The list is swapped before the loop, so callbacks queued while these callbacks run wait
        // for the next DoUpdate.
        List<KeyValuePair<StateArgs, bool>> callBacks = _delayCallBacks;
        _delayCallBacks = new List<KeyValuePair<StateArgs, bool>>();
        foreach (var callBack in callBacks)
        {
            callBack.Key.CallBack(callBack.Value);
        }
    }

    private void LeaveIfComplete(WState state)
    {
        if (state.statePhase == EStatePhase.Complete)
        {
            Leave(state);
        }
    }

    public override void DoFixedUpdate()
    {
        base.DoFixedUpdate();
        if (_currentTrunkState != null)
        {
            _currentTrunkState.DoFixedUpdate();
        }
        foreach (WState branch in _branchStates.ToArray())
        {
            branch.DoFixedUpdate();
        }
    }

    public override void DoLateUpdate()
    {
        base.DoLateUpdate();
        if (_currentTrunkState != null)
        {
            _currentTrunkState.DoLateUpdate();
        }
        foreach (WState branch in _branchStates.ToArray())
        {
            branch.DoLateUpdate();
        }
    }

    /// <summary>
    /// Leaves every running state.
    /// </summary>
    public override void DoClean()
    {
        base.DoClean();
        if (_currentTrunkState != null)
        {
            Leave(_currentTrunkState);
        }
        // Each Leave removes the branch from the list, so taking index 0 repeatedly empties it.
        while (_branchStates.Count > 0)
        {
            Leave(_branchStates[0]);
        }
    }
}
