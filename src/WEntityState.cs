/*
 * Base for states driven by a WEntityMachine. Enter and Merge stamp the wall-clock time on
 * success; each DoUpdate compares that stamp with _exitMillSecond, marks the state Complete on
 * timeout, and asks the machine to leave this state type once it is Complete, by timeout or
 * otherwise.
 */
using System;
using UnityEngine;

public abstract class WEntityState : WState
{
    protected DateTime _enterDT;

    public WEntityState(WEntityMachine machine) : base(machine)
    { }

    public WEntityMachine entityMachine
    {
        get
        {
            return machine as WEntityMachine;
        }
    }

    /// <summary>
    /// The default -1 disables the timeout; a value of 500 completes the state on the first update
    /// more than 500 ms after entry or the last merge.
    /// </summary>
    protected virtual int _exitMillSecond
    {
        get
        {
            return -1;
        }
    }

    public virtual void OnAnimatorNormalizedUpdate(int stateNameHash, float normalizedTime)
    { }

    public override bool Enter(WState preState, StateArgs stateArgs)
    {
        if (entityMachine != null)
        {
            if (base.Enter(preState, stateArgs))
            {
                _enterDT = DateTime.Now;
                return true;
            }
            return false;
        }
        else
        {
            DelayCompleteCallBack(stateArgs, false);
        }
        return false;
    }

    public override bool Merge(StateArgs stateArgs)
    {
        if (base.Merge(stateArgs))
        {
            _enterDT = DateTime.Now;
            return true;
        }
        return false;
    }

    public override void DoUpdate()
    {
        base.DoUpdate();
        if (_exitMillSecond != -1)
        {
            if ((DateTime.Now - _enterDT).TotalMilliseconds > _exitMillSecond)
            {
                Debug.Log("state time out " + _exitMillSecond + " millsecond");
                _statePhase = EStatePhase.Complete;
            }
        }

        if (_statePhase == EStatePhase.Complete)
        {
            entityMachine.Leave(GetType());
        }
    }
}
