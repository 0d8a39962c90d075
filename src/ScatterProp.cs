/*
 * Grid prop that redirects any ball touching its trigger. A ball moving downward is relaunched
 * along its own heading with up to 5 degrees of random jitter. A ball moving upward or level gets
 * a random heading between 0 and 180 degrees. Contact from the fail-check layer destroys the prop
 * instead.
 */
using UnityEngine;
public class ScatterProp : BaseProp
{
    public ScatterProp(int row, int column, GamingScene scene) : base(10013, row, column, MyDefine.ScatterProp, scene)
    {
    }
    protected override void OnTriggerEnter2D(Collider2D other)
    {
        base.OnTriggerEnter2D(other);
        if (other.gameObject.layer != MyDefine.LayerFailCheck)
        {
            Ball ball = ownerScene.GetEntityManager<BallMgr>().GetEntityByTransform<Ball>(other.transform);
            _isTouch = true;
            if (ball != null)
            {
                Vector2 ballVelocity = ball.rigidbody2D.velocity;
                WEntry.instance.GetManager<WAudioManager>().Play(_rowData.hitaudio);
                if (ballVelocity.y < 0)
                {
                    // Atan gives -90..90 degrees; Rad2Deg converts radians to degrees. A
                    // horizontal velocity of zero divides by zero here.
                    float angle = Mathf.Atan(ballVelocity.y / ballVelocity.x) * Mathf.Rad2Deg;
                    if (ballVelocity.x < 0)
                    {
                        // Atan only covers -90 to 90 degrees, so a leftward velocity adds 180 to
                        // get the true heading; velocity (-1, -1) gives 45, then 225 degrees.
                        angle += 180;
                    }
                    // Velocity is zeroed before AddForce so the old motion does not mix into the
                    // new heading; the force size is the ball row's speed.
                    ball.rigidbody2D.velocity = Vector2.zero;
                    var finalAngle = (angle + Random.Range(-5f, 5f)) * Mathf.Deg2Rad;
                    // The ball keeps falling; the jitter is at most 5 degrees either way.
                    ball.rigidbody2D.AddForce(new Vector2(Mathf.Cos(finalAngle) * ball.rowData.speed, Mathf.Sin(finalAngle) * ball.rowData.speed));
                }
                else
                {
                    ball.rigidbody2D.velocity = Vector2.zero;
                    float angle = Random.Range(0f, 180f);
                    var finalAngle = angle * Mathf.Deg2Rad;
                    ball.rigidbody2D.AddForce(new Vector2(Mathf.Cos(finalAngle) * ball.rowData.speed, Mathf.Sin(finalAngle) * ball.rowData.speed));
                }
                // Reset to 3 only after the count has gone negative; while it is 0 or more, a hit
                // leaves it unchanged.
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
        _propExist -= 1;
        base.UpdateRowState();
    }
}
