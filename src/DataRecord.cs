/*
 * Keeps the game's saved progress in Unity PlayerPrefs: the coin balance, ad and rating flags,
 * icon counters, unlocked ball ids, a ranked score table per game mode, score and star records per
 * stage, and a snapshot of a paused stage. Each member reads or writes PlayerPrefs on every call
 * and keeps no cached copy. Array values go through PlayerPrefsX, which stores them as one
 * pipe-joined string per key. A paused stage is written with SaveStageBlocksMessage and
 * SaveStageBallsMessage, read back by the matching Get methods into arrays the caller sizes, and
 * reset by ClearStageMessage.
 */
using UnityEngine;
using System;

public static class DataRecord
{
    /// <summary>
    /// Length of each per-mode score table: GetBestScoreArray seeds a missing table with this many
    /// zeros, and AddNewScore always rebuilds a table of this size.
    /// </summary>
    public const int SCORE_RECORD_COUNT = 20;
    public const int WATCH_AD_COIN = 45;
    public const int THREE_START_DIAMOND = 5;
    public const int ADDBALL_DIAMOND = 30;
    public const int HITBLOCK_DIAMOND = 30;
    public const int BACKSTEP_DIAMOND = 30;

    #region 游戏记录（你的游戏币 订阅时间 游戏类型选择）
    //现在游戏内游戏币数量
    public static int Coins
    {
        // Reads 0 when no balance has been stored yet, because GetInt falls back to 0.
        get { return PlayerPrefs.GetInt(PlayerPrefsKey.CoinsNumber.ToString()); }
        set { PlayerPrefs.SetInt(PlayerPrefsKey.CoinsNumber.ToString(), value); }
    }

    /// <summary>
    /// 广告订阅时间
    /// </summary>
    public static DateTime WatchADTimeUTC
    {
        get
        {
            // With nothing stored, the getter returns the current UTC time instead of parsing.
            if (PlayerPrefs.GetString(PlayerPrefsKey.WatchADTimeUTC.ToString(), string.Empty) == string.Empty)
            {
                return DateTime.UtcNow;
            }
            else
            {
                // A stored value comes back 20 minutes later than it was set, so a stored 10:00
                // reads as 10:20. The setter saves DateTime.ToString() text, which DateTime.Parse
                // reads back, so sub-second precision is lost.
                return DateTime.Parse(PlayerPrefs.GetString(PlayerPrefsKey.WatchADTimeUTC.ToString())).AddMinutes(20);
            }
        }
        set { PlayerPrefs.SetString(PlayerPrefsKey.WatchADTimeUTC.ToString(), value.ToString()); }
    }

    /// <summary>
    /// 常规游戏类型历史游戏次数
    /// </summary>
    public static int PlayCommonTrack
    {
        get { return PlayerPrefs.GetInt(PlayerPrefsKey.PlayCommonTrack.ToString(), 0); }
        set { PlayerPrefs.SetInt(PlayerPrefsKey.PlayCommonTrack.ToString(), value); }
    }

    /// <summary>
    /// 是否评价过
    /// </summary>
    public static bool IsRate
    {
        // Stored as the text of bool.ToString ("True" or "False"), which Convert.ToBoolean parses
        // ignoring case. The default "false" gives false before any value is saved.
        get { return Convert.ToBoolean(PlayerPrefs.GetString(PlayerPrefsKey.IsRateFinish.ToString(), "false")); }
        set { PlayerPrefs.SetString(PlayerPrefsKey.IsRateFinish.ToString(), value.ToString()); }
    }

    public static int IsShowRateBoard
    {
        get { return PlayerPrefs.GetInt(PlayerPrefsKey.IsShowRateBoard.ToString(), 0); }
        set { PlayerPrefs.SetInt(PlayerPrefsKey.IsShowRateBoard.ToString(), value); }
    }

