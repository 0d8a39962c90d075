/*
 * Announces a received reward, either coins with an amount or a ball skin. It closes on the OK
 * button, on a background tap or when a timer expires. Open fills the texts and the reward view
 * from a GiftTipsArgs in the first argument and starts a 10f WTimer. DoUpdate closes the panel
 * once that timer expires, and Close clears it. ADTipsPanel opens this panel for its coin reward.
 */
using UnityEngine;
using UnityEngine.UI;

/***
 * 获得奖励提示界面 中间的[确定]按钮
 * */
public class GiftTipsPanel : CPanel
{
    #region 成员
    private Button _touch_button;
    private Button _ok_button;
    private Text _description_text;
    private Text _title_text;
    private Text _number_text;

    private GameObject _coin_object;
    private GameObject _balls_object;
    #endregion

    private WTimer _closeTimeCounter;
    Color NormalButtonColor = new Color(93f / 255f, 193f / 255f, 0f);

    private GiftTipsArgs _itemGiftArgs;


    public GiftTipsPanel() : base("giftTips_panel") { }

    public override void DoStart()
    {
        base.DoStart();
        _coin_object = GetComponentInNode<RectTransform>("Image_coin").gameObject;
        _balls_object = GetComponentInNode<RectTransform>("Image_balls").gameObject;
        _touch_button = GetComponentInNode<Button>("BackGround");
        _ok_button = GetComponentInNode<Button>("Button_ok");
        _description_text = GetComponentInNode<Text>("Text_description");
        _title_text = GetComponentInNode<Text>("Text_title");
        _number_text = GetComponentInNode<Text>("Text_number");

        _ok_button.onClick.AddListener(OnClose);
        _touch_button.onClick.AddListener(OnClose);
        _ok_button.GetComponentInChildren<Text>().text = WTools.GetLanguageText(110003);
    }

    public override void Open(bool direct = false, params object[] args)
    {
        base.Open(direct, args);
        // With null args the panel gets a 0.1f timer and closes almost at once. A non-null array
        // whose first item is not a GiftTipsArgs sets no timer, so only a click closes the panel.
        if (args != null)
        {
            _itemGiftArgs = args[0] as GiftTipsArgs;
            if (_itemGiftArgs != null)
            {
                _description_text.text = _itemGiftArgs.content_text;
                _title_text.text = _itemGiftArgs.title_text;
                this.ShowGiftInfo(_itemGiftArgs.giftType, _itemGiftArgs.number);

                _closeTimeCounter = new WTimer(10f);//无论什么情况，10秒后自动关闭
            }
        }
        else
        {
            _closeTimeCounter = new WTimer(0.1f);
        }
    }

    public override void UpdateLanguage(SystemLanguage currentLanguage)
    {
        base.UpdateLanguage(currentLanguage);
        _title_text.text = WTools.GetLanguageText(113001, currentLanguage);
        _ok_button.GetComponentInChildren<Text>().text = WTools.GetLanguageText(110003);
    }

    public override void Close(bool direct = false)
    {
        // Dropping the timer on Close stops DoUpdate from closing the panel again while it is
        // hidden.
        _closeTimeCounter = null;
        base.Close(direct);
    }

    public override void DoUpdate()
    {
        base.DoUpdate();

        if (_closeTimeCounter != null && _closeTimeCounter.IsExpired())
        {
            OnClose();
        }
    }

    /// <summary>
    /// Works the same way as Celebration_panel.ShowGiftInfo, except that the coin amount goes to
    /// the separate Text_number field. For Ball, number is a BallSheetData key, and a missing row
    /// logs an error and leaves the ball images unchanged.
    /// </summary>
    private void ShowGiftInfo(EGiftType type, int number)
    {
        switch (type)
        {
            case EGiftType.Coin:
                _coin_object.SetActive(true);
                _balls_object.SetActive(false);
                _number_text.text = "+" + number;
                break;
            case EGiftType.Ball:
                _coin_object.SetActive(false);
                _balls_object.SetActive(true);

                var _ballImages = _balls_object.GetComponentsInChildren<Image>();
                BallRowData ballRowData = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<BallSheetData>().GetRowData(number);
                if (ballRowData != null)
                {
                    string spriteName = ballRowData.resPath.Replace(MyDefine.StartPathName, string.Empty);
                    spriteName = spriteName.Replace(MyDefine.EndPathName, string.Empty);
                    Sprite _sprite = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.Ball_Atlas, spriteName);

                    for (int i = 0, max = _ballImages.Length; i < max; i++)
                    {
                        _ballImages[i].sprite = _sprite;
                    }
                }
                else
                    Debug.LogError("奖励皮肤的key ：" + number + "不存在！");
                break;
        }
    }

    #region 事件回调
    private void OnClose()
    {
        WEntry.instance.GetManager<GameUIManager>().ClosePanel(this.GetType());
    }
    #endregion
}

/// <summary>
/// number is a coin amount for Coin and a ball sheet key for Ball.
/// </summary>
public class GiftTipsArgs
{
    public EGiftType giftType;
    public int number;
    public string title_text;
    public string content_text;

    public GiftTipsArgs(EGiftType giftType, int number, string title_text, string content_text)
    {
        this.giftType = giftType;
        this.number = number;
        this.title_text = title_text;
        this.content_text = content_text;
    }
}
