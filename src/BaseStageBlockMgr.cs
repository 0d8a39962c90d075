/*
 * Runs a fixed stage from a level config row. Its type and number grids are parsed lazily and
 * placed from the last config row backwards, and CreateNextLineBlocks adds one more row per turn
 * until _num2WillShowRow falls below zero. Scoring uses a per-turn combo, and the ratio of the
 * score to bestScore, or to blockCount × 11, drives the score bar and the star result. Board,
 * score, revive flag and ball counts are saved through DataRecord as the board moves, and
 * Deal2BackLastStep rebuilds the board from that save. A win or loss queues a result URL that
 * DoUpdate sends with WWW over later frames.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BaseStageBlockMgr : BaseBlockMgr
{
    /// <summary>
    /// Points per block used when the level has no bestScore, so the fallback target is blockCount
    /// × 11; for example, 40 blocks give 440.
    /// </summary>
    private const float SCORE_RATE = 11;
    /// <summary>
    /// Grid of entity type ids sized [maxRows, maxContentColumn]. Config row maxRows - 1 is placed
    /// first and row 0 is placed last.
    /// </summary>
    private int[,] _stageTypeArray;
    /// <summary>
    /// Block numbers that match _stageTypeArray cell for cell.
    /// </summary>
    private int[,] _stageNumArray;
    protected LevelInfoRowData _stageRowdata;
    /// <summary>
    /// Index of the next config row to place. A value of -1 means every row has been placed, which
    /// is one of the two conditions for winning.
    /// </summary>
    private int _num2WillShowRow;
    /// <summary>
    /// Kills so far this turn. Each kill scores its points times this count, and the count resets
    /// when a new line is created or the game restarts.
    /// </summary>
    private int _count2DeadOneTurn;

    /// <summary>
    /// 是否开始向服务器发送数据
    /// </summary>
    private bool isSendHttpMsg;
    /// <summary>
    /// 此时计算的log地址
    /// </summary>
    private string httpUrl = string.Empty;
    /// <summary>
    /// get方法发送数据
    /// </summary>
    private WWW getData;

    /// <summary>
    /// If the key is missing, the constructor only logs a warning. The stageRowdata property
    /// retries the lookup on each later access.
    /// </summary>
    public BaseStageBlockMgr(Transform parent, GamingScene scene, int key)
        : base(parent, scene, BlockMgrType.stageBlockMgr, key)
    {
        LevelInfoSheetData sheet = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<LevelInfoSheetData>();
        if (!sheet.key2RowDataDict.TryGetValue(key, out _stageRowdata))
        {
            Debug.LogWarning("关卡配置的id ： " + key + "  错误！");
        }
    }

    protected int[,] stageTypeArray
    {
        get
        {
            if (_stageTypeArray == null)
            {
                // Parsed on first access, which needs stageRowdata to be non-null.
                _stageTypeArray = ParseString2Array(stageRowdata.typeConfig, stageRowdata.maxRows);
            }
            return _stageTypeArray;
        }
    }

    protected int[,] stageNumArray
    {
        get
        {
            if (_stageNumArray == null)
            {
                _stageNumArray = ParseString2Array(stageRowdata.numberConfig, stageRowdata.maxRows);
            }
            return _stageNumArray;
        }
    }

    protected LevelInfoRowData stageRowdata
    {
        get
        {
            // Repeats the sheet lookup on every access while the row is still null; it returns
            // null if the key never matches.
            if (_stageRowdata == null)
            {
                LevelInfoSheetData sheet = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<LevelInfoSheetData>();
                if (!sheet.key2RowDataDict.TryGetValue(key, out _stageRowdata))
                {
                    Debug.LogWarning("关卡配置的id ： " + key + "  错误！");
                }
            }
            return _stageRowdata;
        }
    }

    /// <summary>
    /// Starts a fresh attempt: clears entities, resets score, combo and revive, lays out the opening
    /// rows and saves that as the undo point.
    /// </summary>
    public override int RestartGame()
    {
        ++DataRecord.PlayStageTrack;
        MagicSDKUtil.MagicOnEvent(MyDefine.Game_start_challenge);
        MagicSDKUtil.MagicStartLevel(MyDefine.UmengStage + stageRowdata.sortIndex);
        DestoryAllBlocksEntity();
        DestoryAllPropsEntity();
        ResetBlocksParentTF();
        // Clears the downward-shift counter and the parent position so that saved rows line up
        // with config rows again.
        _parentDownCounter = 0;
        blocksTf.position = parentDefaultPos;
        _presentScore = 0;
        _count2DeadOneTurn = 0;
        _isCanRevive = 1;

        // The fresh layout is saved at once, so undoing right after a restart restores the opening
        // board. The ball save is then overwritten with the level's full ball count and no
        // temporary balls.
        CreateBlocksFromData();

        SaveBlocksAndBallsMessega();
        DataRecord.SaveStageBallsMessage(stageRowdata.ballCount, 0, 0);
        // Uses the same percent rule as GetScorePercent.
        float scorePercent = 0;
        if (stageRowdata.bestScore > 0)
        {
            scorePercent = (float)presentScore / (float)stageRowdata.bestScore;
        }
        else
        {
            scorePercent = presentScore / (stageRowdata.blockCount * SCORE_RATE);
        }
        OnChangeScore(_presentScore, scorePercent);

        _isReady = true;
        // Returns the level's starting ball count to the caller.
        return stageRowdata.ballCount;
    }

    public override void CreateBlocksFromData()
    {
        if (stageRowdata != null)
        {
            // Creates at most maxContentRow - 2 rows up front. For example, with maxRows 10 and
            // maxContentRow 9, config rows 9 down to 3 land at rows 1 to 7, and _num2WillShowRow
            // ends at 2.
            _num2WillShowRow = stageRowdata.maxRows - 1;

            int createRow = Mathf.Min(stageRowdata.maxRows, maxContentRow - 2);

            for (int i = 1; i <= createRow; ++i)
            {
                _num2WillShowRow --;
                for (int k = 0, count = stageTypeArray.GetLength(1); k < count; ++k)
                {
                    CreateEntityByInfo(stageTypeArray[stageRowdata.maxRows - i, k], stageNumArray[stageRowdata.maxRows - i, k], i, k, gamingScene);
                }
            }
            UpdateBlocksColor();
        }
        Debug.Log("num2ShowedRow = " + _num2WillShowRow);
        // Runs even when the level row is missing, passing the next row index to OnChangeConfig.
        OnChangeConfig(_num2WillShowRow);
    }

    public override void CreateNextLineBlocks()
    {
        _isReady = false;
        if (_num2WillShowRow >= 0)
        {
            for (int k = 0, count = stageTypeArray.GetLength(1); k < count; ++k)
            {
                // The target row is maxRows minus the index. In a 10-row level, config row 2 goes
                // to row 8, one past row 7 where config row 3 was placed.
                CreateEntityByInfo(stageTypeArray[_num2WillShowRow, k], stageNumArray[_num2WillShowRow, k], stageRowdata.maxRows - _num2WillShowRow, k, gamingScene);
            }
            _num2WillShowRow--;
        }

        WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.DELINE_AUDIO);

        // This reset call clears the per-turn kill count, so the next turn's combo starts again at
        // one.
        CalculateCrashedScore(0, true);
        UpdateBlocksColor();
        OnChangeConfig(_num2WillShowRow);
        // Every live prop gets a row update. Several prop types lower their _propExist there
        // before calling the base update.
        for (int i = 0, count = _allPropsEntityList.Count; i < count; ++i)
        {
            if (_allPropsEntityList[i] != null && !_allPropsEntityList[i].isDestroyed)
            {
                _allPropsEntityList[i].UpdateRowState();
            }
        }
        MoveBlocksDownOneLine();
    }

    /// <summary>
    /// Saving here records the board each time the parent transform's move is handled.
    /// </summary>
    protected override void Deal2ParentTFMoved()
    {
        base.Deal2ParentTFMoved();
        SaveBlocksAndBallsMessega();
    }

    /// <summary>
    /// The game is won only when no config rows remain and IsAllBlockCrashed holds. The key
    /// argument is ignored, and the method returns true either way.
    /// </summary>
    public override bool Deal2EndOfTurn(int key, out bool isGameFinished)
    {
        isGameFinished = false;
        if (_num2WillShowRow < 0 && IsAllBlockCrashed())
        {
            isGameFinished = true;
        }
        return true;

    }

    /// <summary>
    /// Finds the block for the given transform and calls HitBlocksByRow on its row and the next two
    /// row numbers. It then checks the same win condition as the end of a turn.
    /// </summary>
    public override bool Deal2ReviveGame(Transform transform, out bool isGameFinished)
    {
        isGameFinished = false;
        int dieRow = GetEntityByTransform<BaseBlock>(transform).row;
        Debug.Log("<color=green>downRow = " + dieRow + "</color>");
        HitBlocksByRow(dieRow, 0, true);
        HitBlocksByRow(1 + dieRow, 0, true);
        HitBlocksByRow(2 + dieRow, 0, true);
        
        if (_num2WillShowRow < 0 && IsAllBlockCrashed())
        {
            isGameFinished = true;
        }
        else
        {
            isGameFinished = false;
        }

        // Clearing the flag means that later saves record the revive as used.
        _isCanRevive = 0;
        return true;
    }

    /// <summary>
    /// Destroys all entities, wipes the saved stage data and resets the parent, so no undo point
    /// remains afterwards.
    /// </summary>
    public override void Deal2ClearAllMsg(bool showEffect = false)
    {
        DestoryAllBlocksEntity(showEffect);
        DestoryAllPropsEntity(showEffect);
        ClearDataOfBlocksAndBalls();
        ResetBlocksParentTF();
    }

    public override void DoUpdate()
    {
        base.DoUpdate();
        // Drives any queued result request once per frame.
        SendHTTPMessageByUpdate();
    }

    public override void Deal2FinishedGame()
    {
        // Unlocks another stage only when the stage just finished is the newest unlocked one;
        // replaying an older stage leaves the count unchanged.
        if (stageRowdata.sortIndex == DataRecord.UnlockStageCount)
        {
            DataRecord.UnlockStageCount++;
        }

        DataRecord.SetStageScoreByIndex(stageRowdata.sortIndex, presentScore);

        int currentStarCount = 0;
        int need2ShowReward = 0;
        float scorePercent = 0;

        if (stageRowdata.bestScore > 0)
        {
            scorePercent = (float)presentScore / (float)stageRowdata.bestScore;
        }
        else
        {
            scorePercent = presentScore / (stageRowdata.blockCount * SCORE_RATE);
        }
        // Stars are 3 for a ratio of 1 or more, 2 for 0.7 or more, and 1 otherwise. For example,
        // 380 against a bestScore of 500 is 0.76, which gives two stars.
        if (scorePercent >= 1)
        {
            currentStarCount = 3;
        }
        else if (scorePercent >= 0.7f)
        {
            currentStarCount = 2;
        }
        else
        {
            currentStarCount = 1;
        }

        int oldStarCount = DataRecord.GetStageStarsByIndex(stageRowdata.sortIndex);
        // Stored stars only ever rise. Reaching three stars for the first time also sets the
        // reward flag passed to the pass panel.
        if (currentStarCount == 3 && oldStarCount < 3)
        {
            need2ShowReward = 1;
            DataRecord.SetStageStarsByIndex(stageRowdata.sortIndex, currentStarCount);
        }
        else if (currentStarCount > oldStarCount)
        {
            DataRecord.SetStageStarsByIndex(stageRowdata.sortIndex, currentStarCount);
        }
        
        int scoreSection = 0;
        if (_presentScore > 0)
        {
            // Score band in steps of 50; for example, a score of 249 gives band 4. The result code
            // is 1 for a win here and 2 for a loss.
            scoreSection = Mathf.FloorToInt(_presentScore / 50f);
        }
        Begin2SendHTTPMessage(stageRowdata.sortIndex, scoreSection, _presentScore, 1, stageRowdata.key);

        MagicSDKUtil.MagicFinishLevel(MyDefine.UmengStage + stageRowdata.sortIndex);

        // The pass panel opens in the callback for closing the game panel and receives the score,
        // the stars and the reward flag.
        WEntry.instance.GetManager<GameUIManager>().ClosePanel<GamePanel>(false, delegate(WPanel panel)
        {
            WEntry.instance.GetManager<GameUIManager>().OpenPanel<StapassPanel>(false, null, new int[] { _presentScore, currentStarCount, need2ShowReward });
        });
        
    }

    public override void Deal2FailedGame()
    {
        MagicSDKUtil.MagicFailLevel(MyDefine.UmengStage + stageRowdata.sortIndex);

        // Uses the same band rule as a win, computed without the zero check; a score of 0 still
        // gives band 0.
        int scoreSection = Mathf.FloorToInt(_presentScore / 50f);
        Begin2SendHTTPMessage(stageRowdata.sortIndex, scoreSection, _presentScore, 2, stageRowdata.key);

        WEntry.instance.GetManager<GameUIManager>().ClosePanel<GamePanel>(false, delegate(WPanel panel)
        {
            WEntry.instance.GetManager<GameUIManager>().OpenPanel<StafailPanel>();
        });
        
    }

    public override void Deal2BackLastStep(out int ballCount, out int tempBallCount, out float positionX)
    {
        // Ball counts and the counter position come from the ball save, and the entities are
        // rebuilt from the block save.
        DataRecord.GetStageBallsMessage(out ballCount, out tempBallCount, out positionX);
        
        DestoryAllBlocksEntity();
        DestoryAllPropsEntity();

        // Buffers are sized to the full content grid, as in SaveBlocksAndBallsMessega. Cells with
        // no saved entity stay 0 and are passed to CreateEntityByInfo as 0.
        int[,] typeArray = new int[maxContentRow, maxContentColumn];
        int[,] numArray = new int[maxContentRow, maxContentColumn];
        int num2WillShowRow = 0;
        int downOneLineCount = 0;
        int presentScore = 0;
        int isCanRevive = 0;
        int desKey = 0;
        DataRecord.GetStageBlocksMessage(typeArray, numArray, out downOneLineCount, out num2WillShowRow, out presentScore, out isCanRevive, out desKey);

        _num2WillShowRow = num2WillShowRow;
        _parentDownCounter = downOneLineCount;
        _presentScore = presentScore;
        _isCanRevive = isCanRevive;

        for (int i = 0; i < typeArray.GetLength(0); ++i)
        {
            for (int k = 0, cou = typeArray.GetLength(1); k < cou; ++k)
            {
                // Saved rows are relative to the shifted parent, so the saved shift is added back.
                // A cell saved at row 2 with a shift of 3 returns to row 5.
                CreateEntityByInfo(typeArray[i, k], numArray[i, k], i + downOneLineCount, k, gamingScene);
            }
        }

        CalculateCrashedScore(0, true);
        UpdateBlocksColor();

        // The parent drops one block height per saved shift; for example, a shift of 3 moves it
        // down by 3 × blockSize.y.
        blocksTf.position = parentDefaultPos + new Vector3(0, -downOneLineCount * blockSize.y, 0);
        _isReady = true;
    }


    /// <summary>
    /// Each kill in a turn is worth more than the last. With a score of 10, the first three kills
    /// add 10, 20 and 30, for 60 in total. A reset call only clears the counter and ignores the
    /// score.
    /// </summary>
    public override void CalculateCrashedScore(int score, bool isReset = false)
    {
        if (!isReset)
        {
            _count2DeadOneTurn++;
            _presentScore += _count2DeadOneTurn * score;
            OnChangeScore(_presentScore, GetScorePercent());
        }
        else
        {
            _count2DeadOneTurn = 0;
        }
    }

    public override void Deal2SaveGameProcess()
    {
        SaveBlocksAndBallsMessega();
    }

    /// <summary>
    /// Re-sends the current score, percent and next row index to the UI handlers without changing
    /// any state.
    /// </summary>
    public override void Deal2UpdateGameUIInfo()
    {
        OnChangeScore(_presentScore, GetScorePercent());
        OnChangeConfig(_num2WillShowRow);
    }

    protected float GetScorePercent()
    {
        // The result is not clamped and can go above 1. For example, 330 points with 30 blocks and
        // no bestScore gives 330 / 330 = 1.0.
        float scorePercent = 0;
        if (stageRowdata.bestScore > 0)
        {
            scorePercent = (float)presentScore / (float)stageRowdata.bestScore;
        }
        else
        {
            scorePercent = presentScore / (stageRowdata.blockCount * SCORE_RATE);
        }
        return scorePercent;
    }


    /// <summary>
    /// 解析关卡配置数据
    /// </summary>
    protected int[,] ParseString2Array(string config, int maxRow)
    {
        // The config holds one line per row, split on newline, with comma-separated values. Line i
        // fills array row i from its first maxContentColumn values, and extra values on a line are
        // ignored. A non-numeric value makes int.Parse throw.
        int[,] ret = new int[maxRow, maxContentColumn];
        string[] rowsString = config.Split('\n');
        for (int i = 0; i < rowsString.Length; ++i)
        {
            string[] elements = rowsString[i].Split(',');
            for (int k = 0; k < maxContentColumn; ++k)
            {
                ret[i, k] = int.Parse(elements[k]);
            }
        }
        return ret;
    }

    protected bool SaveBlocksAndBallsMessega()
    {
        // Stores each live block and prop at its row minus _parentDownCounter, so rows are kept as
        // if the board had not moved down.
        int[,] typeArray = new int[maxContentRow, maxContentColumn];
        int[,] numArray = new int[maxContentRow, maxContentColumn];
        //保存方块数据
        for (int i = 0, count = _allBlocksEntityList.Count; i < count; ++i)
        {
            BaseBlock block = _allBlocksEntityList[i];
            if (block != null && !block.isDestroyed)
            {
                typeArray[block.row - _parentDownCounter, block.column] = block.entityType;
                numArray[block.row - _parentDownCounter, block.column] = block.number;
            }
        }
        //保存道具数据
        for (int i = 0, count = _allPropsEntityList.Count; i < count; ++i)
        {
            BaseProp prop = _allPropsEntityList[i];
            if (prop != null && !prop.isDestroyed)
            {
                typeArray[prop.row - _parentDownCounter, prop.column] = prop.entityType;
                // Props keep only their type; their number is saved as 0.
                numArray[prop.row - _parentDownCounter, prop.column] = 0;
            }
        }
        //未使用的球的数量
        int canUseCount = gamingScene.ballMgr.ballsCount - gamingScene.ballMgr.tempAddBallCount;
        if (canUseCount > 0)
        {
            Debug.Log("合理");
            DataRecord.SaveStageBallsMessage(canUseCount, gamingScene.ballMgr.tempAddBallCount, gamingScene.ballMgr.ballCountUIPosition.x);
        }
        else
        {
            Debug.Log("不合理");
        }
        // Returns DataRecord's result for the block save, which also carries the shift, next row
        // index, score, revive flag and level key.
        return DataRecord.SaveStageBlocksMessage(typeArray, numArray, _parentDownCounter, _num2WillShowRow, _presentScore, _isCanRevive, key);
    }

    protected bool ClearDataOfBlocksAndBalls()
    {
        DataRecord.ClearStageMessage();
        return true;
    }

    protected void UpdateBlocksColor()
    {
        // The highest number among live blocks is stored in _presentHighestNum before the recolor
        // pass starts.
        int maxNumber = 0;
        for (int i = 0, count = _allBlocksEntityList.Count; i < count; ++i)
        {
            if (!_allBlocksEntityList[i].isDestroyed)
            {
                maxNumber = _allBlocksEntityList[i].number > maxNumber ? _allBlocksEntityList[i].number : maxNumber;
            }
        }

        _presentHighestNum = maxNumber;
        
        for (int i = 0, count = _allBlocksEntityList.Count; i < count; ++i)
        {
            if (_allBlocksEntityList[i] != null && !_allBlocksEntityList[i].isDestroyed)
            {
                _allBlocksEntityList[i].UpdateBlockColor();
            }
        }
    }
    /// <summary>
    /// 发送打成绩的接口
    /// </summary>
    private string URL2SendHTTP(int sortIndex, int section, int score, int winOrfail, int key)
    {
        // Joins the base address, product name and query parameters for stage index, score band,
        // score, result code, level key and app version into one GET URL.
        return MyDefine.SendHTTPMsg + MyDefine.Game_name + Application.productName + "&" + MyDefine.Stcs_type + "2&" + MyDefine.Param1 + sortIndex + "&" + MyDefine.Param2 + section + "&" + MyDefine.Param3 + score + "&" + MyDefine.Param4 + winOrfail + "&" + MyDefine.Param9 + key + "&" + MyDefine.ParamVerson + Application.version;
    }
    private void Begin2SendHTTPMessage(int sortIndex, int section, int score, int winOrfail, int key)
    {
        // Only stores the URL and raises the flag; the request starts on the next DoUpdate.
        httpUrl = URL2SendHTTP(sortIndex, section, score, winOrfail, key);
        isSendHttpMsg = true;
    }
    private void SendHTTPMessageByUpdate()
    {
        // The first call creates the WWW request and clears httpUrl so it is not sent again. Later
        // frames poll isDone, log the outcome, dispose the request and lower the flag.
        if (isSendHttpMsg)
        {
            if (!string.IsNullOrEmpty(httpUrl)) {
                getData = new WWW(httpUrl);
                httpUrl = null;
            }

            if (getData != null && getData.isDone)
            {
                Debug.Log(getData.url);
                if (getData.error != null)
                {
                    Debug.Log(getData.error);
                    Debug.LogError("发送失败！");
                }
                else
                {
                    Debug.Log(getData.text);
                    Debug.Log("<color=green>发送成功！</color>");
                }
                getData.Dispose();
                getData = null;
                httpUrl = null;
                isSendHttpMsg = false;
            }
        }
    }
}
