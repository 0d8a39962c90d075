/*
 * A state machine tied to one WEntity that forwards the animator's normalized-time updates to the
 * current trunk state and to each branch state that is a WEntityState. It subscribes only when the
 * entity requested an animator and unsubscribes in DoDestroy before the base teardown.
 */
using UnityEngine;

public class WEntityMachine : WStateMachine
{
	protected WEntity _entity;
	/// <summary>
	/// The entity's wAnimator must already exist here; WEntity creates it before calling
	/// CreateMachine.
	/// </summary>
	public WEntityMachine(WEntity entity) : base()
	{
		_entity = entity;
        if (entity.requestAnimator)
        {
            entity.wAnimator.onNormalizedTimeUpdate += OnAnimatorNormalizedUpdate;
        }
	}
	
	public WEntity entity
	{
		get
		{
			return _entity;
		}
	}
	
	public T GetEntity<T>() where T : WEntity
	{
		return _entity as T;
	}

    public override void DoDestroy()
    {
        if (entity.requestAnimator)
        {
            entity.wAnimator.onNormalizedTimeUpdate -= OnAnimatorNormalizedUpdate;
        }
        base.DoDestroy();
    }
    private void OnAnimatorNormalizedUpdate(int stateNameHash, float normalizedTime)
    {
        if (_currentTrunkState is WEntityState)
        {
            (_currentTrunkState as WEntityState).OnAnimatorNormalizedUpdate(stateNameHash, normalizedTime);
        }

        for (int i = 0, max = _branchStates.Count; i < max; ++i)
        {
            if (_branchStates[i] is WEntityState)
            {
                (_branchStates[i] as WEntityState).OnAnimatorNormalizedUpdate(stateNameHash, normalizedTime);
            }
        }
    }
}
