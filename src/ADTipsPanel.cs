/*
 * Offers the player a coin reward for watching a video. DoStart looks up the widgets and wires the
 * buttons once. Each Open starts a fresh 10f WTimer and writes the reward amount, and DoUpdate
 * closes the panel through the UI manager once that timer reports expired. Pressing start asks the
 * SDK to show a video, logs an event, adds DataRecord.WATCH_AD_COIN to the player's coins, closes
 * this panel and opens GiftTipsPanel with the same amount. Cancel, the back key and the timer all
 * end in OnClose.
 */
using UnityEngine;
using UnityEngine.UI;
using XFramework;

/***
 * 观看广告领取钻石的界面
 * */
public class ADTipsPanel : CPanel
{
    #region 成员
    private RectTransform _boxRect;
    private Text _title_text;
    private Text _content_text;
    private Text _cancel_text;
    private Text _start_text;
    private Text _diamond_text;
    private Button _cancel_button;
    private Button _start_button;
    private Button _touch_button;
    #endregion

    private WTimer _timer;


    public ADTipsPanel() : base("watchAD_panel") { }

    public override void DoStart()
    {
        base.DoStart();
        _boxRect = GetComponentInNode<RectTransform>("Image_backGround");
        _title_text = GetComponentInNode<Text>("Text_title");
        _content_text = GetComponentInNode<Text>("Text_description");
        _diamond_text = GetComponentInNode<Text>("Text_reward");
        _cancel_button = GetComponentInNode<Button>("Button_cancel_tips");
        _start_button = GetComponentInNode<Button>("Button_start_tips");
        _touch_button = GetComponentInNode<Button>("BackGround");

        _start_text = _start_button.GetComponentInChildren<Text>();
        _cancel_text = _cancel_button.GetComponentInChildren<Text>();

        _start_button.onClick.AddListener(OnStart);
        _cancel_button.onClick.AddListener(OnCancel);
    }

    public override void Open(bool direct = false, params object[] args)
    {
        base.Open(direct, args);
        // A new timer on every open restarts the countdown. Close sets it to null, so DoUpdate
        // stops polling while the panel is hidden.
        _timer = new WTimer(10f);
        _diamond_text.text = "+" + DataRecord.WATCH_AD_COIN;
    }

    public override void UpdateLanguage(SystemLanguage currentLanguage)
    {
        base.UpdateLanguage(currentLanguage);
        _title_text.text = WTools.GetLanguageText(113001, currentLanguage);
        _content_text.text = WTools.GetLanguageText(113002, currentLanguage);
        _start_text.text = WTools.GetLanguageText(113003, currentLanguage);
        _cancel_text.text = WTools.GetLanguageText(113004, currentLanguage);
    }

    public override void Close(bool direct = false)
    {
        _timer = null;
        base.Close(direct);
    }

    public override void DoUpdate()
    {
        base.DoUpdate();

        // The null check covers the time before the first Open and after Close, when there is no
        // timer to ask.
        if (_timer != null && _timer.IsExpired())
        {
            OnClose();
        }
    }

    protected override void OnPressBack()
    {
        base.OnPressBack();
        OnClose();
    }

    #region 事件回调
    private void OnStart()
    {
        MagicSDKUtil.MagicShowVideo();
        MagicSDKUtil.MagicOnEvent(MyDefine.ADTips_Video);
        WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.BUTTON_AUDIO);
        // Coins are credited at click time, using the same constant the gift panel opened below
        // then displays.
        XSingleton<DataSingleton>.Instance.GameCoin += DataRecord.WATCH_AD_COIN;
        OnClose();
        // Runs after this panel has been asked to close. The GiftTipsArgs carries EGiftType.Coin
        // and the reward, so the next panel shows the coin view with "+" and that amount.
        WEntry.instance.GetManager<GameUIManager>().OpenPanel<GiftTipsPanel>(true, null, new GiftTipsArgs(EGiftType.Coin, DataRecord.WATCH_AD_COIN, WTools.GetLanguageText(110001), WTools.GetLanguageText(110002)));
    }

    private void OnCancel()
    {
        OnClose();
    }

    private void OnClose()
    {
        WEntry.instance.GetManager<GameUIManager>().ClosePanel(this.GetType());
    }
    #endregion
}
