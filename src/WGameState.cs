/*
 * Base for states of a WGameMachine: Enter reaches the base only when the owner is a WGameMachine,
 * otherwise it fails through the delayed completion callback.
 */
using UnityEngine;

public abstract class WGameState:WState
{	
	public WGameState(WGameMachine machine) : base(machine)
	{}
	
	public WGameMachine gameMachine
	{
		get
		{
			return machine as WGameMachine;
		}
	}

    public override bool Enter(WState preState, StateArgs stateArgs)
    {
        if (gameMachine != null)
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
