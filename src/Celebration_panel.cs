/*
 * Shows a reward celebration. Open reads a CelebrationArgs from the first argument, fills the
 * title and body, shows either the coin view or the ball view, and optionally restyles the share
 * button before the base panel opens. The share button runs the caller's callback and then closes
 * with a click sound. Tapping the background also closes with the sound, while the back key closes
 * without it. CelebrationArgs and ButtonStyle are plain holders that callers build to drive this
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;

/***
 * 奖励祝贺界面
 * */
public class Celebration_panel : CPanel
{
    #region 成员
    private Text _text_title;
    private Text _text_content;
    private Button _button_close;
    private Button _button_share;

    private GameObject _coin_object;
    private GameObject _balls_object;

    private GameObject _normalStyle_object;
    private GameObject _pictureStyle_object;

    private CelebrationArgs _celebrationArgs;

    #endregion

    public Celebration_panel() : base("celebration_panel") { }

    public override void DoStart()
    {
        base.DoStart();
        _text_title = GetComponentInNode<Text>("Text_title_cele");
        _text_content = GetComponentInNode<Text>("Text_content_cele");
        _button_share = GetComponentInNode<Button>("Button_share_cele");
        _button_close = GetComponentInNode<Button>("BackGround");
        _coin_object = GetComponentInNode<RectTransform>("Image_coin").gameObject;
        _balls_object = GetComponentInNode<RectTransform>("Image_balls").gameObject;

        _normalStyle_object = GetComponentInNode<RectTransform>("normal").gameObject;
        _pictureStyle_object = GetComponentInNode<RectTransform>("picture").gameObject;

        _button_close.onClick.AddListener(OnClose);
        _button_share.onClick.AddListener(OnShareButton);
    }

    public override void Open(bool direct = false, params object[] args)
    {
        // The `as` cast gives null for any other argument type, which leads to the error branch;
        // the texts and views then keep whatever the previous open left in them.
        _celebrationArgs = args[0] as CelebrationArgs;
        if (_celebrationArgs != null)
        {
            _text_title.text = _celebrationArgs.title_text;
            _text_content.text = _celebrationArgs.content_text;
            this.ShowGiftInfo(_celebrationArgs.giftType, _celebrationArgs.number);
            // CelebrationArgs defaults the style to null; the button then keeps its current style.
            if (_celebrationArgs.buttonStyle != null)
                this.ChangeButtonStyle(_celebrationArgs.buttonStyle);
        }
        else
            Debug.LogError("Celebration_panel 打开参数不正确");

        // Base Open runs only after the widgets are filled, so they already hold the new content
        // when it runs.
        base.Open(direct, args);
    }

    public override void Close(bool direct = false)
    {
        // Clearing the args drops the caller's callback, so it is not kept between opens.
        _celebrationArgs = null;
        base.Close(direct);
    }

    protected override void OnPressBack()
    {
        base.OnPressBack();
        WEntry.instance.GetManager<GameUIManager>().ClosePanel(this.GetType());
    }

    #region  事件回调

    private void OnClose()
    {
        WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.BUTTON_AUDIO);
        WEntry.instance.GetManager<GameUIManager>().ClosePanel(this.GetType());
    }

    private void OnShareButton()
    {
        // Both checks are needed: Close clears the args, and callers may pass a null callback.
        if (_celebrationArgs != null&&_celebrationArgs.button_callback != null)
           _celebrationArgs.button_callback();

        OnClose();
    }

    #endregion
    #region 外部调用接口
    /// <summary>
    /// For Coin, writes "+number" on the coin view's text. For Ball, treats number as a
    /// BallSheetData row key, removes MyDefine.StartPathName and MyDefine.EndPathName from that
    /// row's resPath to get a sprite name, and puts the matching Ball_Atlas sprite on every Image
    /// on the ball object and its children. A missing row logs an error and leaves the images
    /// unchanged, and any other gift type changes neither view.
    /// </summary>
    private void ShowGiftInfo(EGiftType type, int number)
    {
        switch (type)
        {
            case EGiftType.Coin:
                _coin_object.SetActive(true);
                _balls_object.SetActive(false);
                _coin_object.GetComponentInChildren<Text>().text = "+" + number;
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

    /// <summary>
    /// A sprite in the style selects the picture layout, which shows an icon plus text; without
    /// one, the text-only layout is shown. In both cases the share button's own Image is tinted
    /// with button_color.
    /// </summary>
    private void ChangeButtonStyle(ButtonStyle style)
    {
        if (style.sprite != null)
        {
            _normalStyle_object.SetActive(false);
            _pictureStyle_object.SetActive(true);

            _pictureStyle_object.GetComponentInChildren<Image>().sprite = style.sprite;
            _pictureStyle_object.GetComponentInChildren<Text>().text = style.button_text;
        }
        else
        {
            _normalStyle_object.SetActive(true);
            _pictureStyle_object.SetActive(false);

            _normalStyle_object.GetComponentInChildren<Text>().text = style.button_text;
        }

        _button_share.GetComponent<Image>().color = style.button_color;
    }
    #endregion
}

/// <summary>
/// Input for Celebration_panel.Open. number is a coin amount for Coin gifts and a ball sheet key
/// for Ball gifts; buttonStyle and button_callback may be null.
/// </summary>
class CelebrationArgs
{
    public EGiftType giftType;
    public int number;
    public string title_text;
    public string content_text;
    public ButtonStyle buttonStyle;
    public System.Action button_callback;

    public CelebrationArgs(EGiftType giftType, int number, string title_text, string content_text, System.Action button_callback, ButtonStyle buttonStyle = null)
    {
        this.giftType = giftType;
        this.number = number;
        this.title_text = title_text;
        this.content_text = content_text;
        this.button_callback = button_callback;
        this.buttonStyle = buttonStyle;
    }
}

/// <summary>
/// Describes the share button's look. A null sprite means the text-only layout.
/// </summary>
class ButtonStyle
{
    public Color button_color;
    public Sprite sprite;
    public string button_text;

    public ButtonStyle(string button_text, Color button_color, Sprite sprite = null)
    {
        this.button_color = button_color;
        this.button_text = button_text;
        this.sprite = sprite;
    }

    public ButtonStyle(string button_text, Sprite sprite = null)
    {
        this.button_text = button_text;
        this.sprite = sprite;
        // When no color is given, the button gets 93, 193, 0 out of 255, the same value
        // GiftTipsPanel keeps as NormalButtonColor.
        button_color = new Color(93f / 255f, 193f / 255f, 0f);
    }
}
