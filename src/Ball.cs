/*
 * Loads a ball from its sheet row and sets up a weightless, drag-free Rigidbody2D. It tints the
 * ball by its BallState. Shooting is deferred: ShootInGame stores a position and a force, and the
 * next DoUpdate applies them and moves the ball onto the in-play layer. NeedToDown stops the ball
 * and flags it so that each DoUpdate pulls it toward a recovery point; there Deal2BallDie reports
 * it to BallMgr and destroys it. A collision callback counts consecutive hits, nudging
 * near-horizontal balls off walls and clearing a block after repeated purely vertical hits.
 */
using UnityEngine;

public class Ball : BounceEntity {
    // 球的rowdata
    private BallRowData _rowData;
    // 球的刚体组件
    private Rigidbody2D _rigidBody2D;
    // 碰撞传感器
    private Collision2DDivertor _collision2DDivertor;
    // 拖尾组件
    private TrailRenderer _trailRenderer;
    // 动画组件
    private Animation _animation;
    // 球发射起步的加速量
    private float _force;
    // 回收小球的位置
    private Vector2 _aimPosition;
    // 当前球是不是需要还入回收箱
    private bool _isDownBall = false;
    // 这个球是不是新加入的球
    private bool _isNewBall = false;
    // 控制球的组件
    private BallMgr _ballMgr = null;
    // 射过射完的碰撞计数器（撞到墙壁别的地方）
    private int wallCounter = 0;
    // 射到以后的碰撞计数器（撞到方块）
    private int blockCounter = 0;
    // 当前这个球要被投射吗？
    private bool _needToShoot = false;
    // 当前球是不是反弹球
    private bool _isReboundedBall = false;
    // 存储球的投射方向
    private Vector2 _shootForce = Vector2.zero;
    // 存储球开始投射的位置
    private Vector2 _shootPosition = Vector2.zero;
    // 球的类型，是正常球、分裂生成球、复制球
    private BallState _ballState = BallState.normal;
    // 当前球身上可以触发反弹道具的功能状态设置
    private bool isCanTouchReboundProp = true;
    // 当前球身上可以触发复制道具的功能状态设置
    private bool isCanTouchCopyProp = true;

    private Color picColor = Color.white;

    public BallRowData rowData{get{return this._rowData;}}
    // 该球球的刚体组件
    public Rigidbody2D rigidbody2D{get{return this._rigidBody2D;}}
    // 获取是否是新加入的球
    public bool isNewBall{get{return this._isNewBall;}}
    /// <summary>
    /// Copy balls start with the copy prop disabled, so they cannot copy again. _force comes from
    /// the row's speed and stays 0 when the row is missing.
    /// </summary>
    public Ball(GameScene scene, BallMgr ballMgr, int key, bool isNewBall, BallState state) : base(0, 0, scene)
    {
        this._ballMgr = ballMgr;
        this._isNewBall = isNewBall;
        this._ballState = state;
        if(ballState == BallState.copyball)
        {
            isCanTouchCopyProp = false;
        }
        // 在对象加载前，赋值rowdata。后续的赋值都需要依靠对象加载后执行。
        this._rowData = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<BallSheetData>(string.Empty).GetRowData(key);
        if(this._rowData != null)
        {
            LoadGameObject(_rowData.resPath, false);
            this._force = _rowData.speed;
        }
    }

