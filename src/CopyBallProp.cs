/*
 * A prop that can copy balls touching it at its own position. A touch from the fail-check layer
 * destroys the prop instead. Each new line lowers _propExist before the base row update.
 */
using UnityEngine;

public class CopyBallProp : BaseProp {

    public CopyBallProp(int row, int column, GamingScene scene)
        : base(10010, row, column, MyDefine.CopyProp, scene)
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
                if (ball.TouchCopyProp())
                {
                    // Heading in degrees from the velocity. Atan only covers -90 to 90, so 180 is
                    // added when the ball moves left; velocity (-1, 1) gives -45, then 135. The
                    // copy then leaves within 45 degrees on either side.
                    float angle = Mathf.Atan(ball.rigidbody2D.velocity.y / ball.rigidbody2D.velocity.x) * Mathf.Rad2Deg;
                    if (ball.rigidbody2D.velocity.x < 0)
                    {
                        angle += 180;
                    }
                    angle += Random.Range(-45.0f, 45.0f);
                    ownerScene.GetEntityManager<BallMgr>().CopyOneBall(loadGameobject.transform.position, angle);
                }

                // A new touch sets the count to 3 only after the previous count has gone below
                // zero.
                if (_scaleCount < 0)
                {
                    _scaleCount = 3;
                }
            }
            else
            {
                Debug.LogError("散射道具获取的不是球？");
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
