/*
 * Shows a short error message with an icon and closes itself. DoStart fetches a default sprite
 * from the game atlas. Open uses the message and the optional sprite from an ErrorTipArgs, falling
 * back to that default sprite, and starts a 1.5f WTimer, or a 0.5f one when the argument is
 * missing. DoUpdate closes the panel through the UI manager when the timer expires, and tapping
 * the background closes it earlier.
 */
using UnityEngine;
using UnityEngine.UI;

/***
 * 错误提示界面
 * */
public class ErrorTipPanel : CPanel
{
    #region 成员
    private Sprite _normal_sprite;
    private Text _content_text;
    private Button _touch_button;
    private Image _tipIcon_Image;
    #endregion

    private ErrorTipArgs _errorTipsArgs;
    private WTimer _closeTimeCounter;

    public ErrorTipPanel() : base("error_tips_panel") { }

    public override void DoStart()
    {
        base.DoStart();
        _normal_sprite = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.Game_Atlas, "img_zuanshi");

        _tipIcon_Image = GetComponentInNode<Image>("Image_tipsIcon");
        _content_text = GetComponentInNode<Text>("Text_description");
        _touch_button = GetComponentInNode<Button>("BackGround");

        _touch_button.onClick.AddListener(OnClose);
    }

    public override void Open(bool direct = false, params object[] args)
    {
        _errorTipsArgs = args[0] as ErrorTipArgs;
        if (_errorTipsArgs != null)
        {
            _content_text.text = _errorTipsArgs.content;
            if (_errorTipsArgs.tipSprite != null)
                _tipIcon_Image.sprite = _errorTipsArgs.tipSprite;
            else
                _tipIcon_Image.sprite = _normal_sprite;

            _closeTimeCounter = new WTimer(1.5f);
        }
        else
        {
            Debug.LogError("打开 ErrorTipPanel 的参数有误，无法获取 ErrorTipArgs!");
            _closeTimeCounter = new WTimer(0.5f);
        }

        base.Open(direct, args);
    }

    public override void DoUpdate()
    {
        base.DoUpdate();
        if (_closeTimeCounter != null && _closeTimeCounter.IsExpired())
        {
            // The timer is cleared before closing, so later updates do not call OnClose again.
            // Close itself does not touch the timer.
            _closeTimeCounter = null;
            OnClose();
        }
    }

    public override void Close(bool direct = false)
    {
        base.Close(direct);
    }

    #region 事件回调
    private void OnClose()
    {
        WEntry.instance.GetManager<GameUIManager>().ClosePanel<ErrorTipPanel>();
    }
    #endregion
}

public class ErrorTipArgs
{
    public string content;
    public Sprite tipSprite;

    /// <summary>
    /// A null tipSprite selects the panel's default icon.
    /// </summary>
    public ErrorTipArgs(string content, Sprite tipSprite = null)
    {
        this.content = content;
        this.tipSprite = tipSprite;
    }
}