    public static int ClickIconTrack
    {
        get { return PlayerPrefs.GetInt(PlayerPrefsKey.ClickIconTrack.ToString(), 0); }
        set { PlayerPrefs.SetInt(PlayerPrefsKey.ClickIconTrack.ToString(), value); }
    }

    public static int ShowIconTrack
    {
        get { return PlayerPrefs.GetInt(PlayerPrefsKey.ShowIconTrack.ToString(), 0); }
        set { PlayerPrefs.SetInt(PlayerPrefsKey.ShowIconTrack.ToString(), value); }
    }

    public static string ClickIconVerson
    {
        get
        {
            // Empty until set. DataSingleton compares it to the online icon version to decide when
            // to reset the click and show counters.
            return PlayerPrefs.GetString(PlayerPrefsKey.ClickIconVerson.ToString(), string.Empty);
        }
        set
        {
            PlayerPrefs.SetString(PlayerPrefsKey.ClickIconVerson.ToString(), value);
        }
    }

    public static bool IsClickFacebook
    {
        get { return Convert.ToBoolean(PlayerPrefs.GetString(PlayerPrefsKey.IsClickFacebook.ToString(), "false")); }
        set { PlayerPrefs.SetString(PlayerPrefsKey.IsClickFacebook.ToString(), value.ToString()); }
    }
    #endregion

    #region 巨多资源解锁
    //巨多资源球解锁情况  Key值是商店Item项排在icon里面的序号
    public static int[] UnLockedBalls
    {
        // When the key is missing, this returns a one-element array holding 10001, so that id
        // counts as unlocked before anything is saved. Once a list is saved, it is returned as
        // written.
        get { return PlayerPrefsX.GetIntArray(PlayerPrefsKey.UnLockedBallsList.ToString(), 10001, 1); }
    }

    /// <summary>
    /// Appends key to the stored unlocked list and returns true, or returns false without writing
    /// when key is already there, so the list holds no duplicates. For example, with nothing saved,
    /// UnLockedBall(5) stores [10001, 5] because the default list is copied first.
    /// </summary>
    public static bool UnLockedBall(int key)
    {
        var unlockedKeys = UnLockedBalls;
        for (int i = 0; i < unlockedKeys.Length; i++)
        {
            if (key == unlockedKeys[i])
            {
                return false;
            }
        }
        int[] newArray = new int[unlockedKeys.Length + 1];
        Array.Copy(unlockedKeys, newArray, unlockedKeys.Length);
        newArray[newArray.Length - 1] = key;
        PlayerPrefsX.SetIntArray(PlayerPrefsKey.UnLockedBallsList.ToString(), newArray);
        return true;
    }

    /// <summary>
    /// Linear search of the stored list. Id 10001 is reported unlocked even before anything is
    /// saved, through the default of UnLockedBalls.
    /// </summary>
    public static bool IsUnLockBall(int key)
    {
        var unlockedKeys = UnLockedBalls;
        for (int i = 0; i < unlockedKeys.Length; i++)
        {
            if (key == unlockedKeys[i])
            {
                return true;
            }
        }
        return false;
    }
    #endregion

    #region 常规玩法中 记录的排行表
    //常规游戏每种类型只有一个记录
    public static int[] GetBestScoreArray(int gameModel)
    {
        // The key is the ScoreRecord key name with the mode number appended, so each mode keeps
        // its own table.
        if (PlayerPrefs.HasKey(PlayerPrefsKey.ScoreRecord.ToString() + gameModel))
        {
            return PlayerPrefsX.GetIntArray(PlayerPrefsKey.ScoreRecord.ToString() + gameModel);
        }
        else
        {
            // A missing table is saved as SCORE_RECORD_COUNT zeros and then read back, so the
            // first call for a mode yields a table of that length.
            PlayerPrefsX.SetIntArray(PlayerPrefsKey.ScoreRecord.ToString() + gameModel, new int[DataRecord.SCORE_RECORD_COUNT]);
            return PlayerPrefsX.GetIntArray(PlayerPrefsKey.ScoreRecord.ToString() + gameModel);
        }
    }

