/*
 * Shows the daily login reward track. On the first Open the panel reads every row of the login
 * gift sheet, sorts the rows by key, and builds one DailyItemComp per day up to
 * DataSingleton.DAILY_LOGIN_MAX_DAY, each bound to a node named item_1, item_2 and so on. Later
 * opens only refresh those items. Each day's state comes from comparing its number with
 * DailyLoginTrack, and the items credit coins themselves when they show today's reward. The panel
 * forwards DoUpdate to each item and calls DoClean on them after closing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using XFramework;

/***
 * 
 * 每日登录界面
 * */
public class DailyGiftPanel : CPanel
{
    #region 成员
    private Text _text_title;
    private Button _btn_ok;
    private RectTransform _rect_itemParent;

    List<DailyItemComp> _itemList = new List<DailyItemComp>();
    private List<LoginFreeGiftRowData> rowList = new List<LoginFreeGiftRowData>();
    #endregion


    public DailyGiftPanel() : base("dailyGift_panel") { }

    public override void DoStart()
    {
        base.DoStart();
        _text_title = GetComponentInNode<Text>("Text_title");
        _btn_ok = GetComponentInNode<Button>("Button_ok");
        _rect_itemParent = GetComponentInNode<RectTransform>("RectParent");

        _btn_ok.onClick.AddListener(OnClose);
    }

    public override void UpdateLanguage(SystemLanguage currentLanguage)
    {
        base.UpdateLanguage(currentLanguage);

        _text_title.text = WTools.GetLanguageText(114001);
        _btn_ok.GetComponentInChildren<Text>().text = WTools.GetLanguageText(114003);
    }

    public override void Open(bool direct = false, params object[] args)
    {
        base.Open(direct, args);

        // An empty list means InitItemList has not run yet. Running it twice would append
        // duplicate rows and items.
        if (_itemList.Count == 0)
        {
			InitItemList();     
        }
        else
        {  
			for(int i = 0; i < _itemList.Count;i++){
				// Each refresh passes type 1 for today's day; the item credits its coins only once.
				_itemList[i].UpdateState(new DailyItemArgs(rowList[i].reward, i + 1, GetRewardType(i + 1)));
			}
        }
    }

    public override void DoUpdate()
    {
        base.DoUpdate();

        for (int _loop = 0; _loop < _itemList.Count; _loop++)
        {
            _itemList[_loop].DoUpdate();
        }

    }

    protected override void Closed()
    {
        base.Closed();

        for (int _loop = 0; _loop < _itemList.Count; _loop++)
        {
            _itemList[_loop].DoClean();
        }
    }

    #region 事件回调

    private void OnClose()
    {
        WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.BUTTON_AUDIO);
        WEntry.instance.GetManager<GameUIManager>().ClosePanel(this.GetType());
    }

    #endregion


    /// <summary>
    /// rowList must hold at least DAILY_LOGIN_MAX_DAY rows, since row i-1 supplies day i's reward.
    /// Sorting by key makes day 1 use the lowest key, whatever order the dictionary yields.
    /// </summary>
    private void InitItemList()
    {

        LoginFreeGiftSheetData _giftData = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<LoginFreeGiftSheetData>();
        foreach (LoginFreeGiftRowData row in _giftData.key2RowDataDict.Values)
        {
            rowList.Add(row);
        }
        rowList.Sort((x, y) =>
        {
            return x.key.CompareTo(y.key);
        });


        Debug.Log("DataSingleton.Instance.DailyLoginTrack = " + XSingleton<DataSingleton>.Instance.DailyLoginTrack);
        for (int i = 1; i <= DataSingleton.DAILY_LOGIN_MAX_DAY; i++)
        {
            _itemList.Add(new DailyItemComp(GetComponentInNode<RectTransform>("item_" + i).gameObject, _rect_itemParent, new DailyItemArgs(rowList[i - 1].reward, i, GetRewardType(i))));
        }
    }

    /// <summary>
    /// Maps a 1-based day to a claim state against DailyLoginTrack: later days give 2, the tracked
    /// day gives 1 and earlier days give 0. Example: with track 3, days 1 and 2 give 0, day 3 gives
    /// 1, and day 4 onward give 2. The -1 start value is always overwritten.
    /// </summary>
    private int GetRewardType(int i)
    {
        int type = -1;
        if (XSingleton<DataSingleton>.Instance.DailyLoginTrack < i)
        {
			type = 2;
        }
        else if (XSingleton<DataSingleton>.Instance.DailyLoginTrack == i)
        {
			type = 1;
        }
        else
        {
			type = 0;
        }
        return type;
    }
}

//行item
public class DailyItemComp : WUIComponent
{
    private Text _text_num;
    private Text _text_day;
    private Image _img_mask;
    private DailyItemArgs _itemArgs;
    private CostCoinsComponent _costComp;//计算领取奖励表现
    private bool _isClaimed;//今日奖励已领取

    /// <summary>
    /// The mask starts hidden, then UpdateState sets the texts and the mask from the initial args.
    /// That call can already credit today's reward during construction.
    /// </summary>
    public DailyItemComp(GameObject gb, Transform parent, DailyItemArgs args) : base(gb)
    {

        _itemArgs = args;
        _text_num = GetComponentInNode<Text>("Text_num");
        _text_day = GetComponentInNode<Text>("Text_day");
        _img_mask = GetComponentInNode<Image>("Image_mask");
        _img_mask.gameObject.SetActive(false);
        UpdateState(_itemArgs);
    }

    public override void DoUpdate()
    {
        base.DoUpdate();

        if (_costComp != null)
        {
            _costComp.DoUpdate();
        }
    }

    /// <summary>
    /// Re-enables the mask Image and hides the mask object, so the next UpdateState starts from a
    /// hidden mask. _isClaimed is kept, so a reopen does not credit the reward again.
    /// </summary>
    public override void DoClean()
    {

        _img_mask.GetComponent<Image>().enabled = true;
        _img_mask.gameObject.SetActive(false);
        base.DoClean();
    }

    public override void DoDestroy()
    {
        base.DoDestroy();
    }

    /// <summary>
    /// Rewrites the day text and the "x"-prefixed reward text, then applies claimState: 0 shows the
    /// mask, 1 shows it and plays its Animation, and 2 hides it. Any other value leaves the mask as
    /// it was.
    /// </summary>
    public void UpdateState(DailyItemArgs args)
    {
        _itemArgs = args;
        _text_day.text = WTools.GetLanguageText(114002, _itemArgs.day);
        _text_num.text = "x" + _itemArgs.reward;

        switch (_itemArgs.claimState)
        {
			case 0://已经领取
                _img_mask.gameObject.SetActive(true);
                break;
			case 1://可领取
                _img_mask.gameObject.SetActive(true);
                _img_mask.GetComponent<Animation>().Play();   
                // The first build or refresh with state 1 credits the reward and records the
                // claim, so a later open of the panel does not pay it again.
                if (!_isClaimed)
                {
                    XSingleton<DataSingleton>.Instance.GameCoin += _itemArgs.reward;
                    _isClaimed = true;
                }

                break;
			case 2://未领取
                _img_mask.gameObject.SetActive(false);
                break;
        }
    }



}

//行数据
public class DailyItemArgs
{
    public int reward;
    public int day;
    /// <summary>
    /// Uses GetRewardType's codes 0, 1 and 2; day is 1-based and reward is a coin count.
    /// </summary>
    public int claimState;
    public DailyItemArgs(int reward, int day, int claimState)
    {
        this.reward = reward;
        this.day = day;
        this.claimState = claimState;
    }
}