    protected override void InitGameObject()
    {
        base.InitGameObject();
        if(loadGameobject != null)
        {
            // Every ball starts on the pre-shot layer; only DoUpdate's shot moves it to the
            // in-play layer.
            loadGameobject.layer = MyDefine.LayerBallPre;
            _trailRenderer = loadGameobject.GetComponent<TrailRenderer>();
            // The trail stays off until the shot, so a waiting ball draws no tail.
            _trailRenderer.enabled = false;
            _rigidBody2D = loadGameobject.GetComponent<Rigidbody2D>();

            //给球的刚体做一些属性设置
            //配合物体初始化，将球的初始速度设置起来
            if(_rigidBody2D != null)
            {
                _rigidBody2D.mass = 0.01f;//表示小球质量，这个值越大，小球受物理影响就越大。比如说球与方块碰撞后，小球及方块的反弹强度。小球质量越大，方块的变化越明显。
                _rigidBody2D.gravityScale = 0;//默认为1.设置为0f时关闭球的重力影响
                _rigidBody2D.drag = 0;//设置球的线性阻力，模拟风的阻挡作用，
                _rigidBody2D.angularDrag = 0;//设置球的旋转阻力
                if(_isNewBall)
                {
                    // A new ball drops straight down at twice its speed; for example, speed 5
                    // gives velocity (0, -10).
                    _rigidBody2D.velocity = new Vector2(0, 2*-_force);
                }
            }
            else
            {
                Debug.LogError("这个球球没有设置刚体！");
            }
            if(ballState == BallState.copyball)
            {
                // Copy and normal balls parse a color string from the row. When it parses, they
                // swap to the black-and-white sprite and tint it. Balls in any other state keep
                // the sprite from the loaded object.
                if(ColorUtility.TryParseHtmlString(_rowData.copyCol, out picColor))
                {
                    // The sprite name is resPath with the start and end path pieces removed, so
                    // the atlas is searched by the bare resource name.
                    string sprite_name = rowData.resPath.Replace(MyDefine.StartPathName, string.Empty).Replace(MyDefine.EndPathName, string.Empty);
                    spriteRenderer.sprite = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.Ball_bw_Atlas, sprite_name);
                    spriteRenderer.color = picColor;
                }
                else
                {
                    Debug.LogError("this._rowData.copyPic 不合理！");
                }
                
            }
            else if(ballState == BallState.normal)
            {
                if(ColorUtility.TryParseHtmlString(_rowData.newCol, out picColor))
                {
                    string sprite_name = rowData.resPath.Replace(MyDefine.StartPathName, string.Empty).Replace(MyDefine.EndPathName, string.Empty);
                    spriteRenderer.sprite = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.Ball_bw_Atlas, sprite_name);
                    spriteRenderer.color = picColor;
                }
                else
                {
                    Debug.LogError("this._rowData.newPic 不合理！");
                }
            }