    /// <summary>
    /// Inserts score into the mode's table, which is kept in descending order, and returns true
    /// when the score ranks. Entries before the first smaller value are copied, the new score takes
    /// that slot, and the rest shift down one place, dropping the last. For example, [50, 30, 10,
    /// 0, ...] with 40 becomes [50, 40, 30, 10, ...]. A score not strictly greater than any entry,
    /// such as one tying the lowest, leaves the table unwritten and returns false.
    /// </summary>
    public static bool AddNewScore(int gameModel, int score)
    {
        int thisScore = score;
        int[] temporaryArray = new int[DataRecord.SCORE_RECORD_COUNT];
        int[] bestScore = GetBestScoreArray(gameModel);
        for (int i = 0; i < bestScore.Length; i++)
        {
            if (thisScore > bestScore[i])
            {
                temporaryArray[i] = thisScore;
                // Shifts the remaining old entries one slot down; the old last entry falls off the
                // end.
                for (int m = i + 1; m < temporaryArray.Length; m++)
                {
                    temporaryArray[m] = bestScore[m - 1];
                }
                PlayerPrefsX.SetIntArray(PlayerPrefsKey.ScoreRecord.ToString() + gameModel, temporaryArray);
                return true;
            }
            else
            {
                temporaryArray[i] = bestScore[i];
            }
        }
        return false;
    }
    #endregion

    #region 游戏玩法中历史游戏记录（只需要一个关卡数）
    public static int PlayStageTrack
    {
        // Stored under the PlayChallengeTrack key and defaults to 0.
        get { return PlayerPrefs.GetInt(PlayerPrefsKey.PlayChallengeTrack.ToString(), 0); }
        set { PlayerPrefs.SetInt(PlayerPrefsKey.PlayChallengeTrack.ToString(), value); }
    }
    #endregion

    #region 末期解锁、星星评价关卡实现逻辑
    /// <summary>
    /// 是否已经解锁
    /// </summary>
    public static int IsUnlockStage
    {
        get { return PlayerPrefs.GetInt(PlayerPrefsKey.IsUnlockStage.ToString(), 0); }
        set { PlayerPrefs.SetInt(PlayerPrefsKey.IsUnlockStage.ToString(), 1); }
    }

    //stageKey值为t_LevelInfo 表里的Id值 1-100
    public static int GetStageScore(int stageSortIndex)
    {
        // Reads the old key scheme: the StageScore key name followed by the number.
        // Check2DealVerson passes ids from 10001 upward here.
        return PlayerPrefs.GetInt(PlayerPrefsKey.StageScore.ToString() + stageSortIndex.ToString(), 0);
    }

    /// <summary>
    /// kstarsKey值为t_LevelInfo 表里的Id值 1-1000（从1开始）
    /// </summary>
    /// <param name="stageSortIndex"></param>
    /// <returns></returns>
    public static int GetStageStars(int stageSortIndex)
    {
        return PlayerPrefs.GetInt(PlayerPrefsKey.StageStars.ToString() + stageSortIndex.ToString(), 0);
    }


    /// <summary>
    /// stagekey值为t_LevelInfo 表里的Id值 10001开头
    /// </summary>
    /// <param name="stageKey"></param>
    /// <param name="score"></param>
    public static void SetStageScore(int stageKey, int score)
    {
        // Overwrites unconditionally, unlike SetStageStars, which only raises the stored value.
        PlayerPrefs.SetInt(PlayerPrefsKey.StageScore.ToString() + stageKey.ToString(), score);
    }
    /// <summary>
    /// kstarsKey值为t_LevelInfo 表里的Id值 1-1000（从1开始）
    /// </summary>
    /// <param name="stageKey"></param>
    /// <param name="stars"></param>
    public static void SetStageStars(int stageKey, int stars)
    {
        // Only a higher star count is written, so replaying a stage with fewer stars keeps the
        // best result.
        if (stars > PlayerPrefs.GetInt(PlayerPrefsKey.StageStars.ToString() + stageKey.ToString(), 0))
        {
            PlayerPrefs.SetInt(PlayerPrefsKey.StageStars.ToString() + stageKey.ToString(), stars);
        }
    }

