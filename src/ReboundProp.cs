/*
 * A prop that calls TouchReboundProp on the ball touching it and sets _scaleCount to 3 when it is
 * negative, logging an error when the toucher is not a ball. A touch from the fail-check layer
 * destroys it, and each row update lowers _propExist first.
 */
using UnityEngine;

public class ReboundProp : BaseProp
{

    public ReboundProp(int row, int column, GamingScene scene)
        : base(10014, row, column, MyDefine.ReboundProp, scene)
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
                ball.TouchReboundProp();

                if (_scaleCount < 0)
                {
                    _scaleCount = 3;
                }
            }
            else
            {
                Debug.LogError("反射道具获取的不是球？");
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