            _animation = loadGameobject.GetComponent<Animation>();
            if(_animation == null)
            {
                Debug.LogError("这个球球没有设置Animation！");
            }


        }
        if(collider2D != null)
        {
            // 添加碰撞传感器，使用为了处理进入多碰的分支（目前考虑到的是进入2个物体和更多物体这2个分支）
            this._collision2DDivertor = collider2D.gameObject.AddComponent<Collision2DDivertor>();
            this._collision2DDivertor.onCollisionEnter2D += _collision2DDivertor_onCollisionEnter2D;
        }
    }


    /// <summary>
    /// 回调中处理球撞击墙壁的物理参数问题，确保球不会彻底垂直的射击和彻底水平的射击
    /// </summary>
    private void _collision2DDivertor_onCollisionEnter2D(Collision2D collision)
    {
        // Any non-wall hit resets wallCounter, so wallCounter only ever counts consecutive wall
        // hits.
        if(collision.gameObject.layer != MyDefine.LayerWall)
        {
            wallCounter=0;
            // 球的x轴向量为0时，球会在方块上垂直反弹
            if(collision.gameObject.layer == MyDefine.LayerBlock)
            {
                // Only an x velocity of exactly 0 counts. Any sideways motion resets the count, so
                // four vertical block hits in a row are needed.
                if(rigidbody2D.velocity.x==0)
                {
                    blockCounter++;
                }
                else
                {
                    blockCounter = 0;
                }
                //这种情况再次发生的时候，直接消除方块
                if(blockCounter>=4)
                {
                    // The counter restarts so the next four vertical hits are counted afresh.
                    blockCounter = 0;
                    Debug.LogWarning("垂直运动，直接销毁。");
                    BaseBlock logicBlock = ownerScene.blockMgr.GetEntityByTransform<BaseBlock>(collision.transform);
                    if(logicBlock != null)
                    {
                        logicBlock.number = 0;
                    }
                }
            
            }
        }
        else
        {
            wallCounter++;
            // 撞击墙壁，但是墙壁撞击计数没有到达处理调控点，计数值保留不变，以及不进行球的物理调控
            if(wallCounter >= 2)
            {
                Vector2 velocity = rigidbody2D.velocity;
                // Nudging starts on the second consecutive wall hit. For example, y 0.5 gets a
                // force of (0, 0.1), while y -0.5 or exactly 0 gets (0, -0.1). A |y| of 1 or more
                // is left alone, and a stopped ball returns early.
                if(velocity == Vector2.zero)
                {
                    return;
                }
                if(velocity.y > 0 && velocity.y < 1)//球接近水平、略向上移动
                {
                    this.rigidbody2D.AddForce(new Vector2(0,0.1f));
                }
                else if(velocity.y <= 0 && velocity.y > -1)//球接近水平、略向下移动
                {
                    this.rigidbody2D.AddForce(new Vector2(0,-0.1f));
                }
            }
        }
    }

    // 球运行
    public override void DoUpdate()
    {
        base.DoUpdate();
        if(_isDownBall)
        {
            if(loadGameobject != null)
            {
                // Layer and velocity are forced every frame while returning, so physics cannot
                // move the ball away from the lerp path.
                _rigidBody2D.gameObject.layer = MyDefine.LayerBallPre;
                _rigidBody2D.velocity = Vector2.zero;
                // A factor of deltaTime*6 covers a fixed share of the remaining gap each frame; at
                // 60 fps that is 10%. The ball therefore slows as it approaches and is released
                // once it is within 0.05.
                loadGameobject.transform.position = Vector3.Lerp(loadGameobject.transform.position, _aimPosition, Time.deltaTime * 6);
                if(Vector2.Distance(loadGameobject.transform.position, _aimPosition) < 0.05f)
                {
                    Deal2BallDie();
                }
            }
            else
            {
                // With no loaded object there is nothing to move, so the ball is recovered at
                // once.
                Deal2BallDie();
            }
        }
        // _rigidBody2D.gameObject.layer "12"表示球球在游戏中
        // _rigidBody2D.gameObject.layer "13"表示球球在准备投射，预瞄线制定区域内的反映
        // _rigidBody2D.gameObject.layer "15"表示球是反弹球
        if(_needToShoot && _rigidBody2D != null)
        {
            // The ball is teleported to the stored position before the force is added, so the shot
            // always starts there. Clearing _needToShoot afterwards applies the force only once.
            _rigidBody2D.gameObject.transform.position = _shootPosition;
            _rigidBody2D.gameObject.layer = MyDefine.LayerBall;//小球正式化、一个生命周期循环的开始
            _rigidBody2D.AddForce(_shootForce);
            _animation.Play();
            if(_trailRenderer!=null)
            {
                _trailRenderer.enabled = true;
            }
            _needToShoot = false;
        }
    }

    public override void DoDestroy()
    {
        // Clearing _isDownBall and _needToShoot stops both DoUpdate branches once the ball is
        // destroyed.
        _isDownBall = false;
        _isNewBall = false;
        _needToShoot = false;
        if(!transform.gameObject.activeSelf)
        {
            transform.gameObject.SetActive(true);
        }
        if(spriteRenderer != null)
        {
            // 设置球精灵
            string sprite_name = rowData.resPath.Replace(MyDefine.StartPathName, string.Empty).Replace(MyDefine.EndPathName, string.Empty);
            // This restores the full-color sprite and white tint, undoing any tint from the copy,
            // normal or rebound state.
            spriteRenderer.sprite = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.Ball_Atlas, sprite_name);
            spriteRenderer.color = Color.white;
        }
        if(_collision2DDivertor != null)
        {
            _collision2DDivertor.onCollisionEnter2D -= _collision2DDivertor_onCollisionEnter2D;
            // Object here is UnityEngine.Object, so only the added component is destroyed and not
            // the ball's object.
            Object.Destroy(_collision2DDivertor);
            _collision2DDivertor = null;
        }
        if(_rigidBody2D != null)
        {
            _rigidBody2D.velocity = Vector2.zero;
            _rigidBody2D.gameObject.transform.localRotation = Quaternion.identity;
            _rigidBody2D.gameObject.layer = MyDefine.LayerBallPre;
            _rigidBody2D = null;
        }
        if(_trailRenderer != null)
        {
            //  清空拖尾效果的材质残留
            _trailRenderer.Clear();
            _trailRenderer.enabled = false;
            _trailRenderer = null;
        }

        if(_animation != null)
        {
            _animation.Stop();
            _animation = null;
            loadGameobject.transform.rotation = Quaternion.identity;
        }

        base.DoDestroy();
    }



    // 这个代码仅仅在游戏中执行，也就是说球在另一个装盒子的情况时，不能实施运动
    public void ShootInGame(float angle,  Vector2 shootPosition )
    {
        // 记住，这里仅仅是要求执行一次投射，要区别于之前的投射
        this._needToShoot = true;
        // 存放球的开始投射位置
        this._shootPosition = shootPosition;
        // 将角度转换为弧度，计算投射力
        float radians = angle * Mathf.Deg2Rad;
        // For example, speed 5 at 90 degrees gives a force of about (0, 5), and at 0 degrees gives
        // (5, 0).
        this._shootForce.x = Mathf.Cos(radians)*_force;
        this._shootForce.y = Mathf.Sin(radians)*_force;
    }


    // 球停止运动，移动到回收位置
    public void NeedToDown(bool isFirstBall, Vector2 aimPosition)
    {
        if(_rigidBody2D != null)
        {
            // Moving to the pre-shot layer at once stops the ball taking part in play while
            // DoUpdate walks it to aimPosition.
            _rigidBody2D.gameObject.layer = MyDefine.LayerBallPre;
            _rigidBody2D.velocity = Vector2.zero;
        }
        _isDownBall = true;
        _aimPosition = aimPosition;
        if(_animation != null)
        {
            _animation.Stop();
        }
    }

    // 回收球，gamescene中的球行列进行管理
    public void Deal2BallDie()
    {
        // The ball is routed by whether it was created as a new ball, so BallMgr counts it in the
        // matching recycle check.
        if(_isNewBall)
        {
            _ballMgr.CheckADDBallRecycle(this);
        }
        else
        {
            _ballMgr.CheckShootingBallRecycle(this);
        }
        // The isDestroyed check lets later calls report to BallMgr without destroying the ball
        // twice.
        if(!isDestroyed)
        {
            DoDestroy();
        }
    }

    // 获取球的属性
    public BallState ballState{get{return this._ballState;}}
    // 获取球是不是反弹球
    public bool isRebounding{get{return this._isReboundedBall;}}
    // 修改球的状态，变为反弹
    public void TouchReboundProp() 
    {
        // This works once until Reset2NormalBall re-arms it. On success it tints the ball from
        // ReboundCol and moves it to the rebound layer.
        if(isCanTouchReboundProp)
        {
            isCanTouchReboundProp = false;

            if(ColorUtility.TryParseHtmlString(_rowData.ReboundCol, out picColor))
            {
                string sprite_name = rowData.resPath.Replace(MyDefine.StartPathName, string.Empty).Replace(MyDefine.EndPathName, string.Empty);
                spriteRenderer.sprite = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.Ball_bw_Atlas, sprite_name);
                spriteRenderer.color = picColor;
                Debug.Log("this._rowData.ReboundPic");
            }
            else
            {
                Debug.LogError("this._rowData.ReboundPic 不合理！");
            }
            
            loadGameobject.layer = MyDefine.LayerBallRebound;
            _isReboundedBall = true;
        }




    }

    /// <summary>
    /// Only the layer and the flag are reverted. The tint and the used-up prop flag stay until
    /// Reset2NormalBall.
    /// </summary>
    public void CanCelRebouding()
    {
        loadGameobject.layer = MyDefine.LayerBall;
        _isReboundedBall = false;
    }

    /// <summary>
    /// Returns true only on the first touch. Copy balls start disabled and so get false until
    /// Reset2NormalBall re-arms them.
    /// </summary>
    public bool TouchCopyProp() 
    {
        if(isCanTouchCopyProp)
        {
            isCanTouchCopyProp = false;
            return true;
        }
        return false;
    }



    // 重置到普通球,确保球反弹完了以后消除效果
    public void Reset2NormalBall() 
    {
        // Restores normal state, sprite and both prop flags. It leaves the layer and
        // _isReboundedBall as they are.
        _ballState = BallState.normal;
        // 设置球精灵
        string sprite_name = rowData.resPath.Replace(MyDefine.StartPathName, string.Empty).Replace(MyDefine.EndPathName, string.Empty);
        spriteRenderer.sprite = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.Ball_Atlas, sprite_name);
        spriteRenderer.color = Color.white;

        isCanTouchCopyProp = true;
        isCanTouchReboundProp = true;
    }
}