    //新版的存档修改，直接
    public static void SetStageScoreByIndex(int stageSortIndex, int score)
    {
        // The newer key scheme is "StageScoreIndex=" plus the 1-based stage position. Like the
        // stars setter below, it keeps the maximum, so neither migration nor replays lower a
        // stored score.
        if (score > PlayerPrefs.GetInt("StageScoreIndex=" + stageSortIndex, 0))
        {
            PlayerPrefs.SetInt("StageScoreIndex=" + stageSortIndex, score);
        }
        Debug.Log("SetStageScoreByIndex , index = " + stageSortIndex);
    }

    public static void SetStageStarsByIndex(int stageSortIndex, int stars)
    {
        if (stars > PlayerPrefs.GetInt("StageStarsIndex=" + stageSortIndex, 0))
        {
            PlayerPrefs.SetInt("StageStarsIndex=" + stageSortIndex, stars);
        }
        Debug.Log("SetStageStarsByIndex , index = " + stageSortIndex);
    }

    public static int GetStageScoreByIndex(int stageSortIndex, int score)
    {
        // Reads the index-keyed score, or 0 when none has been recorded.
        return PlayerPrefs.GetInt("StageScoreIndex=" + stageSortIndex, 0);
    }

    public static int GetStageStarsByIndex(int stageSortIndex)
    {
        return PlayerPrefs.GetInt("StageStarsIndex=" + stageSortIndex, 0);
    }

    /// <summary>
    /// 目前已经解锁的关卡key
    /// </summary>
    public static int UnlockStageCount
    {
        // Defaults to 1 on a fresh install. Check2DealVerson migrates stages 1 through this count.
        get { return PlayerPrefs.GetInt(PlayerPrefsKey.UnlockStageCount.ToString(), 1); }
        set { PlayerPrefs.SetInt(PlayerPrefsKey.UnlockStageCount.ToString(), value); }
    }
    #endregion

    #region 游戏暂停时保存块位置数据

    /// <summary>
    /// 存档类型和数量
    /// </summary>
    /// <param name="typeArray"></param>
    /// <param name="numArray"></param>
    /// <returns></returns>
    public static bool SaveStageBlocksMessage(int[,] typeArray, int[,] numArray, int parentDownCount, int num2showRow, int score, int int2Revive, int datakey)
    {
        #region 存档type和num
        // Each row of typeArray is saved under "stage_typeArray" plus its row index, as one
        // pipe-joined int list. GetStageBlocksMessage rebuilds rows from the same keys, so it must
        // be given arrays with the same row count.
        for (int i = 0; i < typeArray.GetLength(0); i++)
        {
            int[] tempArray = new int[typeArray.GetLength(1)];
            for (int j = 0; j < typeArray.GetLength(1); j++)
            {
                tempArray[j] = typeArray[i, j];
            }
            PlayerPrefsX.SetIntArray("stage_typeArray" + i, tempArray);
        }

        for (int i = 0; i < numArray.GetLength(0); i++)
        {
            int[] tempArray = new int[typeArray.GetLength(1)];
            for (int j = 0; j < numArray.GetLength(1); j++)
            {
                tempArray[j] = numArray[i, j];
            }
            PlayerPrefsX.SetIntArray("stage_numArray" + i, tempArray);
        }
        // Each scalar in the snapshot has a fixed key and is overwritten on every save.
        PlayerPrefs.SetInt("stage_need2showRow", num2showRow);
        PlayerPrefs.SetInt("stage_parentDownCount", parentDownCount);
        PlayerPrefs.SetInt("stage_score", score);
        PlayerPrefs.SetInt("stage_int2Revive", int2Revive);

        // HasStageMessage returns this value, and ClearStageMessage resets it to 0.
        PlayerPrefs.SetInt("stage_datakey", datakey);

        #endregion
        return true;
    }

