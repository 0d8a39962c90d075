/*
 * Holds all blocks and props of one play field under a single parent transform. It drives their
 * per-frame updates and applies damage to them by row, column, range or the whole field. Entities
 * are created through BounceFactory in CreateEntityByInfo, placed on a grid relative to the
 * parent, and dropped from the two lists by the update loops once they report isDestroyed.
 * MoveBlocksDownOneLine only sets target positions; DoUpdate then lowers the parent past the next
 * row, eases it back up, and finally calls Deal2ParentTFMoved. Subclasses supply the game flow
 * through the abstract members and report progress through the three callback events.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class BaseBlockMgr : WLogic
{
    /// <summary>
    /// These are raised only through the protected wrappers below, which skip the call when no
    /// handler is attached, so firing with no subscriber does nothing.
    /// </summary>
    public System.Action<int> onAllBlockCrashed;
    public System.Action<int,float> onChangeScore;
    public System.Action<int,string> onChangeConfig;

    private BlockMgrType _blockMgrType;
    protected int _precentLevel;
    protected int _presentScore;
    private GamingScene _gamingScene;
    protected int _presentHighestNum;
    private Vector2 _blockSize;
    private int _maxContentColumn;
    private int _maxContentRow;
    private Vector3 _parentDefaultPos;
    protected bool _isReady;
    /// <summary>
    /// Kept as an int and exposed through isCanRevive, which is true only while the value is above
    /// zero.
    /// </summary>
    protected int _isCanRevive;
    private int _key;

    protected List<BaseBlock> _allBlocksEntityList = new List<BaseBlock>();
    protected List<BaseProp> _allPropsEntityList = new List<BaseProp>();
    private Transform _blockParentTransform;
    /// <summary>
    /// The two phases of the one-row slide. Outside DoUpdate at most one of them is set at a time,
    /// and MoveBlocksDownOneLine will not start a new slide while either is set.
    /// </summary>
    protected bool _needToMoveDown;
    protected bool _needToMoveCenter;
    protected Vector3 _moveCenterPos = Vector3.zero;
    protected Vector3 _moveDownPos = Vector3.zero;
    /// <summary>
    /// Number of DoUpdate calls to wait before the down phase starts moving the parent.
    /// </summary>
    protected int _moveCountDown;
    /// <summary>
    /// Incremented once per completed slide in Deal2ParentTFMoved.
    /// </summary>
    protected int _parentDownCounter;

    public BaseBlockMgr(Transform parent, GamingScene scene, BlockMgrType type, int key)
    {
        _blockMgrType = type;
        _gamingScene = scene;
        _key = key;

        _blockSize = _gamingScene.sceneLoader.sceneRowData.blockSize;
        _blockParentTransform = new GameObject("砖块们的爸爸").transform;
        _blockParentTransform.SetParent(parent);
        // The parent starts at the centre of the bottom-left cell of the camera view, so grid cell
        // (0,0) sits in that corner and rows grow upward. With a 10 x 16 view and 1 x 1 blocks:
        // (-5 + 0.5, -(8 - 0.5), 0) = (-4.5, -7.5, 0). The blockSize and gamingScene properties
        // read here depend on their fields having been assigned above.
        _parentDefaultPos = new Vector3(-gamingScene.gamingCamera.view_Rect.width / 2.0f + blockSize.x / 2.0f, -(gamingScene.gamingCamera.view_Rect.height / 2.0f - blockSize.y / 2.0f), 0);
        _blockParentTransform.position = _parentDefaultPos;
    }
    protected void OnAllBlockCrashedAct(int level)
    {
        if (onAllBlockCrashed != null) {
            onAllBlockCrashed(level);
        }
    }
    protected void OnChangeScore(int score, float fillCount)
    {
        if (onChangeScore != null) {
            onChangeScore(score, fillCount);
        }
    }
    protected void OnChangeConfig(int config_1, string config_2 = null)
    {
        if (onChangeConfig != null) {
            onChangeConfig(config_1, config_2);
        }
    }

    public BlockMgrType blockMgrType
    {
        get { return _blockMgrType; }
    }

    public int precentLevel
    {
        get { return _precentLevel; }
    }

    public int presentScore
    {
        get { return _presentScore; }
    }
    protected GamingScene gamingScene
    {
        get { return _gamingScene; }
    }

    public int presentHighestNum
    {
        get { return _presentHighestNum; }
    }
    protected Vector2 blockSize
    {
        get { return _blockSize; }
    }
    protected int maxContentColumn
    {
        get {
            // Zero is treated as not yet read, so a sheet value of 0 is fetched again on every
            // access.
            if (_maxContentColumn == 0) {
                _maxContentColumn = _gamingScene.sceneLoader.sceneRowData.maxContentColumn;
            }
            return _maxContentColumn; 
        }
    }
    protected int maxContentRow
    {
        get {
            if (_maxContentRow == 0) {
                _maxContentRow = _gamingScene.sceneLoader.sceneRowData.maxContentRow;
            }
            return _maxContentRow;
        }
    }
    protected Vector3 parentDefaultPos
    {
        get { return _parentDefaultPos; }
    }

    public bool isReady
    {
        get { return _isReady; }
    }

    public bool isCanRevive
    {
        get { return _isCanRevive > 0; }
    }
    public int key
    {
        get { return _key; }
    }

    protected Transform blocksTf
    {
        get { return _blockParentTransform; }
    }
    public override void DoUpdate()
    {
        base.DoUpdate();

        // Destroyed entities are removed while iterating; stepping i and max back together keeps
        // the next element from being skipped and the loop within the shrunken list. The same
        // pattern repeats in DoLateUpdate and DoFixedUpdate.
        for (int i = 0, max = _allBlocksEntityList.Count; i < max; i++)
        {
            if (_allBlocksEntityList[i].isDestroyed == false)
            {
                _allBlocksEntityList[i].DoUpdate();
            }
            else
            {
                _allBlocksEntityList.RemoveAt(i);
                i--;
                max--;
            }
        }

        for (int i = 0, max = _allPropsEntityList.Count; i < max; i++)
        {
            if (_allPropsEntityList[i].isDestroyed == false)
            {
                _allPropsEntityList[i].DoUpdate();
            }
            else
            {
                _allPropsEntityList.RemoveAt(i);
                i--;
                max--;
            }
        }

        if (_blockParentTransform != null)
        {
            //计算所有砖块们的爸爸应该移动的位置，砖块由上往下掉
            if (_needToMoveDown)
            {
                // Starting from 15, the counter first drops below zero on the sixteenth DoUpdate,
                // so the parent holds still for fifteen frames before moving.
                _moveCountDown--;
                if (_moveCountDown < 0)
                {
                    // Each frame covers a fraction of the remaining distance, so the motion slows
                    // near the target; the 0.01 check snaps it exactly into place to end the
                    // phase.
                    _blockParentTransform.transform.position = Vector3.Lerp(_blockParentTransform.transform.position, _moveDownPos, Time.deltaTime * 20);
                    if (Vector3.Distance(_blockParentTransform.transform.position, _moveDownPos) < 0.01f)
                    {
                        _blockParentTransform.transform.position = _moveDownPos;
                        _needToMoveDown = false;
                        // The centre phase is switched on in the same frame, so the check below
                        // starts easing back up immediately.
                        _needToMoveCenter = true;
                    }
                }
            }

            if (_needToMoveCenter)
            {
                // The centre target lies one third of a block height above the down target, so the
                // field overshoots and settles back onto the new row.
                _blockParentTransform.transform.position = Vector3.Lerp(_blockParentTransform.transform.position, _moveCenterPos, Time.deltaTime * 15);
                if (Vector3.Distance(_blockParentTransform.transform.position, _moveCenterPos) < 0.01f)
                {
                    _blockParentTransform.transform.position = _moveCenterPos;
                    // Flags are cleared before the hook runs, so an override that starts another
                    // slide is not rejected by the early return in MoveBlocksDownOneLine.
                    ResetBlocksParentTF();
                    Deal2ParentTFMoved();
                }
            }
        }
    }

    public override void DoLateUpdate()
    {
        base.DoLateUpdate();

        for (int i = 0, max = _allBlocksEntityList.Count; i < max; i++)
        {
            if (_allBlocksEntityList[i].isDestroyed == false)
            {
                _allBlocksEntityList[i].DoLateUpdate();
            }
            else
            {
                _allBlocksEntityList.RemoveAt(i);
                i--;
                max--;
            }
        }
        for (int i = 0, max = _allPropsEntityList.Count; i < max; i++)
        {
            if (_allPropsEntityList[i].isDestroyed == false)
            {
                _allPropsEntityList[i].DoLateUpdate();
            }
            else
            {
                _allPropsEntityList.RemoveAt(i);
                i--;
                max--;
            }
        }
    }

    public override void DoFixedUpdate()
    {
        base.DoFixedUpdate();
        for (int i = 0, max = _allBlocksEntityList.Count; i < max; i++)
        {
            if (_allBlocksEntityList[i].isDestroyed == false)
            {
                _allBlocksEntityList[i].DoFixedUpdate();
            }
            else
            {
                _allBlocksEntityList.RemoveAt(i);
                i--;
                max--;
            }
        }

        for (int i = 0, max = _allPropsEntityList.Count; i < max; i++)
        {
            if (_allPropsEntityList[i].isDestroyed == false)
            {
                _allPropsEntityList[i].DoFixedUpdate();
            }
            else
            {
                _allPropsEntityList.RemoveAt(i);
                i--;
                max--;
            }
        }
    }

    public override void DoDestroy()
    {
        // Entities are destroyed while their parent still exists, then the lists are emptied, any
        // pending slide is cancelled, and only then is the parent object destroyed at once rather
        // than at the end of the frame.
        DestoryAllBlocksEntity();
        _allBlocksEntityList.Clear();

        DestoryAllPropsEntity();
        _allPropsEntityList.Clear();
        ResetBlocksParentTF();

        GameObject.DestroyImmediate(_blockParentTransform.gameObject);
        base.DoDestroy();
    }

    //根据关卡中砖块属相新建砖块
    protected void CreateEntityByInfo(int type, int number, int row, int column, GamingScene scene)
    {
        // A type of 0 marks an empty cell in the level data.
        if (type == 0)
        {
            return;
        }

        BaseBlock block = null;
        BaseProp prop = null;
        // A positive number creates a block carrying that number; zero or less creates a prop, and
        // the number is not passed on.
        if (number > 0)
        {
            block = BounceFactory.CreateBaseBlockByType(type, number, row, column, this, gamingScene);
        }
        else
        {
            prop = BounceFactory.CreateBasePropByType(type, row, column, gamingScene);
        }
        
        // The factories return null for an unknown type, in which case nothing is parented or
        // added to a list.
        if (block != null)
        {
            block.transform.SetParent(blocksTf.transform);
            // Position is local to the parent. Row 2, column 3 with 1.2 x 1 blocks gives (3.6, 2,
            // 0).
            block.transform.localPosition = new Vector3(column * blockSize.x, row * blockSize.y, 0);
            _allBlocksEntityList.Add(block);
        }
        if (prop != null)
        {
            prop.transform.SetParent(blocksTf.transform);
            prop.transform.localPosition = new Vector3(column * blockSize.x, row * blockSize.y, 0);
            _allPropsEntityList.Add(prop);
        }
    }

    //所有砖块都被击破
    public bool IsAllBlockCrashed()
    {
        // An empty list also yields true.
        for (int i = 0, max = _allBlocksEntityList.Count; i < max; i++)
        {
            if (_allBlocksEntityList[i].isDestroyed == false)
            {
                return false;
            }
        }
        return true;
    }

    //摧毁最大索引行及以下的的所有砖块（顶到底部时的惩罚）
    public bool DestroyBlocksRowLessThanmaxRow(int maxRow)
    {
        // Matching blocks only have their number set to 0; they stay in the list until they report
        // isDestroyed. The method returns true in every case.
        for (int i = 0, max = _allBlocksEntityList.Count; i < max; i++)
        {
            if (_allBlocksEntityList[i].isDestroyed == false && _allBlocksEntityList[i].row <= maxRow)
            {
                _allBlocksEntityList[i].number = 0;
            }
        }
        return true;
    }
    public void DestoryAllBlocksEntity(bool showEffect = false)
    {
        // Already destroyed entities are skipped. Nothing is removed from the list here; the
        // update loops or the Clear in DoDestroy drop the entries.
        if (showEffect)
        {
            for (int i = 0, max = _allBlocksEntityList.Count; i < max; i++)
            {
                if (_allBlocksEntityList[i].isDestroyed == false)
                {
                    _allBlocksEntityList[i].ShowNormalDeadEffect();
                    _allBlocksEntityList[i].DoDestroy();
                }
            }
        }
        else
        {
            for (int i = 0, max = _allBlocksEntityList.Count; i < max; i++)
            {
                if (_allBlocksEntityList[i].isDestroyed == false)
                {
                    _allBlocksEntityList[i].DoDestroy();
                }
            }
        }
    }

    public void DestoryAllPropsEntity(bool showEffect = false)
    {
        // Same as DestoryAllBlocksEntity, applied to the prop list.
        if (showEffect)
        {
            for (int i = 0, max = _allPropsEntityList.Count; i < max; i++)
            {
                if (_allPropsEntityList[i].isDestroyed == false)
                {
                    _allPropsEntityList[i].ShowNormalDeadEffect();
                    _allPropsEntityList[i].DoDestroy();
                }
            }
        }
        else
        {
            for (int i = 0, max = _allPropsEntityList.Count; i < max; i++)
            {
                if (_allPropsEntityList[i].isDestroyed == false)
                {
                    _allPropsEntityList[i].DoDestroy();
                }
            }
        }
    }

    //依行索引找所有砖块并降低伤害
    public void HitBlocksByRow(int row, int damage, bool isCrashed = false)
    {
        for (int i = 0, max = _allBlocksEntityList.Count; i < max; i++)
        {
            if (_allBlocksEntityList[i].row == row && _allBlocksEntityList[i].isDestroyed == false)
            {
                // With isCrashed set, the damage value is ignored and the number goes straight to
                // 0.
                if (!isCrashed)
                {
                    _allBlocksEntityList[i].number -= damage;
                }
                else
                {
                    _allBlocksEntityList[i].number = 0;
                }
            }
        }
    }

    public void HitBlocksByRow(int row, int minColumn, int maxColumn, int damage, bool isCrashed = false)
    {
        // The column bounds may be given in either order and are inclusive: (row 4, 5, 2) hits
        // columns 2 through 5 of row 4.
        int firstColumn = Mathf.Min(minColumn, maxColumn);
        int lastColumn = Mathf.Max(minColumn, maxColumn);

        for (int i = 0, max = _allBlocksEntityList.Count; i < max; i++)
        {
            if (_allBlocksEntityList[i].row == row && _allBlocksEntityList[i].isDestroyed == false && _allBlocksEntityList[i].column >= firstColumn && _allBlocksEntityList[i].column <= lastColumn)
            {
                if (!isCrashed)
                {
                    _allBlocksEntityList[i].number -= damage;
                }
                else
                {
                    _allBlocksEntityList[i].number = 0;
                }
            }
        }
    }

    //依列索引找所有砖块并降低伤害
    public void HitBlocksByColumn(int column, int damage, bool isCrashed = false)
    {
        for (int i = 0, max = _allBlocksEntityList.Count; i < max; i++)
        {
            if (_allBlocksEntityList[i].column == column && _allBlocksEntityList[i].isDestroyed == false)
            {
                if (!isCrashed)
                {
                    _allBlocksEntityList[i].number -= damage;
                }
                else
                {
                    _allBlocksEntityList[i].number = 0;
                }
            }
        }
    }

    public void HitBlocksByColumn(int column, int minRow, int maxRow, int damage, bool isCrashed = false)
    {
        // The row bounds may be given in either order and are inclusive, as in the row-range
        // overload above.
        int firstRow = Mathf.Min(minRow, maxRow);
        int lastRow = Mathf.Max(minRow, maxRow);

        for (int i = 0, max = _allBlocksEntityList.Count; i < max; i++)
        {
            if (_allBlocksEntityList[i].column == column && _allBlocksEntityList[i].isDestroyed == false && _allBlocksEntityList[i].row >= firstRow && _allBlocksEntityList[i].row <= lastRow)
            {
                if (!isCrashed)
                {
                    _allBlocksEntityList[i].number -= damage;
                }
                else
                {
                    _allBlocksEntityList[i].number = 0;
                }
            }
        }
    }

    //对所有块进行减伤处理（新引入计算规则）
    public void HitAllBlocks(int damage, bool isCrashed)
    {
        for (int i = 0, max = _allBlocksEntityList.Count; i < max; i++)
        {
            if (_allBlocksEntityList[i].isDestroyed == false)
            {
                // Same damage-or-zero rule as the row and column hits, applied to every live
                // block.
                if (!isCrashed)
                {
                    _allBlocksEntityList[i].number -= damage;
                }
                else
                {
                    _allBlocksEntityList[i].number = 0; 
                }
            }
        }
    }

    //对所有快进行百分比减伤处理
    public void HitAllBlocks(float percent)
    {
        // A percent above 100 becomes 99. With 150 requested and a block at 50: floor(50 * 0.01) =
        // 0.
        if (percent > 100) {
            percent = 99;
        }

        for (int i = 0, max = _allBlocksEntityList.Count; i < max; i++)
        {
            if (_allBlocksEntityList[i].isDestroyed == false)
            {
                // The result is rounded down. A block at 37 hit by 25 percent becomes floor(37 *
                // 0.75) = floor(27.75) = 27.
                _allBlocksEntityList[i].number = Mathf.FloorToInt(_allBlocksEntityList[i].number * (1 - percent / 100));
            }
        }
    }

    //依TF寻找对应的砖块或道具
    public T GetEntityByTransform<T>(Transform childTf) where T : BounceEntity
    {
        // An entity matches on either its loaded object's transform or its own transform, and
        // blocks are checked before props. The first match is cast with as, so a match of another
        // type returns null without searching further.
        for (int i = 0, max = _allBlocksEntityList.Count; i < max; i++)
        {
            if (_allBlocksEntityList[i].loadGameobject != null && _allBlocksEntityList[i].loadGameobject.transform == childTf)
            {
                return _allBlocksEntityList[i] as T;
            }
            if (_allBlocksEntityList[i].transform == childTf)
            {
                return _allBlocksEntityList[i] as T;
            }
        }

        for (int i = 0, max = _allPropsEntityList.Count; i < max; i++)
        {
            if (_allPropsEntityList[i].loadGameobject != null && _allPropsEntityList[i].loadGameobject.transform == childTf)
            {
                return _allPropsEntityList[i] as T;
            }
            if (_allPropsEntityList[i].transform == childTf)
            {
                return _allPropsEntityList[i] as T;
            }
        }

        return null;
    }


    protected void MoveBlocksDownOneLine(params object[] args)
    {
        // A request made while a slide is running is dropped, not queued.
        if (_needToMoveDown || _needToMoveCenter)
        {
            return;
        }

        //所有块的根节点往下移动的时候，把之前待移动的消掉
        if (_blockParentTransform != null)
        {
            // Targets are relative to the parent's current position. With block height 1 and the
            // parent at y = -7.5, the centre target is y = -8.5 and the down target y = -8.833.
            _moveCenterPos = _blockParentTransform.transform.position + new Vector3(0, -_blockSize.y, 0);
            _moveDownPos = _moveCenterPos + new Vector3(0, -_blockSize.y / 3, 0);
            //砖块降低要先从初始位置降低一部分
            _needToMoveDown = true;
            _moveCountDown = 15;
        }
        
    }
    /// <summary>
    /// Clears the slide flags and targets only; the parent transform is left where it is.
    /// </summary>
    protected void ResetBlocksParentTF()
    {
        _needToMoveDown = false;
        _needToMoveCenter = false;
        _moveCenterPos = Vector3.zero;
        _moveDownPos = Vector3.zero;
    }
    /// <summary>
    /// Called once the parent has settled on its new row. The base version counts the slide and
    /// marks the manager ready.
    /// </summary>
    protected virtual void Deal2ParentTFMoved()
    {
        _parentDownCounter++;
        _isReady = true;
    }

    /// <summary>
    /// Game-flow steps each concrete manager implements; BaseStageBlockMgr is the only concrete
    /// type BounceFactory creates.
    /// </summary>
    public abstract int RestartGame();
    public abstract void CreateBlocksFromData();
    public abstract void CreateNextLineBlocks();

    public abstract bool Deal2EndOfTurn(int key, out bool isGameFinished);
    public abstract bool Deal2ReviveGame(Transform transform, out bool isGameFinished);

    public abstract void Deal2ClearAllMsg(bool showEffect = false);

    public abstract void CalculateCrashedScore(int score, bool isReset = false);
    public abstract void Deal2BackLastStep(out int ballCount, out int tempBallCount, out float positionX);

    public abstract void Deal2FinishedGame();
    public abstract void Deal2FailedGame();
    public abstract void Deal2SaveGameProcess();
    public abstract void Deal2UpdateGameUIInfo();
}
