/*
 * A prop that removes any ball touching it through BallMgr.KillOneBall and sets _scaleCount to 3
 * when it is negative. A touch from the fail-check layer destroys the prop, and each row update
 * lowers _propExist first.
 */
using UnityEngine;

public class DeadProp : BaseProp
{

    public DeadProp(int row, int column, GamingScene scene)
        : base(10015, row, column, MyDefine.DeadProp, scene)
    {

    }

    protected override void OnTriggerEnter2D(Collider2D other)
    {
        base.OnTriggerEnter2D(other);
        if (other.gameObject.layer != MyDefine.LayerFailCheck)
        {
            _isTouch = true;
            Ball ball = ownerScene.GetEntityManager<BallMgr>().GetEntityByTransform<Ball>(other.transform);
            if (ball != null)
            {
                ownerScene.GetEntityManager<BallMgr>().KillOneBall(ball);
                if (_scaleCount < 0)
                {
                    _scaleCount = 3;
                }
            }
        }
        else
        {
            DoDestroy();
        }
    }

    public override void UpdateRowState()
    {
        _propExist--;
        base.UpdateRowState();
    }
}