    /// <summary>
    /// 存档球数量
    /// </summary>
    /// <returns></returns>
    public static bool SaveStageBallsMessage(int ballCount, int tempballCount, float positionX)
    {
        // Ball state is saved under its own keys, separate from block state, and read back by
        // GetStageBallsMessage.
        PlayerPrefs.SetInt("stage_ballCount", ballCount);
        PlayerPrefs.SetInt("stage_tempBallCount", tempballCount);
        PlayerPrefs.SetFloat("stage_positionX", positionX);
        return true;
    }

    /// <summary>
    /// Fills the caller's arrays in place; their first dimensions decide how many rows are read.
    /// </summary>
    public static void GetStageBlocksMessage(int[,] typeArray, int[,] numArray, out int parentDownCount, out int need2showRow, out int score, out int int2Revive, out int datakey)
    {
        for (int i = 0; i < typeArray.GetLength(0); i++)
        {
            // A row with no saved key comes back as an empty array and leaves that row of
            // typeArray unchanged. The second dimension must be at least the saved row length.
            int[] tempArray = PlayerPrefsX.GetIntArray("stage_typeArray" + i);
            for (int j = 0; j < tempArray.Length; j++)
            {
                typeArray[i, j] = tempArray[j];
            }
        }

        for (int i = 0; i < numArray.GetLength(0); i++)
        {
            int[] tempArray = PlayerPrefsX.GetIntArray("stage_numArray" + i);
            // Here the column count comes from numArray, so every saved row must hold at least
            // that many values or the indexing throws.
            for (int j = 0; j < numArray.GetLength(1); j++)
            {
                numArray[i, j] = tempArray[j];
            }
        }

        // Missing keys read as 0 through GetInt's default.
        need2showRow = PlayerPrefs.GetInt("stage_need2showRow");
        parentDownCount = PlayerPrefs.GetInt("stage_parentDownCount");
        score = PlayerPrefs.GetInt("stage_score");
        int2Revive = PlayerPrefs.GetInt("stage_int2Revive");

        datakey = PlayerPrefs.GetInt("stage_datakey");
    }

    public static void GetStageBallsMessage(out int ballCount, out int tempBallCount, out float positionX)
    {
        ballCount = PlayerPrefs.GetInt("stage_ballCount");
        tempBallCount = PlayerPrefs.GetInt("stage_tempBallCount");
        positionX = PlayerPrefs.GetFloat("stage_positionX");
    }
    /// <summary>
    /// 是否存在历史消息
    /// </summary>
    /// <returns></returns>
    public static int HasStageMessage()
    {
        // Returns the saved data key, which is 0 when nothing was saved or after
        // ClearStageMessage.
        return PlayerPrefs.GetInt("stage_datakey");
    }

    /// <summary>
    /// 清除历史消息
    /// </summary>
    public static void ClearStageMessage()
    {
        int i = 0;
        while (PlayerPrefs.HasKey("stage_typeArray" + i))
        {
            PlayerPrefsX.SetIntArray("stage_typeArray" + i, new int[0]);
            i++;
        }

        i = 0;
        while (PlayerPrefs.HasKey("stage_numArray" + i))
        {
            PlayerPrefsX.SetIntArray("stage_numArray" + i, new int[0]);
            i++;
        }
        PlayerPrefs.SetInt("stage_need2showRow", 0);

        PlayerPrefs.SetInt("stage_datakey", 0);
        PlayerPrefs.SetInt("stage_parentDownCount", 0);
        PlayerPrefs.SetInt("stage_score", 0);
        // The revive value resets to 1, while the other scalars return to 0.
        PlayerPrefs.SetInt("stage_int2Revive", 1);

        PlayerPrefs.SetInt("stage_ballCount", 0);
        PlayerPrefs.SetInt("stage_tempBallCount", 0);
        PlayerPrefs.SetFloat("stage_positionX", 0);
    }
    #endregion
}
