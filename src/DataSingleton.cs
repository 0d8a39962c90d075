/*
 * Game-wide singleton that adds behavior on top of DataRecord: a daily login check with a
 * seven-day cycle, a coin balance that notifies listeners when it changes, a lazily built and
 * sorted list of level rows, a one-time migration of old stage records, and online switches for an
 * event icon. Coin spending goes through CostCoins, which either deducts through GameCoin, raising
 * onUpdateCoinText, or opens the ADTipsPanel. Online options are fetched through MagicSDKUtil on
 * first use and cached in fields, where -1 or an empty string means not fetched yet.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using XFramework;

public class DataSingleton : XFramework.XSingleton<DataSingleton>
{
	/// <summary>
	/// The protected constructor stops outside code from creating instances with new.
	/// </summary>
	protected DataSingleton(){}

    public const int DAILY_LOGIN_MAX_DAY = 7;

    /// <summary>
    /// Invoked with the new balance each time GameCoin is assigned; skipped when no handler is
    /// attached.
    /// </summary>
    public Action<int> onUpdateCoinText;

    #region 账号系统
    //记录最后一次领取奖励时间
    public DateTime DailyLoginDate
    {
        get
        {
            if (PlayerPrefs.HasKey(PlayerPrefsKey.DailyLoginDate.ToString()))
            {
                return DateTime.Parse(PlayerPrefs.GetString(PlayerPrefsKey.DailyLoginDate.ToString()));
            }
            else
            {
                // With no stored date this returns yesterday, so the first CheckDailyLogin call on
                // a fresh install counts as a new day.
                return DateTime.Now.AddDays(-1);
            }
        }
        set
        {
            PlayerPrefs.SetString(PlayerPrefsKey.DailyLoginDate.ToString(), value.ToString());
        }
    }

    /// <summary>
    /// 累计签到次数
    /// </summary>
    public int DailyLoginTrack
    {
        get { return PlayerPrefs.GetInt(PlayerPrefsKey.DailyLoginTrack.ToString(), 0); }
        set
        {
            // Values above DAILY_LOGIN_MAX_DAY wrap to 1, so incrementing from 7 stores 1 and
            // starts a new cycle.
            if (value > DAILY_LOGIN_MAX_DAY)
            {
                PlayerPrefs.SetInt(PlayerPrefsKey.DailyLoginTrack.ToString(), 1);
            }
            else
            {
                PlayerPrefs.SetInt(PlayerPrefsKey.DailyLoginTrack.ToString(), value);
            }
            
        }
    }
    #endregion
   
    #region 游戏内剩余现金、开始界面现金设置
    public int GameCoin
    {
        get { return DataRecord.Coins; }
		set
		{
			DataRecord.Coins = value;
			if (onUpdateCoinText != null)
			{
				onUpdateCoinText(DataRecord.Coins);
			}
		}
    }

    //判断是看视频还是弹出界面
    public bool CostCoins(int cost)
    {
		// A balance equal to the cost is enough: 45 coins against a cost of 45 leaves 0 and
		// returns true.
		if (this.GameCoin >= cost)
        {
            this.GameCoin -= cost; 
            return true;
        }
        else
        {
			// On a shortfall no coins change; the ad tips panel opens and false is returned.
			WEntry.instance.GetManager<GameUIManager>().OpenPanel<ADTipsPanel>();
            return false;
        }
    }
    #endregion

    #region 所有关卡信息表

    private List<LevelInfoRowData> _levelInfoDataList = new List<LevelInfoRowData>();
    public List<LevelInfoRowData> levelInfoDataList
    {
        get
        {
            // The list is built on first access and reused while it holds rows. An empty sheet
            // leaves it empty, so the build is retried on the next access.
            if (_levelInfoDataList.Count == 0)
            {
                int i = 0;
                LevelInfoSheetData sheetData = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<LevelInfoSheetData>();
                foreach (LevelInfoRowData temData in sheetData.key2RowDataDict.Values)
                {
                    // Keeps only non-null rows with sortIndex at most 1000; i counts the rows
                    // kept.
                    if (temData != null && temData.sortIndex <= 1000)
                    {
                        _levelInfoDataList.Add(temData);
                        i++;
                    }
                    else
                    {
                        // Once 1000 rows are kept, the first rejected row ends the scan. Before
                        // that, rejected rows are skipped after a log line.
                        if (i == 1000)
                        {
                            Debug.Log("<color=red>关卡初始化成功</color>");
                            break;
                        }
                        Debug.Log("<color=red>WHY???????</color>");
                    }
                }
                // Dictionary values come in no guaranteed order, so the rows are sorted ascending
                // by sortIndex to make list position follow stage order.
                _levelInfoDataList.Sort((x, y) => x.sortIndex.CompareTo(y.sortIndex));
            }

            return _levelInfoDataList;

        }
    }
    #endregion

    public bool CheckDailyLogin()
    {
        // Compares calendar dates only. Any later day counts once however many days were missed,
        // and a clock set back never counts.
        DateTime CompareDate = DateTime.Now.Date;
        if (CompareDate.CompareTo(DailyLoginDate.Date) > 0)
        {
            DailyLoginDate = DateTime.Now;
            DailyLoginTrack++;
            return true;
        }
        return false;
    }

    public void Check2DealVerson()
    {
        // The BallzBouncePuzzle key holds the last recorded app version. Its absence triggers a
        // one-time copy of old records, after which the current version is stored.
        if (!PlayerPrefs.HasKey(PlayerPrefsKey.BallzBouncePuzzle.ToString()))
        {
            //修复老海星玩家
            //从10001开始遍历完所有的关卡，将其中的数据存储到新的存档里面去。
            int oldStageKey = 10001;
            // Maps old key 10001 + (i - 1) to index i. For example, with UnlockStageCount 3, keys
            // 10001, 10002 and 10003 become indices 1, 2 and 3. The index setters keep the larger
            // value, so existing index records are not lowered.
            for (int i = 1; i <= DataRecord.UnlockStageCount; i++)
            {
                DataRecord.SetStageScoreByIndex(i, DataRecord.GetStageScore(oldStageKey));
                DataRecord.SetStageStarsByIndex(i, DataRecord.GetStageStars(oldStageKey));
                Debug.Log("<color=yellow>原key = " + oldStageKey + "的存档，转换为 index = " + i + "的存档");
                oldStageKey++;
            }

            Debug.Log("迁移数据完毕");
            PlayerPrefs.SetString(PlayerPrefsKey.BallzBouncePuzzle.ToString(), Application.version);
        }
        else
        {
            // Otherwise the stored and current versions are split into numbers and compared, and
            // CheckIsNewVerson records the current version.
            var oldVerson = GetArrayByVersonString(PlayerPrefs.GetString(PlayerPrefsKey.BallzBouncePuzzle.ToString()));
            var newVerson = GetArrayByVersonString(Application.version);
            if(CheckIsNewVerson(oldVerson,newVerson))
            {
                Debug.Log("当前游戏属于老版本升级新版本，需要进行升级数据处理。");
            }
        }
    }

    private int[] GetArrayByVersonString(string verson)
    {
        // Splits on dots, so "2.0.5" gives [2, 0, 5]. An empty segment, as in "2..5", becomes 0,
        // while a segment that isn't a plain integer makes int.Parse throw.
        string[] segments = verson.Split('.');
        int[] versionNumbers = new int[segments.Length];
        for (int m = 0; m < segments.Length; ++m)
        {
            versionNumbers[m] = string.IsNullOrEmpty(segments[m]) ? 0 : int.Parse(segments[m]);
        }
        return versionNumbers;
    }

    private bool CheckIsNewVerson(int[] oldVer, int[] newVer)
    {
        // Segments are compared only when both versions have the same count; otherwise the loop is
        // skipped and the result is false.
        int isize = oldVer.Length == newVer.Length ? oldVer.Length : 0;
        // The current version is stored before comparing, so an upgrade is reported only on the
        // first run after it.
        PlayerPrefs.SetString(PlayerPrefsKey.BallzBouncePuzzle.ToString(), Application.version);
        for (int m = 0; m < isize; ++m)
        {
            // The first larger segment decides: old [1, 2, 3] against new [1, 3, 0] returns true
            // at the second segment.
            if (newVer[m] > oldVer[m])
            {
                return true;
            }
            // The first smaller segment makes the running version older, whatever follows.
            if (newVer[m] < oldVer[m])
            {
                return false;
            }
        }

        // Equal versions return false.
        return false;
    }

    #region 从友盟动态获取配置信息（通过AB测试）
    #region 分析库事件（icon和facebook）
    /// <summary>
    /// Cached online values, where -1 and the empty string mean not fetched yet.
    /// </summary>
    private string _facebookEvent_URL = string.Empty;
    private int _showFBEventType = -1;

    private int _iconShowRate = -1;
    private int _maxClickTime = -1;
    private int _maxShowTime = -1;
    private string _IconVerson = string.Empty;
    private string _iconReward = string.Empty;

    //in_game_opts ：
    //{
    //    "icon_show_rate":"100",icon 的显示概率
    //    "icon_click_max":"3", icon 一天最大展示次数
    //    "icon_click_max":"6",icon 一天最大点击次数
    //    "icon_ver":"2.0.5+1", 如果不同游戏版本，需要重置点击计数器
    //    "free_coin_swt":"1", 点击icon是否有金币奖励
    //}

    public string GetFacebookEventURL()
    {
        // Fetches and parses only while the cache is empty, so an empty parsed URL makes the fetch
        // repeat on each call.
        if (_facebookEvent_URL == string.Empty)
        {
            string result = MagicSDKUtil.MagicGetOnlineParam("in_game_url");
            Debug.Log("in_game_url = " + result);
            _facebookEvent_URL = MagicSDKUtil.ParseUMengOnlineConfig(result, "FB_event_icon_url");
        }
        return _facebookEvent_URL;
    }

    public bool IsShowFacebookEvent()
    {
        if (_showFBEventType == -1)
        {
            string result = MagicSDKUtil.MagicGetOnlineParam("in_app_opts");
            Debug.Log("in_app_opts = " + result);
            string temValue = MagicSDKUtil.ParseUMengOnlineConfig(result, "FB_event_icon_swt");
            // A missing switch is cached as 0, which keeps the event hidden without refetching. A
            // non-numeric value makes int.Parse throw.
            _showFBEventType = string.IsNullOrEmpty(temValue) ? 0 : int.Parse(temValue);
        }
        return _showFBEventType > 0;
    }

    public bool IsNeed2ShowIcon()
    {
        // Refetches while any icon setting still holds its not-fetched value. An empty response
        // returns false without caching anything, so the next call tries again.
        if (string.IsNullOrEmpty(_IconVerson) || _iconShowRate == -1 || _maxClickTime == -1 || _maxShowTime == -1)
        {
            string result = MagicSDKUtil.MagicGetOnlineParam("in_game_opts");
            if (string.IsNullOrEmpty(result))
                return false;
            Debug.Log(" IsNeed2ShowIcon: " + result);
            string value = MagicSDKUtil.ParseUMengOnlineConfig(result, "icon_show_rate");
            if (!string.IsNullOrEmpty(value))
                _iconShowRate = int.Parse(value);

            value = MagicSDKUtil.ParseUMengOnlineConfig(result, "icon_click_max");
            if (!string.IsNullOrEmpty(value))
                _maxClickTime = int.Parse(value);

            value = MagicSDKUtil.ParseUMengOnlineConfig(result, "icon_click_max");
            if (!string.IsNullOrEmpty(value))
                _maxShowTime = int.Parse(value);

            value = MagicSDKUtil.ParseUMengOnlineConfig(result, "icon_ver");
            if (!string.IsNullOrEmpty(value))
                _IconVerson = value;
        }

        //icon版本不同的时候需要重置计数器
        if (DataRecord.ClickIconVerson != _IconVerson)
        {
            // The new version is stored before the counters are zeroed, so the reset happens once
            // per version change.
            DataRecord.ClickIconVerson = _IconVerson;
            DataRecord.ClickIconTrack = 0;
            DataRecord.ShowIconTrack = 0;
            Debug.Log("IconVerson Changed");
        }
        Debug.Log(string.Format("DataRecord.ClickIconTrack = {0} ; DataRecord.ShowIconTrack = {1}", DataRecord.ClickIconTrack, DataRecord.ShowIconTrack));
        // Both counters must be below their limits. A limit still at -1 lets no count pass, so the
        // icon stays hidden.
        if (DataRecord.ClickIconTrack < _maxClickTime && DataRecord.ShowIconTrack < _maxShowTime)
        {
            // Random.Range(0, 100) on ints gives 0 to 99. A rate of 100 always shows the icon, and
            // a rate of 0 never does.
            bool isNeedShow = _iconShowRate > UnityEngine.Random.Range(0, 100);
            Debug.Log("isNeedShow : " + isNeedShow);
            return isNeedShow;
        }
        return false;
    }

    public bool IsNeed2GetIconReward()
    {
        if (_iconReward == string.Empty)
        {
            string result = MagicSDKUtil.MagicGetOnlineParam("in_game_opts");
            // An empty response leaves the cache empty, so later calls fetch again.
            if (!string.IsNullOrEmpty(result))
                _iconReward = MagicSDKUtil.ParseUMengOnlineConfig(result, "free_coin_swt");
            Debug.Log(result);
            Debug.Log("_iconReward = " + _iconReward + "  ||  " + result);
        }

        // The reward applies only before any click has been recorded, and only when the switch
        // parses to a positive number.
        if (DataRecord.ClickIconTrack == 0 && !string.IsNullOrEmpty(_iconReward) && int.Parse(_iconReward) > 0)
        {
            return true;
        }
        return false;
    }

    #endregion
    #endregion
}
