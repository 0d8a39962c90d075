/*
 * Runs the player's ball supply for one game scene. It turns a press-and-drag into a clamped
 * launch angle with a visible aim line, fires the held balls one at a time from the count marker,
 * and gathers them back at the bottom line. DoFixedUpdate reads input and fires the shot on the
 * first fixed step in which the scene stops allowing touch. DoLateUpdate spawns the queued balls
 * every 0.1 s and runs the six-second speed-up timer, and DoUpdate ticks every live entity. Balls
 * report back through DownBall, KillOneBall, CheckShootingBallRecycle and CheckADDBallRecycle, and
 * the last one home ends the round through OnRecycleAllBall. prepareNextLine re-arms shooting,
 * while Deal2ClearAllMsg and RestartGame reset everything, and UI listens through the events.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 球球的逻辑管理器
/// </summary>
public class BallMgr : WLogic
{
    #region 全局字段
    /// <summary>
    /// 游戏场景
    /// </summary>
    private GamingScene _gamingScene;

    /// <summary>
    /// 本身的变换组件
    /// </summary>
    private Transform _transform;

    /// <summary>
    /// 是否可以发射球
    /// </summary>
    private bool _isReady;

    /// <summary>
    /// 发射球的角度
    /// </summary>
    private float _shootAngle;

    /// <summary>
    /// 持有球球的数量
    /// </summary>
    private int _ballsCount;

    /// <summary>
    /// 球球的种类ID
    /// </summary>
    private int _ballKey;

    /// <summary>
    /// 射击时候用的音效
    /// </summary>
    private int _shootSound;

    /// <summary>
    /// 球球的大小
    /// </summary>
    private float _ballSize;

    /// <summary>
    /// 射击时候的辅助线
    /// </summary>
    private ArrowLine _arrowLine;

    /// <summary>
    /// 下边线的位置
    /// </summary>
    private Vector2 _downLinePosition;

    /// <summary>
    /// 最大距离
    /// </summary>
    private float _maxDistance;

    /// <summary>
    /// 长按触发加速
    /// </summary>
    public bool isCanAddSpeed = true;

    /// <summary>
    /// 球球数量UI位置
    /// </summary>
    private Ball _arrowBall;

    /// <summary>
    /// 球球真实位置
    /// </summary>
    private Ball _downBall;

    /// <summary>
    /// 触摸后得到的瞄准点
    /// </summary>
    private Vector2 _aimPosition = Vector2.zero;

    /// <summary>
    /// 球球数量位置
    /// </summary>
    private Vector2 _ballCountUIPosition = Vector2.zero;

    /// <summary>
    /// 瞄准角度
    /// </summary>
    private float _aimZ;

    /// <summary>
    /// 触摸的初始参照点
    /// </summary>
    private Vector3 _basePostion = Vector3.zero;

    /// <summary>
    /// 暂时的参照点
    /// </summary>
    private Vector3 _lastPostion = Vector3.zero;

    /// <summary>
    /// 是否已经准备好发射角度
    /// </summary>
    private bool _isReadyAngle;

    /// <summary>
    /// 加速的计时器
    /// </summary>
    private float _addSpeedTimeClock = -1;

    /// <summary>
    /// 单独发射球球时的检测值
    /// </summary>
    private float tempRate;
    #endregion
    /// <summary>
    /// 所有的球
    /// </summary>
    private List<BounceEntity> _allEntityList = new List<BounceEntity>();
    #region 发射瞄准相关的字段
    /// <summary>
    /// 上一帧的角度
    /// </summary>
    private float _lastAngle;

    /// <summary>
    /// 这一帧的角度
    /// </summary>
    private float _thisAngle;

    /// <summary>
    /// 上一帧瞄准方块的位置
    /// </summary>
    private Vector3 _lastAimingPosition;

    /// <summary>
    /// 是否处于射击状态下
    /// </summary>
    private bool _isShooting;

    /// <summary>
    /// 射击数量
    /// </summary>
    private int _shootCount;

    /// <summary>
    /// 射击间隔的计时器
    /// </summary>
    private float _shootTimeClock;

    /// <summary>
    /// 所有正在发射中的球球
    /// </summary>
    private List<Ball> _allShootingBallList = new List<Ball>();

    /// <summary>
    /// 临时添加的球的数量
    /// </summary>
    private int _tempAddBallCount;

    /// <summary>
    /// 临时添加小球的剩余轮数
    /// </summary>
    private int _tempAddBallTurns = -1;
    #endregion
    #region 新添加的球
    /// <summary>
    /// 所有新球球列表
    /// </summary>
    private List<Ball> _additionalBallList = new List<Ball>();

    /// <summary>
    /// 球球位置改变的事件
    /// </summary>
    public event Action<float, Vector2> onBallPositionChange;
    #endregion
    /// <summary>
    /// 发射球事件
    /// </summary>
    public event Action onShootBall;

    /// <summary>
    /// 加速事件
    /// </summary>
    public event Action<int> onAddSpeed;

    /// <summary>
    /// 回收后的事件
    /// </summary>
    public event Action onRecycleAllBall;

    /// <summary>
    /// 显示回收按钮的事件
    /// </summary>
    public event Action<bool, bool[]> onShowRecycleButton;

    #region 全局属性
    /// <summary>
    /// 本身的变换组件
    /// </summary>
    public Transform transform
    {
        get { return _transform; }
    }

    /// <summary>
    /// 是否可以发射球
    /// </summary>
    public bool isReady
    {
        get { return _isReady; }
    }

    /// <summary>
    /// 发射球的角度
    /// </summary>
    public float shootAngle
    {
        get { return _shootAngle; }
    }

    /// <summary>
    /// 持有球球的数量
    /// </summary>
    public int ballsCount
    {
        get { return _ballsCount; }
    }

    /// <summary>
    /// 球球的大小
    /// </summary>
    public float ballSize
    {
        get { return _ballSize; }
    }

    /// <summary>
    /// 触摸后得到的瞄准点
    /// </summary>
    public Vector2 aimPosition
    {
        get { return _aimPosition; }
    }

    /// <summary>
    /// 球球数量位置属性
    /// </summary>
    public Vector2 ballCountUIPosition
    {
        get { return _ballCountUIPosition; }
    }

    /// <summary>
    /// 球球数量UI位置
    /// </summary>
    public Transform arrowBallTran
    {
        // Reads through _arrowBall, which UpdateBallKey replaces, so callers get the current
        // marker's transform each time rather than a fixed one.
        get { return _arrowBall.transform; }
    }

    /// <summary>
    /// 球球真实位置
    /// </summary>
    public Transform downBallTran
    {
        get { return _downBall.transform; }
    }
    #endregion

    #region 构造方法
    /// <summary>
    /// 构造方法
    /// </summary>
    /// <param name="parent">父类</param>
    public BallMgr(Transform parent, GamingScene scene)
    {
        //设置父类
        _transform = new GameObject("球球管理器").transform;
        _transform.SetParent(parent);
        isCanAddSpeed = true;
        _gamingScene = scene;
        //获取下边线的位置
        _downLinePosition = new Vector2(0, -(_gamingScene.gamingCamera.view_Rect.height / 2));
        _ballKey = 10001;

        //配置表数据
        _ballSize = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<BallSheetData>().GetRowData(_ballKey).standSize;
        _shootSound = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<BallSheetData>().GetRowData(_ballKey).shootsound;
        // The bottom line sits at the lower edge of the camera view, y = -height / 2, so with a
        // view 16 units tall the manager is placed at (0, -8).
        transform.position = _downLinePosition;
        //创建球球、瞄准线 等数据
        _arrowLine = new ArrowLine(10001, scene);
        _arrowLine.transform.SetParent(transform);
        _arrowLine.transform.gameObject.SetActive(false);
        // _maxDistance is the screen diagonal in pixels, and the drag thresholds in DoFixedUpdate
        // are fractions of it. On 1080x1920 it is about 2203, so drags under about 55 px (2.5%)
        // are ignored and full strength is reached at about 441 px (20%).
        _maxDistance = (float)Math.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height);

        // _arrowBall marks where the held balls wait, and _downBall marks where the first
        // returning ball landed. Neither is in _allEntityList, so DoUpdate, DoDestroy and
        // UpdateBallKey handle them separately, and both start hidden.
        _arrowBall = new Ball(_gamingScene, this, _ballKey, false, BallState.normal);
        _arrowBall.transform.SetParent(transform);
        _arrowBall.transform.gameObject.layer = MyDefine.LayerDefault;
        _arrowBall.transform.gameObject.SetActive(false);

        _downBall = new Ball(_gamingScene, this, _ballKey, false, BallState.normal);
        _downBall.transform.SetParent(transform);
        _downBall.transform.gameObject.layer = MyDefine.LayerDefault;
        _downBall.transform.gameObject.SetActive(false);
    }

    #endregion

    #region 游戏循环
    /// <summary>
    /// 逻辑更新函数
    /// </summary>
    public override void DoUpdate()
    {
        if (_arrowLine != null && _arrowLine.isDestroyed == false)
        {
            _arrowLine.DoUpdate();
        }
        if (_arrowBall != null && _arrowBall.isDestroyed == false)
        {
            _arrowBall.DoUpdate();
        }
        if (_downBall != null && _downBall.isDestroyed == false)
        {
            _downBall.DoUpdate();
        }

        // Removes destroyed entities in place. On removal both the index and the cached length
        // step back, so the entity shifted into slot i is not skipped.
        for (int i = 0, length = _allEntityList.Count; i < length; i++)
        {
            if (_allEntityList[i].isDestroyed)
            {
                _allEntityList.RemoveAt(i);
                i--;
                length--;
            }
            else
            {
                _allEntityList[i].DoUpdate();
            }
        }
    }
    /// <summary>
    /// 游戏Fixed循环
    /// </summary>
    public override void DoFixedUpdate()
    {
        float tmpAngle = 0.0f;

        //安卓和unity上计算角度实体化辅助线
        if (_gamingScene.isReady == true)
        {
            if (_gamingScene.canTouch == true)
            {
                #region 游戏场景允许触摸的情况下
                // Aiming only runs while the primary button or touch is held. Releasing does
                // nothing in this branch; firing happens in the branch below, once the scene no
                // longer allows touch.
                if (Input.GetMouseButton(0))
                {
                    Vector3 tmpTouch = Vector3.zero;
                    // The pointer is read from mousePosition, as the press is checked with
                    // GetMouseButton(0); a touch screen reports its first touch there too.
                    tmpTouch = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0);
                    //射击的角度限制区域
                    if (tmpTouch.y > 0.1f * Screen.height && tmpTouch.y < 0.9f * Screen.height)
                    {
                        //设置参照点
                        if (_basePostion == Vector3.zero)
                        {
                            // The first press inside the 10%-90% height band becomes the anchor,
                            // and the step ends there. Because y must be above 10% of the height,
                            // a recorded anchor is never zero, so zero reliably means unset.
                            _basePostion = tmpTouch;
                            if (_arrowLine != null && _arrowLine.isDestroyed == false && _arrowLine.loadGameobject != null)
                            {
                                _arrowLine.loadGameobject.GetComponent<LineRenderer>().SetPosition(0, _gamingScene.gamingCamera.camera.ScreenToWorldPoint(_basePostion));
                            }
                            return;
                        }

                        //获取方向向量
                        Vector3 vec = tmpTouch - _basePostion;
                        float dis = Vector3.Distance(_basePostion, tmpTouch);
                        // Drags shorter than 2.5% of the diagonal cancel the aim and hide the
                        // line, so a tap that stays this short leaves nothing ready to fire.
                        if (dis < 0.025f * _maxDistance)
                        {
                            _isReadyAngle = false;
                            if (_arrowLine != null && _arrowLine.isDestroyed == false)
                            {
                                _arrowLine.transform.gameObject.SetActive(false);
                            }
                            return;
                        }
                        // The line's end follows the finger. tempRate, passed to ShowMySelf, grows
                        // linearly to 1 as the drag reaches 20% of the diagonal; for example, 220
                        // px on a 2203 px diagonal gives 220 / 440.6 ≈ 0.5.
                        if (_arrowLine != null && _arrowLine.isDestroyed == false && _arrowLine.loadGameobject != null)
                        {
                            _arrowLine.loadGameobject.GetComponent<LineRenderer>().SetPosition(1, _gamingScene.gamingCamera.camera.ScreenToWorldPoint(tmpTouch));
                        }
                        //提示
                        tempRate = dis / (0.2f * _maxDistance) >= 1 ? 1f : dis / (0.2f * _maxDistance);

                        //可以开始瞄准
                        _isReadyAngle = true;
                        //计算方向向量的角度
                        if (vec.x != 0 || vec.y != 0)
                        {
                            // Angle of the drag direction in degrees. atan only covers -90..90, so
                            // 180 is added when x is negative to reach the left half: a drag of
                            // (-100, 100) gives atan(-1) = -45, then 135. When x is 0, the float
                            // division gives ±infinity and atan returns ±90.
                            tmpAngle = Mathf.Atan(vec.y / vec.x) * Mathf.Rad2Deg;
                            if (vec.x < 0)
                            {
                                tmpAngle += 180;
                            }

                            // Clamped to 10..170 so a shot always goes upward; a drag down-right
                            // such as (100, -50) gives about -27 and becomes 10.
                            if (tmpAngle >= 170)
                            {
                                tmpAngle = 170;
                            }
                            if (tmpAngle <= 10)
                            {
                                tmpAngle = 10;
                            }
                            _aimZ = tmpAngle;
                        }
                        if (_arrowLine != null && _arrowLine.isDestroyed == false)
                        {
                            //如果辅助线显示不出来
                            if (_arrowLine.transform.gameObject.activeSelf == false)
                            {
                                _arrowLine.transform.gameObject.SetActive(true);
                            }
                            // The line is drawn from the count marker, not from the finger, so it
                            // shows where the balls will actually leave from.
                            _arrowLine.transform.position = _ballCountUIPosition;
                            _arrowLine.ShowMySelf(_aimZ, _gamingScene.gamingCamera.view_Rect.height, tempRate);
                        }

                    }
                    else
                    {
                        // Leaving the band cancels the aim but keeps the anchor, so dragging back
                        // into the band resumes from the same anchor.
                        _isReadyAngle = false;
                        if (_arrowLine != null && _arrowLine.isDestroyed == false)
                        {
                            _arrowLine.transform.gameObject.SetActive(false);
                        }
                    }
                }
                #endregion
            }
            else
            {
                #region 游戏场景不允许触摸的情况下
                //此条件目的是 为了在可以发射的情况下，停顿（比如弹窗）后回来还能发射出来
                if (_isReadyAngle && _aimZ >= 10 && _aimZ <= 170)
                {
                    //发射球
                    ShootBall(_aimZ);
                    // Clearing the angle and the ready flag makes each aim fire only once, even
                    // though this branch runs every fixed step while touch is blocked.
                    _aimZ = 0;
                    _isReadyAngle = false;
                }
                if (_arrowLine != null && _arrowLine.isDestroyed == false)
                {
                    _arrowLine.transform.gameObject.SetActive(false);
                }

                // Resetting the anchor makes the next press start a fresh drag.
                _basePostion = Vector3.zero;
                #endregion
            }
        }
    }
    /// <summary>
    /// 清理函数
    /// </summary>
    public override void DoClean()
    {
        // Resets all round state and destroys the live balls before the base cleanup runs.
        Deal2ClearAllMsg();
        base.DoClean();
    }

    /// <summary>
    /// 销毁函数
    /// </summary>
    public override void DoDestroy()
    {
        if (_arrowLine != null && _arrowLine.isDestroyed == false)
        {
            _arrowLine.DoDestroy();
        }
        if (_arrowBall != null && _arrowBall.isDestroyed == false)
        {
            _arrowBall.DoDestroy();
        }
        if (_downBall != null && _downBall.isDestroyed == false)
        {
            _downBall.DoDestroy();
        }
        // Unity destroys child objects along with their parent, so ball transforms parented to
        // this root go with it.
        GameObject.DestroyObject(_transform.gameObject);

        base.DoDestroy();
    }

    /// <summary>
    /// 发射球球
    /// </summary>
    /// <param name="angle">发射的角度</param>
    private void ShootBall(float angle)
    {
        if (onShootBall != null)
        {
            onShootBall();
        }
        // Arms a shot without spawning anything; DoLateUpdate sees _isShooting and spawns the
        // balls. _aimPosition is zeroed so DownBall treats the next landing ball as the first, and
        // starting _addSpeedTimeClock at 0 enables the speed-up countdown.
        _aimPosition = Vector2.zero;
        _shootAngle = angle;
        _isReady = false;
        _shootTimeClock = 0;
        _addSpeedTimeClock = 0;
        //设置射击数量
        _shootCount = _ballsCount;
        //打开射击状态
        _isShooting = true;
        if (onShowRecycleButton != null)
        {
            //显示回收按钮
            onShowRecycleButton(true, null);
        }
    }

    /// <summary>
    /// 一个一个的射击出球球
    /// </summary>
    /// <param name="timeRate"></param>
    private void ShootBallOneByOne(float timeRate)
    {
        // At most one ball is spawned per call because the clock resets to 0. With timeRate 0.1
        // and three held balls, balls leave at about 0.1, 0.2 and 0.3 s, and the fourth tick, with
        // _shootCount at -1, ends the sequence and hides the count marker.
        _shootTimeClock += Time.deltaTime;

        //发射过程中，如果一球回来，则判断为此次射击失败
        if (isReady == true)
        {
            // Stops spawning if _isReady becomes true mid-sequence, which prepareNextLine and
            // RestartGame do.
            _shootTimeClock = 0;
            _isShooting = false;
            return;
        }
        //没有下落到最低的时候，生产球球
        if (_shootTimeClock >= timeRate)
        {
            _shootCount--;
            _shootTimeClock = 0;
            if (_shootCount >= 0)
            {
                // Each spawned ball is tracked both for per-frame updates and for recycling, and
                // starts from the count marker at the stored shot angle.
                Ball ball = new Ball(_gamingScene, this, _ballKey, false, BallState.normal);
                ball.transform.SetParent(transform);
                _allEntityList.Add(ball);
                _allShootingBallList.Add(ball);
                ball.ShootInGame(_shootAngle, _ballCountUIPosition);
            }
            else
            {
                _isShooting = false;
                arrowBallTran.gameObject.SetActive(false);
            }
            if (onBallPositionChange != null)
            {
                // Listeners receive the number of balls still waiting to launch.
                onBallPositionChange(_shootCount, _ballCountUIPosition);
            }
        }
    }
    #region 深层处理相关的

    /// <summary>
    /// 逻辑更新
    /// </summary>
    public override void DoLateUpdate()
    {
        base.DoLateUpdate();

        if (_isShooting == true)
        {
            ShootBallOneByOne(0.1f);
        }

        if (isCanAddSpeed == true && _addSpeedTimeClock >= 0)
        {
            // When time is already sped up (timeScale above 1), the timer uses unscaled time so
            // the 6 seconds stay real seconds.
            if (Time.timeScale <= 1)
            {
                _addSpeedTimeClock += Time.deltaTime;
            }
            else
            {
                _addSpeedTimeClock += Time.unscaledDeltaTime;
            }
            // Clamped to exactly 6 so the equality test fires. onAddSpeed(2) is then raised once
            // and the timer is set to -1, which disables it until the next ShootBall.
            if (_addSpeedTimeClock >= 6)
            {
                _addSpeedTimeClock = 6;
            }
            if (_addSpeedTimeClock == 6)
            {
                //发送加速消息
                if (onAddSpeed != null)
                {
                    onAddSpeed(2);
                }
                //关闭加速功能
                _addSpeedTimeClock = -1;
            }
        }
    }
    #endregion
    #endregion


    /// <summary>
    /// 更新球球ID
    /// </summary>
    public void UpdateBallKey()
    {
        //获取当前值
        _ballKey = PlayerPrefs.GetInt(PlayerPrefsKey.PresentBallKey.ToString(), 10001);
        //配置表数据
        _ballSize = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<BallSheetData>().GetRowData(_ballKey).standSize;
        // Recomputes the bottom line from the current camera view, so a changed view height also
        // moves the manager.
        _downLinePosition = new Vector2(0, -(_gamingScene.gamingCamera.view_Rect.height / 2));
        transform.position = _downLinePosition;
        // Both marker balls are rebuilt so they use the new key; like in the constructor, the new
        // ones start hidden.
        if (_arrowBall != null && _arrowBall.isDestroyed == false)
        {
            _arrowBall.DoDestroy();
        }
        _arrowBall = new Ball(_gamingScene, this, _ballKey, false, BallState.normal);
        _arrowBall.transform.SetParent(transform);
        _arrowBall.transform.gameObject.layer = MyDefine.LayerDefault;
        _arrowBall.transform.gameObject.SetActive(false);
        if (_downBall != null && _downBall.isDestroyed == false)
        {
            _downBall.DoDestroy();
        }
        _downBall = new Ball(_gamingScene, this, _ballKey, false, BallState.normal);
        _downBall.transform.SetParent(transform);
        _downBall.transform.gameObject.layer = MyDefine.LayerDefault;
        _downBall.transform.gameObject.SetActive(false);
    }
    #region 增加和回收的相关函数
    /// <summary>
    /// 添加临时
    /// </summary>
    public int tempAddBallCount
    {
        get { return _tempAddBallCount; }
    }

    /// <summary>
    /// 增加球球
    /// </summary>
    /// <param name="count">增加的数量</param>
    /// <param name="turns">保持的回合数</param>
    public bool AddTempBalls(int count, int turns)
    {
        //只有当没有添加小球的时候才允许添加
        if (_tempAddBallCount > 0 || count <= 0)
        {
            // Only one temporary bonus may be active. A second call is refused until
            // RemoveAddTempBall expires the first, and counts of zero or less are refused too.
            return false;
        }
        // turns is how many completed recycles the bonus lasts. A value of 0 or less is never
        // counted down, so the bonus then stays until Deal2ClearAllMsg or RestartGame.
        _tempAddBallCount = count;
        _tempAddBallTurns = turns;
        _ballsCount += count;
        if (_ballsCount <= 0)
        {
            _ballsCount = 1;
        }
        if (onBallPositionChange != null)
        {
            onBallPositionChange(_ballsCount, _ballCountUIPosition);
        }
        Debug.Log("加球后的数量为 = " + _ballsCount);
        // During a shot the balls have already been added and the event raised, so this still
        // reports success.
        if (_isShooting == true)
        {
            Debug.LogWarning("为什么能够在发射的时候增加球数？");
            return true;
        }
        return true;
    }

    /// <summary>
    /// 移除添加的临时球球
    /// </summary>
    private void RemoveAddTempBall()
    {
        // Runs once per completed recycle from OnRecycleAllBall. With turns 2, the first recycle
        // leaves 1; the second reaches 0, subtracts the bonus from _ballsCount and clears both
        // fields so AddTempBalls accepts again.
        if (_tempAddBallTurns > 0)
        {
            _tempAddBallTurns--;
            if (_tempAddBallTurns <= 0)
            {
                _ballsCount -= _tempAddBallCount;
                _tempAddBallCount = 0;
                _tempAddBallTurns = -1;
                Debug.Log("回收临时的球球");
            }
        }
    }

    /// <summary>
    /// 添加新的球球
    /// </summary>
    /// <param name="point">添加新球的位置(加上球球大小的一半)</param>
    public void AddNewBall(Vector2 point,bool downBall = true)
    {
        // Created with the fourth argument true, unlike shot balls, and tracked in
        // _additionalBallList, so RecycleNewBall later sends it to the gathering point and counts
        // it into the held balls.
        Ball ball = new Ball(_gamingScene, this, _ballKey, true, BallState.normal);
        ball.transform.SetParent(transform);
        ball.transform.position = new Vector3(point.x, point.y, 0);
        _allEntityList.Add(ball);
        _additionalBallList.Add(ball);
    }

    /// <summary>
    /// 复制出一个球球
    /// </summary>
    /// <param name="point">位置</param>
    /// <param name="angle">角度</param>
    public void CopyOneBall(Vector2 point, float angle)
    {
        // The copy is launched from point rather than from the marker. It is added to
        // _allShootingBallList, so the gather does not complete until it too leaves that list.
        Ball ball = new Ball(_gamingScene, this, _ballKey, false, BallState.copyball);
        ball.transform.SetParent(transform);
        ball.transform.position = new Vector3(point.x, point.y, 0);
        ball.ShootInGame(angle, point);
        _allEntityList.Add(ball);
        _allShootingBallList.Add(ball);
    }

    /// <summary>
    /// 杀死一颗球
    /// </summary>
    /// <param name="ball"></param>
    public void KillOneBall(Ball ball)
    {
        // Removes and destroys one shot ball. The round only finishes once no shot balls remain
        // and spawning has ended, so a ball killed while others are still queued does not end it.
        _allShootingBallList.Remove(ball);
        ball.DoDestroy();
        if (_allShootingBallList.Count == 0 && _isShooting == false)
        {
            if (arrowBallTran.gameObject.activeSelf == false)
            {
                // If no ball landed to fix the gathering point, the marker goes to the centre of
                // the bottom line, half a ball above it; with the line at -8 and size 0.4, that is
                // (0, -7.8).
                _aimPosition = _downLinePosition + new Vector2(0, ballSize / 2);
                arrowBallTran.position = aimPosition;
                arrowBallTran.gameObject.SetActive(true);
            }
            _ballCountUIPosition = aimPosition;
            //回收完成
            if (_additionalBallList.Count > 0)
            {
                // Any extra balls are sent to the marker, and the last of them finishes the round
                // through CheckADDBallRecycle; otherwise the round finishes here.
                RecycleNewBall(aimPosition);
            }
            else
            {
                OnRecycleAllBall();
            }
        }
    }

    /// <summary>
    /// 球球降落
    /// </summary>
    /// <param name="ball"></param>
    public void DownBall(Ball ball)
    {
        // Ignored while ready, so balls touching the bottom between rounds change nothing.
        if (isReady == true)
        {
            return;
        }
        HaveDownLine(ball);
        if (ball.isNewBall == true)
        {
            // Extra balls are stopped where they land and are not gathered here; RecycleNewBall
            // sends them later.
            ball.rigidbody2D.velocity = Vector2.zero;
            return;
        }
        // The first shot ball to land after ShootBall, recognised by a zero _aimPosition and a
        // hidden _downBall, fixes the gathering point at its own x and shows _downBall there.
        // Every later ball is sent to that point.
        if (downBallTran.gameObject.activeSelf == false && aimPosition == Vector2.zero)
        {
            //取X，Y直接上移一半的球球大小
            _aimPosition = new Vector2(ball.loadGameobject.transform.position.x, _downLinePosition.y + ballSize / 2);
            downBallTran.position = aimPosition;
            downBallTran.gameObject.SetActive(true);
        }
        else
        {
            ball.NeedToDown(false, aimPosition);
        }
    }

    /// <summary>
    /// 有降落线的情况下
    /// </summary>
    /// <param name="ball"></param>
    private void HaveDownLine(Ball ball)
    {
        if (ball.loadGameobject != null)
        {
            // Keeps x and sets y to half a ball above the bottom line, so a landed ball rests on
            // the line instead of overlapping it.
            Vector3 tmpPosition = ball.loadGameobject.transform.position;
            tmpPosition.y = _downLinePosition.y + ballSize / 2;
            ball.loadGameobject.transform.position = tmpPosition;
        }
    }

    /// <summary>
    /// 检测可回收的粉球球
    /// </summary>
    /// <param name="ball"></param>
    public void CheckShootingBallRecycle(Ball ball)
    {
        _allShootingBallList.Remove(ball);

        if (_allShootingBallList.Count == 0)
        {
            //回收完成
            _ballCountUIPosition = aimPosition;
            // The marker takes _downBall's place if a ball landed, otherwise it goes to the stored
            // marker position. _downBall is then hidden so only one marker shows.
            if (downBallTran.gameObject.activeSelf == true)
            {
                arrowBallTran.position = downBallTran.position;
            }
            else
            {
                arrowBallTran.position = _ballCountUIPosition;
            }
            arrowBallTran.gameObject.SetActive(true);
            downBallTran.gameObject.SetActive(false);
            if (_additionalBallList.Count > 0)
            {
                RecycleNewBall(aimPosition);
            }
            else
            {
                OnRecycleAllBall();
            }
        }
    }


    /// <summary>
    /// 检测可回收的红球球
    /// </summary>
    /// <param name="ball"></param>
    public void CheckADDBallRecycle(Ball ball)
    {
        // When extra balls exist, this path finishes the round: the shot-ball path only sends them
        // home, and the last one arriving here calls OnRecycleAllBall.
        _additionalBallList.Remove(ball);
        if (_additionalBallList.Count == 0)
        {
            //回收完成
            OnRecycleAllBall();
        }
    }

    /// <summary>
    /// 当所有的球都归位时的相关处理
    /// 1.減掉臨時的小球
    /// 2.改變UI的球球數
    /// 3.執行監聽事件
    /// 4.關閉按鈕
    /// </summary>
    private void OnRecycleAllBall()
    {
        // Temporary balls expire before the count event, so listeners see the count for the next
        // round.
        RemoveAddTempBall();
        if (onBallPositionChange != null)
        {
            onBallPositionChange(_ballsCount, _ballCountUIPosition);
        }
        if (onRecycleAllBall != null)
        {
            onRecycleAllBall();
        }
        if (onShowRecycleButton != null)
        {
            onShowRecycleButton(false, null);
        }
    }
    /// <summary>
    /// 红球的复生
    /// </summary>
    /// <param name="aimPosition"></param>
    private void RecycleNewBall(Vector2 aimPosition)
    {
        // Each extra ball is sent to the gathering point and adds one to the held count at once;
        // with 5 held and 2 extra, the count becomes 7 before they arrive.
        if (_additionalBallList.Count > 0)
        {
            for (int i = 0, length = _additionalBallList.Count; i < length; i++)
            {
                _additionalBallList[i].NeedToDown(false, aimPosition);
                _ballsCount++;
            }
        }
    }
    /// <summary>
    /// 回收所有的球
    /// </summary>
    public void RecycleAllBall()
    {
        // Forced recall, ignored while ready. Clearing _isShooting stops unlaunched balls from
        // spawning, and since _ballsCount is not reduced while shooting, those balls stay counted.
        if (isReady == true)
        {
            return;
        }
        _isShooting = false;
        // If a ball already landed, the marker moves onto it and only its x is copied into
        // _ballCountUIPosition, keeping the stored y.
        if (downBallTran.gameObject.activeSelf == true)
        {
            _aimPosition = downBallTran.position;
            arrowBallTran.position = downBallTran.position;
            arrowBallTran.gameObject.SetActive(true);
            downBallTran.gameObject.SetActive(false);
            _ballCountUIPosition.x = arrowBallTran.position.x;
        }
        else
        {
            arrowBallTran.position = _ballCountUIPosition;
            _aimPosition = _ballCountUIPosition;
            arrowBallTran.gameObject.SetActive(true);
            downBallTran.gameObject.SetActive(false);
        }
        if (onBallPositionChange != null)
        {
            // Reports 0 while the balls are on their way back; OnRecycleAllBall reports the real
            // count when the round finishes.
            onBallPositionChange(0, _ballCountUIPosition);
        }
        // Destroyed balls still in the list are skipped.
        for (int i = 0, length = _allShootingBallList.Count; i < length; i++)
        {
            if (_allShootingBallList[i].isDestroyed == false)
            {
                _allShootingBallList[i].NeedToDown(false, aimPosition);
            }
        }
    }
    #endregion

    #region 里面的回合和重新开始函数
    /// <summary>
    /// 重开游戏
    /// </summary>
    protected void RestartGame()
    {
        //清理掉以前的东西
        Deal2ClearAllMsg();
        //更新球球Key
        UpdateBallKey();
        //更新球球数
        _ballsCount = 1;
        // Order matters here: Deal2ClearAllMsg has zeroed the count and positions, and
        // UpdateBallKey has recomputed _downLinePosition, which the marker placement below uses.
        _isReady = true;
        _tempAddBallTurns = -1;
        _tempAddBallCount = 0;
        //UI显示的球球场景回到默认位置
        arrowBallTran.gameObject.SetActive(true);
        downBallTran.gameObject.SetActive(false);
        // The marker is placed at the centre of the bottom line, half a ball above it.
        _ballCountUIPosition = _downLinePosition + new Vector2(0, ballSize / 2);
        arrowBallTran.position = _ballCountUIPosition;
    }
    /// <summary>
    /// 重开游戏
    /// </summary>
    /// <param name="ballsCount">球球的数量</param>
    public void RestartGame(int ballsCount)
    {
        // The parameterless reset raises no count event, so the public overloads set the count and
        // then notify listeners.
        RestartGame();

        _ballsCount = ballsCount;
        if (onBallPositionChange != null)
        {
            onBallPositionChange(_ballsCount, _ballCountUIPosition);
        }
    }
    /// <summary>
    /// 重开游戏
    /// </summary>
    /// <param name="ballsCount">球球的数量</param>
    public void RestartGame(int ballsCount, float positionX)
    {
        RestartGame();

        _ballsCount = ballsCount;
        // Only x is replaced; y stays half a ball above the bottom line.
        _ballCountUIPosition.x = positionX;
        arrowBallTran.position = _ballCountUIPosition;
        if (onBallPositionChange != null)
        {
            onBallPositionChange(_ballsCount, _ballCountUIPosition);
        }
    }


    #endregion

    #region 新增加的函数
    /// <summary>
    /// 处理回合结束时的相关时间
    /// </summary>
    /// <param name="gamemodel">游戏模式</param>
    public void Deal2EndOfTurn(int gamemodel)
    {
    }
    /// <summary>
    /// 处理游戏UI更新所要更新的相关信息
    /// </summary>
    public void Deal2UpdateGameUIInfo()
    {
        //更新球的信息
        if (onBallPositionChange != null)
        {
            onBallPositionChange(_ballsCount, _ballCountUIPosition);
        }
        //是否显示召回按钮
        if (onShowRecycleButton != null)
        {
            // The second flag is true only when no temporary bonus is active, which is the same
            // condition under which AddTempBalls accepts a new one.
            onShowRecycleButton(false, new bool[] { true, _tempAddBallCount <= 0, true });
        }
    }
    /// <summary>
    /// 准备下一回合
    /// </summary>
    public void prepareNextLine()
    {
        //更新球的信息
        if (onBallPositionChange != null)
        {
            onBallPositionChange(_ballsCount, _ballCountUIPosition);
        }

        // Re-arms for the next shot: it clears the aim point for DownBall, turns off the speed-up
        // timer and sends onAddSpeed(1). It also empties the tracking lists without destroying the
        // balls, which stay in _allEntityList.
        _shootAngle = 0;
        _addSpeedTimeClock = -1;
        _aimPosition = Vector2.zero;
        _allShootingBallList.Clear();
        _additionalBallList.Clear();
        if (onAddSpeed != null)
        {
            onAddSpeed(1);
        }

        // Setting ready last also makes a still-running ShootBallOneByOne stop on its next call.
        _isReady = true;
    }
    #endregion

    #region 消息回调
    /// <summary>
    /// 处理游戏场景所有数据的清理工作，并重置游戏场景中所需要的数据
    /// </summary>
    public void Deal2ClearAllMsg()
    {
        //游戏发射基础数据
        _isReady = false;
        _shootAngle = 0;
        _ballsCount = 0;
        _ballCountUIPosition = Vector2.zero;
        _aimPosition = Vector2.zero;

        //游戏射击相关相关数据
        _isShooting = false;
        _shootCount = 0;
        _shootTimeClock = 0;
        _tempAddBallTurns = -1;
        _tempAddBallCount = 0;
        _allShootingBallList.Clear();
        _additionalBallList.Clear();

        // Every live entity is destroyed; entries stay in the list until DoUpdate removes the
        // destroyed ones.
        for (int i = 0, length = _allEntityList.Count; i < length; i++)
        {
            if (_allEntityList[i].isDestroyed == false)
            {
                _allEntityList[i].DoDestroy();
                continue;
            }
        }
        _isReadyAngle = false;
        //目标角度为0
        _basePostion = Vector3.zero;

        if (_arrowLine != null && _arrowLine.isDestroyed == false)
        {
            _arrowLine.transform.gameObject.SetActive(false);
        }
        if (_arrowBall != null && _arrowBall.isDestroyed == false)
        {
            _arrowBall.transform.gameObject.SetActive(false);
        }
        if (_downBall != null && _downBall.isDestroyed == false)
        {
            _downBall.transform.gameObject.SetActive(false);
        }

        _addSpeedTimeClock = -1;
        //发送加速消息
        if (onAddSpeed != null)
        {
            onAddSpeed(1);
        }
        if (onShowRecycleButton != null)
        {
            //显示回收按钮
            onShowRecycleButton(false, null);
        }
        if (onBallPositionChange != null)
        {
            // A count of 0 at the zero marker position tells the UI that nothing is held.
            onBallPositionChange(0, _ballCountUIPosition);
        }
    }
    #endregion

    #region 其他函数
    /// <summary>
    /// 根据变换信息来查找BounceEntity
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="childTf"></param>
    /// <returns></returns>
    public T GetEntityByTransform<T>(Transform childTf) where T : BounceEntity
    {
        // Linear search that matches either the entity's own transform or its loaded object's
        // transform. The first match is returned cast with as, so a match of another type yields
        // null without searching further; no match also yields null.
        for (int i = 0, length = _allEntityList.Count; i < length; i++)
        {
            if (_allEntityList[i].transform == childTf)
            {
                return _allEntityList[i] as T;
            }
            else if (_allEntityList[i].loadGameobject != null && _allEntityList[i].loadGameobject.transform == childTf)
            {
                return _allEntityList[i] as T;
            }
        }
        return null;
    }
    #endregion
}
