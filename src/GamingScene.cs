/*
 * Runs the ball-and-block play scene. Enter builds a world-space canvas, four boundary colliders
 * around the camera view and a trigger line just below it, then creates BallMgr and subscribes to
 * its events; the block manager exists only after StartGame or RestoreGame, and isReady stays
 * false until then. Update, fixed update, late update and GUI calls go to both managers, and
 * DoUpdate also drives registered effects. A turn ends when BallMgr reports every ball recycled,
 * leading through Deal2EndOfTurn to finishing the game or CreateNextLine; a block touching the
 * fail line opens RevivePanel or ends the game. Public events relay manager callbacks to UI
 * listeners.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;


public class GamingScene : GameScene
{
    /// <summary>
    /// Physics layer indices compared with GameObject.layer in the collision handlers; they must
    /// match the layers used by the ball, block and wall objects.
    /// </summary>
    private const int WallLayer = 8;
    private const int CourtDownLayer = 9;
    private const int FailCheckLayer = 10;
    private const int BlockLayer = 11;
    private const int BallLayer = 12;
    private const int TempBallLayer = 13;
    private const int BallBulletLayer = 15;

    /// <summary>
    /// 只读属性 当前游戏场景主摄像机
    /// </summary>
    public GamingCamera gamingCamera
    {
        get
        {
            return _gamingCamera;
        }
    }
    /// <summary>
    /// 只读属性 当前UI的分辨率
    /// </summary>
    public Vector2 UI_Rect
    {
        get
        {
            return _uiRect;
        }
    }
    /// <summary>
    /// 只读属性 当前游戏场景配表key
    /// </summary>
    public int gameSceneKey
    {
        get
        {
            // Read from the loader's scene data row, so it is only valid after Enter.
            return sceneLoader.sceneRowData.key;
        }
    }
    /// <summary>
    /// 只读属性 游戏画面不同系统组件是否加载完成
    /// </summary>
    public bool isReady
    {
        get
        {
            // Checked first because the block manager is null until StartGame or RestoreGame
            // creates it.
            if (_ballMgr == null || _blockMgr == null)
                return false;
            return _ballMgr.isReady && _blockMgr.isReady;
        }
    }
    /// <summary>
    /// Game 得分
    /// </summary>
    public int score
    {
        get
        {
            return _score;
        }
    }
    #region 对外回调事件
    //对外接口
    /// <summary>
    /// 改变分数
    /// </summary>
    public event Action<int, float> onChangeScore;
    /// <summary>
    /// 球数量改变
    /// </summary>
    public event Action<float, Vector2> onBallCountChange;
    /// <summary>
    /// 添加球的速度调节
    /// </summary>
    public event Action<int> onAddSpeedControll;
    /// <summary>
    /// 显示回收按钮
    /// </summary>
    public event Action<bool, bool[]> onShowRecycleButton;
    /// <summary>
    /// 检测当前关卡是否通过
    /// </summary>
    public event Action<int> onCheckPoint;
    /// <summary>
    /// 修改游戏内货币
    /// </summary>
    public event Action<int> onChangeCoins;
    /// <summary>
    /// 添加游戏新掉落球列表
    /// </summary>
    public event Action<int, string> onChangeConfig;
    #endregion

    protected GamingCamera _gamingCamera;

    protected Vector2 _uiRect; //UI 方块展示大小

    public bool canTouch = false;

    /// <summary>
    /// Keys of callbacks registered with WCallBackManager; CancelAllCallBackEvent passes each of
    /// the five slots to RemoveCallBack.
    /// </summary>
    protected uint[] _callBackKey = new uint[5];

    protected Canvas _3DCanvas;
    private BoxCollider2D _leftWall;
    private BoxCollider2D _rightWall;
    private BoxCollider2D _upWall;
    private BoxCollider2D _downWall;
    protected BoxCollider2D _failCheckLine;

    protected int _score;

    protected BallMgr _ballMgr;
    protected BaseBlockMgr _blockMgr;

    protected Dictionary<int, List<BaseBlock>> _row2BlockDict = new Dictionary<int, List<BaseBlock>>();//当前active 的blocks

    /// <summary>
    /// Latches the first block contact with the fail line so FailedCheck runs once; RestartGame and
    /// ReviveGame clear it.
    /// </summary>
    protected bool _isFailing = false;

    /// <summary>
    /// override 
    /// </summary>
    /// <param name="loader"></param>
    /// <returns></returns>
    public override bool Enter(WSceneLoader loader)
    {
        if (base.Enter(loader))
        {
            _gamingCamera = GetCamera<GamingCamera>();
            _gamingCamera.transform.position = Vector3.zero;
            // The camera view size converted with pixel2WorldUnit, exposed as UI_Rect.
            _uiRect = new Vector2(_gamingCamera.view_Rect.width * _gamingCamera.pixel2WorldUnit,
                                 _gamingCamera.view_Rect.height * _gamingCamera.pixel2WorldUnit);
            #region 创建3D UI渲染层 + 失败检测Layer
            _3DCanvas = (new GameObject("3DWorldCanvas").AddComponent<Canvas>());
            _3DCanvas.renderMode = RenderMode.WorldSpace;
            _3DCanvas.worldCamera = _gamingCamera.camera;
            CanvasScaler canvasScaler = _3DCanvas.gameObject.AddComponent<CanvasScaler>();
            canvasScaler.dynamicPixelsPerUnit = 1;

            _failCheckLine = (new GameObject("大兄弟别撞我啊啊啊~")).AddComponent<BoxCollider2D>();
            _failCheckLine.isTrigger = true;
            // A 2D trigger only reports contacts when at least one side has a Rigidbody2D; a
            // kinematic body with zero gravity keeps the line fixed in place.
            Rigidbody2D _failLineRig = _failCheckLine.gameObject.AddComponent<Rigidbody2D>();
            _failLineRig.gravityScale = 0;
            _failLineRig.bodyType = RigidbodyType2D.Kinematic;
            _failLineRig.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
            _failCheckLine.gameObject.layer = FailCheckLayer;
            _failCheckLine.size = new Vector2(_gamingCamera.view_Rect.width, 0.2f);
            // The 0.2-high line is centred 0.15 below the bottom of the view: for a view height of
            // 10 it spans y -5.25 to -5.05, lying wholly below the visible area.
            _failCheckLine.gameObject.transform.position = new Vector2(0, - (_gamingCamera.view_Rect.height / 2 + 0.15f));
            Trigger2DDivertor failCheck2DDivertor = _failCheckLine.gameObject.AddComponent<Trigger2DDivertor>();
            failCheck2DDivertor.onTriggerEnter2D += _failCheck2DDivertor_onTriggerEnter2D;
            #endregion

            #region Walls 创建 和 管理
            _leftWall = (new GameObject("左青龙")).AddComponent<BoxCollider2D>();
            _leftWall.size = new Vector2(0.2f, _gamingCamera.view_Rect.height + 0.2f);
            // Each side wall is 0.2 wide and centred 0.05 outside the view edge, so its inner face
            // sits 0.05 inside the view: for a width of 6 the left wall spans x -3.15 to -2.95.
            // The top wall is 0.3 high and centred 0.05 above the top edge.
            _leftWall.transform.localPosition = new Vector3(-(_gamingCamera.view_Rect.width / 2 + 0.05f), 0, 0);
            _leftWall.gameObject.layer = WallLayer;


            _rightWall = (new GameObject("右白虎")).AddComponent<BoxCollider2D>();
            _rightWall.size = new Vector2(0.2f, _gamingCamera.view_Rect.height + 0.2f);
            _rightWall.transform.localPosition = new Vector3(_gamingCamera.view_Rect.width / 2 + 0.05f, 0, 0);
            _rightWall.gameObject.layer = WallLayer;

            _upWall = (new GameObject("上朱雀")).AddComponent<BoxCollider2D>();
            _upWall.size = new Vector2(_gamingCamera.view_Rect.width + 0.2f, 0.3f);// size 
            _upWall.transform.localPosition = new Vector3(0, _gamingCamera.view_Rect.height / 2 + 0.05f, 0);
            _upWall.gameObject.layer = WallLayer;

            _downWall = new GameObject("下玄武").AddComponent<BoxCollider2D>();
            _downWall.size = new Vector2(_gamingCamera.view_Rect.width + 0.2f, 0.2f);
            _downWall.transform.localPosition = new Vector3(0, -(_gamingCamera.view_Rect.height / 2 + 0.1f), 0);
            // The bottom wall uses its own layer instead of WallLayer and spans y from -(h/2 +
            // 0.2) to -h/2, so its top edge is the bottom of the view; it reports collision exits
            // back to this scene.
            _downWall.gameObject.layer = CourtDownLayer;
            Collision2DDivertor collision2DDivertor = _downWall.gameObject.AddComponent<Collision2DDivertor>();
            collision2DDivertor.onCollisionExit2D += _downWall2DDivertor_onCollisionExit2D;
            #endregion

            #region 创建 BallMgr/BlockMgr
            _ballMgr = new BallMgr(_3DCanvas.transform, this);
            _ballMgr.onBallPositionChange += OnBallPositionChange;
            _ballMgr.onAddSpeed += OnAddSpeedButtonShow;
            _ballMgr.onShowRecycleButton += OnRecycleButtonShow;
            _ballMgr.onRecycleAllBall += OnRecycleAllBalls;
            _ballMgr.onShootBall += OnShootBall;
            #endregion


            WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.BGM_AUDIO);
            // When no coin count has been saved under CoinsNumber, 500 coins are granted before
            // the version check runs.
            if (!PlayerPrefs.HasKey(PlayerPrefsKey.CoinsNumber.ToString()))
            {
                XFramework.XSingleton<DataSingleton>.Instance.GameCoin += 500;
            }
            XFramework.XSingleton<DataSingleton>.Instance.Check2DealVerson();
            XFramework.XSingleton<AdjustSdk>.Instance.Create();
            return true;
        }
        return false;
    }

    public override void DoUpdate()
    {
       
        base.DoUpdate();
        // Each manager is stepped only while it exists and is not destroyed, which lets the block
        // manager be absent before a game starts.
        if (_ballMgr != null && !_ballMgr.isDestroyed)
        {
            _ballMgr.DoUpdate();
        }
        if (_blockMgr != null && !_blockMgr.isDestroyed)
        {
            _blockMgr.DoUpdate();
        }
        // Destroyed effects are removed in place; stepping i and max back keeps the next element
        // from being skipped. With three effects and the second destroyed, the loop continues at
        // index 1, which now holds the former third.
        for (int i = 0, max = _allEffectEntity.Count; i < max; i++)
        {
            if (_allEffectEntity[i].isDestroyed)
            {
                _allEffectEntity.RemoveAt(i);
                i--;
                max--;
            }
            else
            {
                _allEffectEntity[i].DoUpdate();
            }
        }
    }
    public override void DoFixedUpdate()
    {
        base.DoFixedUpdate();
        if (_ballMgr != null && !_ballMgr.isDestroyed)
        {
            _ballMgr.DoFixedUpdate();
        }
        if (_blockMgr != null && !_blockMgr.isDestroyed)
        {
            _blockMgr.DoFixedUpdate();
        }
    }
    public override void DoLateUpdate()
    {
        base.DoLateUpdate();
        if (_ballMgr != null && !_ballMgr.isDestroyed)
        {
            _ballMgr.DoLateUpdate();
        }
        if (_blockMgr != null && !_blockMgr.isDestroyed)
        {
            _blockMgr.DoLateUpdate();
        }
    }
    public override void DoOnGUI()
    {
        base.DoOnGUI();
        if (_ballMgr != null && !_ballMgr.isDestroyed)
        {
            _ballMgr.DoOnGUI();
        }
        if (_blockMgr != null && !_blockMgr.isDestroyed)
        {
            _blockMgr.DoOnGUI();
        }
    }
    public override void DoClean()
    {
        if (_ballMgr != null)
        {
            // Handlers are removed before the managers are destroyed so nothing raised during
            // teardown reaches this scene; the block manager's three mirror those added in
            // CreateBlockMgr.
            _ballMgr.onBallPositionChange -= OnBallPositionChange;
            _ballMgr.onAddSpeed -= OnAddSpeedButtonShow;
            _ballMgr.onShowRecycleButton -= OnRecycleButtonShow;
            _ballMgr.onRecycleAllBall -= OnRecycleAllBalls;
            _ballMgr.onShootBall -= OnShootBall;
            if (!_ballMgr.isDestroyed)
            {
                _ballMgr.DoDestroy();
            }
            _ballMgr = null;
        }
        if (_blockMgr != null)
        {
            _blockMgr.onAllBlockCrashed -= OnCheckPoint;
            _blockMgr.onChangeConfig -= OnChangeConfig;
            _blockMgr.onChangeScore -= OnChangeScore;
            if (!_blockMgr.isDestroyed)
            {
                _blockMgr.DoDestroy();
            }
            _blockMgr = null;
        }
        //Effect
        for (int i = 0, max = _allEffectEntity.Count; i < max; i++)
        {
            if (!_allEffectEntity[i].isDestroyed)
            {
                _allEffectEntity[i].DoDestroy();
            }
        }
        // Destroys the canvas, the fail line and the four walls that Enter created.
        if (_3DCanvas != null)
            UnityEngine.Object.DestroyObject(_3DCanvas.gameObject);
        _3DCanvas = null;
        if (_failCheckLine != null)
            UnityEngine.Object.DestroyObject(_failCheckLine.gameObject);
        if (_leftWall != null)
            UnityEngine.Object.DestroyObject(_leftWall.gameObject);
        if (_rightWall != null)
            UnityEngine.Object.DestroyObject(_rightWall.gameObject);
        if (_upWall != null)
            UnityEngine.Object.DestroyObject(_upWall.gameObject);
        if (_downWall != null)
            UnityEngine.Object.DestroyObject(_downWall.gameObject);
        base.DoClean();
    }
    public override void DoDestroy()
    {
        DoClean();
        base.DoDestroy();
    }
    /// <summary>
    /// 只读属性 当前场景球的Manager
    /// </summary>
    public BallMgr ballMgr
    {
        get { return _ballMgr; }
    }
    /// <summary>
    /// 只读属性 当前场景块的Manager
    /// </summary>
    public BaseBlockMgr blockMgr
    {
        get { return _blockMgr; }
    }

    #region  GameCheck 方法
    /// <summary>
    /// 处理每个回合的结束
    /// </summary>
    /// <param name="saveOnly">默认false，当前回合结束继续游戏；Tue 当前回合保存本次操作，但是游戏可能会失败！</param>
    protected virtual void Deal2EndOfTurn(bool saveOnly = false)
    {
        //球数量变化
        //之后是不是就没有块了，通知Block
        //游戏还有继续么？下回合是不是失败的概率大？
        bool isFail = false;
        // The block manager reports through isFail whether the game ends here; the ball manager's
        // end-of-turn step runs only when the block manager returns true.
        if (_blockMgr.Deal2EndOfTurn(gameSceneKey, out isFail))
        {
            _ballMgr.Deal2EndOfTurn(gameSceneKey);
        }
        // The score kept after each turn is taken from the block manager's precentLevel.
        _score = _blockMgr.precentLevel;
        // With isFail true the round is wrapped up: messages cleared, Deal2FinishedGame called and
        // an interstitial ad requested. Otherwise a new line is created unless saveOnly is set.
        if (isFail)
        {
            Deal2ClearAllMsg();
            _blockMgr.Deal2FinishedGame();
            #region 游戏结束，完成关卡
            MagicSDKUtil.ShowInterstialAD(DataRecord.PlayStageTrack, DataRecord.IsShowRateBoard == 1 || DataRecord.IsRate);
            #endregion
        }
        if (!isFail && !saveOnly)
        {
            CreateNextLine();
        }
    }

    /// <summary>
    /// 创建新的块和球
    /// </summary>
    /// <param name="args">预留参数，现阶段无用</param>
    protected virtual void CreateNextLine(params object[] args)
    {
        //Block下落
        _blockMgr.CreateNextLineBlocks();
        //创建新的小球
        _ballMgr.prepareNextLine();
        XFramework.XSingleton<AdjustSdk>.Instance.calculateDayPlayTime();
    }
    /// <summary>
    /// 触发失败
    /// </summary>
    /// <param name="transform">碰撞的transform</param>
    protected virtual void FailedCheck(Transform transform)
    {
        Debug.Log("游戏失败！");
        // Input is disabled before the outcome is decided. If revival is allowed, RevivePanel gets
        // a callback that revives with the same block transform that hit the line; otherwise the
        // game ends at once.
        canTouch = false;
        if (_blockMgr.isCanRevive)
        {
            WEntry.instance.GetManager<GameUIManager>().OpenPanel<RevivePanel>(false, null, new System.Action(() =>
            {
                ReviveGame(transform);
            }));
        }
        else
        {
            Deal2OverGame();
        }
    }
    /// <summary>
    /// 创建Block Manager
    /// </summary>
    /// <param name="type">block类型</param>
    /// <param name="key">配表key</param>
    protected bool CreateBlockMgr(BlockMgrType type, int key)
    {
        // A live previous manager is destroyed before the factory replaces it. The factory needs
        // _3DCanvas, so Enter must have succeeded first.
        if (_blockMgr != null && !_blockMgr.isDestroyed)
        {
            _blockMgr.DoDestroy();
        }
        if (!BounceFactory.TryCreateBlockMgrByType(type, _3DCanvas.transform, this, key, out _blockMgr))
        {
            Debug.LogError("_blockMgr 传递错误！");
            return false;
        }
        // These three subscriptions are removed again in DoClean.
        _blockMgr.onAllBlockCrashed += OnCheckPoint;
        _blockMgr.onChangeConfig += OnChangeConfig;
        _blockMgr.onChangeScore += OnChangeScore;
        return true;
    }
    /// <summary>
    /// 清除此场景创建的Callback监听
    /// </summary>
    protected void CancelAllCallBackEvent()
    {
        // Every one of the five stored keys is passed to RemoveCallBack.
        for (int i = 0, max = _callBackKey.Length; i < max; i++)
        {
            WEntry.instance.GetManager<WCallBackManager>().RemoveCallBack(_callBackKey[i]);
        }
    }
    #endregion
    /// <summary>
    /// 开始新的一轮游戏
    /// </summary>
    /// <param name="type">block类型</param>
    /// <param name="key">配表key</param>
    public virtual bool StartGame(BlockMgrType type, int key)
    {
        // RestartGame then returns false if either manager is still null.
        CreateBlockMgr(type, key);
        return RestartGame();
    }
    /// <summary>
    /// 重启当前一轮游戏
    /// </summary>
    public virtual bool RestartGame()
    {
        if (_blockMgr != null && _ballMgr != null)
        {
            // Live effects are destroyed, messages cleared and the fail latch reset before the
            // block manager restarts; the starting ball count it returns seeds the ball manager,
            // which then prepares the first line.
            for (int i = 0, max = _allEffectEntity.Count; i < max; i++)
            {
                if (!_allEffectEntity[i].isDestroyed)
                {
                    _allEffectEntity[i].DoDestroy();
                }
            }
            //球回到底部一排
            Deal2ClearAllMsg();
            //开始创建BlockMgr，传递到BallMgr
            _isFailing = false;
            int startBallCount = _blockMgr.RestartGame();
            _ballMgr.RestartGame(startBallCount);
            _ballMgr.prepareNextLine();
            //开始新的一轮游戏
            return true;
        }
        return false;
    }
    /// <summary>
    /// 恢复游戏
    /// </summary>
    /// <param name="type">block类型</param>
    /// <param name="key">配表key</param>
    public virtual void RestoreGame(BlockMgrType type, int key)
    {
        CreateBlockMgr(type, key);
        // Back2LastStep rebuilds the ball state from what the new block manager restores.
        Back2LastStep();
    }
    /// <summary>
    /// 游戏复活
    /// </summary>
    public virtual void ReviveGame(Transform transform)
    {
        bool isSuccess = false;
        //触发失败后进行游戏复活
        if (_blockMgr.Deal2ReviveGame(transform, out isSuccess))
        {
            Debug.Log("游戏复活调用成功！");
        }
        if (isSuccess)
        {
            Deal2ClearAllMsg();
            _blockMgr.Deal2FinishedGame();
        }
        //下落此行的Block
        else
        {
            _ballMgr.prepareNextLine();
            _blockMgr.Deal2SaveGameProcess();
        }
        _isFailing = false;

    }
    /// <summary>
    /// 游戏失败
    /// </summary>
    public virtual void Deal2OverGame()
    {
        _blockMgr.Deal2FailedGame();
        // Passing true asks the block manager to show effects while clearing, unlike the other
        // clear calls in this scene.
        Deal2ClearAllMsg(true);
        #region 游戏结束，失败关卡了
        MagicSDKUtil.ShowInterstialAD(DataRecord.PlayStageTrack, DataRecord.IsShowRateBoard == 1 || DataRecord.IsRate);
        #endregion
    }
    public virtual void Deal2ClearAllMsg(bool showEffect = false)
    {
        _blockMgr.Deal2ClearAllMsg(showEffect);
        _ballMgr.Deal2ClearAllMsg();
    }
    /// <summary>
    /// 球返回第一行
    /// </summary>
    public virtual void Deal2RecycleAllBalls()
    {
        _ballMgr.RecycleAllBall();
    }
    /// <summary>
    /// 返回挑战场景
    /// </summary>
    public virtual void BackToStagePanel()
    {
        Deal2ClearAllMsg();
        if (_blockMgr != null && !_blockMgr.isDestroyed)
        {
            _blockMgr.DoDestroy();
        }
        // ChallengePanel is opened from the close callback, so it appears only after GamePanel has
        // finished closing.
        WEntry.instance.GetManager<GameUIManager>().ClosePanel<GamePanel>(false, (panel) =>
        {
            WEntry.instance.GetManager<GameUIManager>().OpenPanel<ChallengePanel>();
        });
    }

    public void Deal2UpdateGameUIInfo()
    {
        if (_ballMgr != null)
        {
            _ballMgr.Deal2UpdateGameUIInfo();
        }
        if (_blockMgr != null)
        {
            _blockMgr.Deal2UpdateGameUIInfo();
        }
    }

    //对外方法处理
    /// <summary>
    /// 对应每个球的位置和数量变化的实时处理 Config
    /// </summary>
    protected virtual void OnBallPositionChange(float ballCount, Vector2 pos)
    {
        if (onBallCountChange != null)
        {
            onBallCountChange(ballCount, pos);
        }
    }
    /// <summary>
    /// 对应回收所有球
    /// </summary>
    protected virtual void OnRecycleAllBalls()
    {
        Debug.Log("OnRecycleAllBalls");
        // Recycling all balls is the normal end of a turn, so Deal2EndOfTurn runs with saveOnly
        // left false.
        Deal2EndOfTurn();
    }
    /// <summary>
    ///  对应发射出球
    /// </summary>
    protected virtual void OnShootBall()
    {
        Debug.Log("OnShootBall");
        _blockMgr.CalculateCrashedScore(0, true);
    }
    /// <summary>
    /// 对应添加发射速度
    /// </summary>
    /// <param name="speed"></param>
    protected void OnAddSpeedButtonShow(int speed)
    {
        if (onAddSpeedControll != null)
        {
            onAddSpeedControll(speed);
        }
    }
    /// <summary>
    /// 对应回收按钮是否显示
    /// </summary>
    protected void OnRecycleButtonShow(bool willShow, bool[] enableArray)
    {
        if (onShowRecycleButton != null)
        {
            onShowRecycleButton(willShow, enableArray);
        }
    }
    /// <summary>
    ///分数显示必须修改的地方
    /// </summary>
    protected void OnCheckPoint(int score)
    {
        if (onCheckPoint != null)
        {
            onCheckPoint(score);
        }
    }
    /// <summary>
    /// 对应添加新硬币
    /// </summary>
    /// <param name="addCoin"></param>
    public void OnAddNewCoins(int addCoin)
    {
        // The stored total is updated first and listeners receive the new total, not the delta:
        // 500 coins plus 20 raises onChangeCoins with 520.
        XFramework.XSingleton<DataSingleton>.Instance.GameCoin += addCoin;
        if (onChangeCoins != null)
        {
            onChangeCoins(XFramework.XSingleton<DataSingleton>.Instance.GameCoin);
        }
    }
    /// <summary>
    /// 对应分数变化
    /// </summary>
    /// <param name="score">修改后分数</param>
    /// <param name="fillCount">填充数值</param>
    protected void OnChangeScore(int score, float fillCount)
    {
        if (onChangeScore != null)
        {
            onChangeScore(score, fillCount);
        }
    }
    /// <summary>
    /// 对应游戏体内部更改
    /// </summary>
    /// <param name="config_1">编号1</param>
    /// <param name="config_2">编号2</param>
    public void OnChangeConfig(int config_1, string config_2)
    {
        if (onChangeConfig != null)
        {
            onChangeConfig(config_1, config_2);
        }
    }
    void _failCheck2DDivertor_onTriggerEnter2D(Collider2D other)
    {
        // Balls and temporary balls crossing the line are handed to DownBall; a block crossing it
        // starts the failure check once, until _isFailing is cleared.
        if (other.gameObject.layer == BallLayer
            || other.gameObject.layer == TempBallLayer)
        {
            _ballMgr.DownBall(_ballMgr.GetEntityByTransform<Ball>(other.gameObject.transform));
        }
        if (other.gameObject.layer == BlockLayer && !_isFailing)
        {
            _isFailing = true;
            FailedCheck(other.gameObject.transform);
        }
    }
    void _downWall2DDivertor_onCollisionExit2D(Collision2D collision)
    {
        // When a ball on the bullet layer leaves the bottom wall, its Ball entity is told to
        // cancel rebounding.
        if (collision.gameObject.layer == BallBulletLayer)
        {
            _ballMgr.GetEntityByTransform<Ball>(collision.gameObject.transform).CanCelRebouding();
        }
    }
    public T GetEntityManager<T>() where T : WLogic
    {
        // The ball manager is tested first, so a type both managers satisfy, such as WLogic,
        // returns the ball manager; the result is null when neither matches.
        if (_ballMgr as T != null)
        {
            return _ballMgr as T;
        }
        if (_blockMgr as T != null)
        {
            return _blockMgr as T;
        }
        return null;
    }
    public void AddEffect(WEffect effect)
    {
        // Duplicates are ignored, so an effect is updated once per frame.
        if (!_allEffectEntity.Contains(effect))
            _allEffectEntity.Add(effect);
    }
    public void RemoveEffect(WEffect effect)
    {
        if (_allEffectEntity.Contains(effect))
            _allEffectEntity.Remove(effect);
    }

    public bool AddTempBalls(int count, int turns)
    {
        // After the temporary balls are added, progress is saved through the block manager, so it
        // must exist as well.
        if (_ballMgr != null)
        {
            _ballMgr.AddTempBalls(count, turns);
            _blockMgr.Deal2SaveGameProcess();
            return true;
        }
        return false;
    }

    public void Back2LastStep()
    {
        // The block manager fills in the saved ball count, temporary ball count and x position;
        // temporary balls are restored for one turn and the UI is refreshed.
        int ballCount = 0;
        float positionX = 0;
        int tempBallCount = 0;
        _blockMgr.Deal2BackLastStep(out ballCount, out tempBallCount, out positionX);
        _ballMgr.RestartGame(ballCount, positionX);
        _ballMgr.AddTempBalls(tempBallCount, 1);
        Deal2UpdateGameUIInfo();
    }

    public void HitBlocksByRow(int row)
    {
        // Hit variants pass damage 1 with the crash flag off; Crash variants pass 0 with it on.
        // The ranged overloads also pass row or column bounds.
        _blockMgr.HitBlocksByRow(row, 1, false);
    }
    public void CrashBlocksByRow(int row)
    {
        _blockMgr.HitBlocksByRow(row, 0, true);
    }
    public void HitBlocksByColumn(int column)
    {
        _blockMgr.HitBlocksByColumn(column, 1, false);
    }

    public void CrashtBlocksByColumn(int column)
    {
        _blockMgr.HitBlocksByColumn(column, 0, true);
    }

    public void CrashtBlocksByColumn(int column, int minRow, int maxRow)
    {
        _blockMgr.HitBlocksByColumn(column, minRow, maxRow, 0, true);
    }

    public void CrashBlocksByRow(int row, int minColumn, int maxColumn)
    {
        _blockMgr.HitBlocksByRow(row, minColumn, maxColumn, 0, true);
    }
    public void HitAllBlock(int demage, bool isCrashed)
    {
        _blockMgr.HitAllBlocks(demage, isCrashed);
    }
    public void HitAllBlock(float percent)
    {
        // The effect is placed at the camera and registered so DoUpdate drives it. After the
        // damage, a board with every block crashed finishes the game; otherwise progress is saved.
        WEffect effect = new WEffect(MyDefine.THUNDER_EFFECT);
        effect.transform.position = _gamingCamera.transform.position;
        AddEffect(effect);
        _blockMgr.HitAllBlocks(percent);
        if (_blockMgr.IsAllBlockCrashed())
        {
            Deal2ClearAllMsg();
            _blockMgr.Deal2FinishedGame();
        }
        else
        {

            _blockMgr.Deal2SaveGameProcess();

        }
    }
}
