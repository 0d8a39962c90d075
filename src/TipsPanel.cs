/*
 * Shows a generic dialog whose size, title, body and buttons come from a TipsPanelArgs. One button
 * text selects the single centered button and two texts select the pair. Each click runs the
 * matching action from interacts and then closes the panel. A missing or wrong argument logs an
 * error and schedules a close through the callback manager after 0.25f.
 */
using UnityEngine;
using UnityEngine.UI;

/***
 *通用提示界面
 * */
public class TipsPanel : CPanel
{
    #region 成员
    private RectTransform _boxRect;
    private Text _title_text;
    private Text _content_text;
    private Text _cancel_text;
    private Text _start_text;
    private Text _center_text;
    private Button _left_button;
    private Button _right_button;
    private Button _center_button;
    private Button _touch_button;
    private GameObject _twoButton;
    private GameObject _oneButton;
    #endregion

    private TipsPanelArgs _tipsArgs;

    public TipsPanel() : base("tips_panel") { }

    public override void DoStart()
    {
        base.DoStart();
        _boxRect = GetComponentInNode<RectTransform>("Image_backGround");
        _title_text = GetComponentInNode<Text>("Text_title");
        _content_text = GetComponentInNode<Text>("Text_description");
        _left_button = GetComponentInNode<Button>("Button_cancel_tips");
        _right_button = GetComponentInNode<Button>("Button_start_tips");
        _center_button = GetComponentInNode<Button>("Button_ok_tips");
        _touch_button = GetComponentInNode<Button>("BackGround");

        _cancel_text = _left_button.GetComponentInChildren<Text>();
        _start_text = _right_button.GetComponentInChildren<Text>();
        _center_text = _center_button.GetComponentInChildren<Text>();
        _oneButton = GetComponentInNode<RectTransform>("OneButton").gameObject;
        _twoButton = GetComponentInNode<RectTransform>("TwoButton").gameObject;

        _left_button.onClick.AddListener(OnCancel);
        _right_button.onClick.AddListener(OnStart);
        _center_button.onClick.AddListener(OnOK);
    }

    public override void Open(bool direct = false, params object[] args)
    {

        _tipsArgs = args[0] as TipsPanelArgs;
        if (_tipsArgs != null)
        {
            _boxRect.sizeDelta = _tipsArgs.panelSize;
            _title_text.text = _tipsArgs.title;
            _content_text.text = _tipsArgs.content;

            // Any other length, including zero, switches neither layout, so both keep their
            // previous visibility.
            if (_tipsArgs.button_texts.Length == 1)
            {
                _oneButton.SetActive(true);
                _twoButton.SetActive(false);

                _center_text.text = _tipsArgs.button_texts[0];
                // Only the one-button layout applies cen_btn_size; the pair keeps the sizes set in
                // the scene.
                _center_button.GetComponent<RectTransform>().sizeDelta = _tipsArgs.cen_btn_size;
            }
            else if (_tipsArgs.button_texts.Length == 2)
            {
                _oneButton.SetActive(false);
                _twoButton.SetActive(true);

                // Order matters: button_texts[0] labels the right (start) button and [1] the left
                // (cancel) one, matching interacts[0] and [1] in OnStart and OnCancel.
                _start_text.text = _tipsArgs.button_texts[0];
                _cancel_text.text = _tipsArgs.button_texts[1];
            }
        }
        else
        {
            Debug.LogError("打开 ChallengeTipsPanel 的参数有误，无法获取SceneRowData!");
            WEntry.instance.GetManager<WCallBackManager>().AddCallBack(0.25f, (objs) =>
            {
                OnClose();
            });
        }

        base.Open(direct, args);
    }

    public override void Close(bool direct = false)
    {
        base.Close(direct);
        // Clearing the args drops the caller's actions between opens.
        _tipsArgs = null;
    }

    #region 事件回调
    /// <summary>
    /// Actions run only when the array length matches the layout: two for the pair, one for OnOK. A
    /// null entry only closes the panel.
    /// </summary>
    private void OnStart()
    {

        if (_tipsArgs.interacts.Length == 2 && _tipsArgs.interacts[0] != null)
            _tipsArgs.interacts[0]();

        OnClose();
    }

    private void OnCancel()
    {
        if (_tipsArgs.interacts.Length == 2 && _tipsArgs.interacts[1] != null)
            _tipsArgs.interacts[1]();
        OnClose();
    }

    private void OnOK()
    {
        if (_tipsArgs.interacts.Length == 1 && _tipsArgs.interacts[0] != null)
            _tipsArgs.interacts[0]();
        OnClose();
    }

    private void OnClose()
    {
        WEntry.instance.GetManager<GameUIManager>().ClosePanel<TipsPanel>();
    }
    #endregion
}

/// <summary>
/// The defaults size the box to 620x530 and the center button to 225x95, and callers can overwrite
/// these fields after construction. button_texts and interacts need matching lengths of 1 or 2.
/// </summary>
class TipsPanelArgs
{
    public Vector2 panelSize = new Vector2(620f, 530f);
    public Vector2 cen_btn_size = new Vector2(225f, 95f);

    public string title;
    public string content;
    public string[] button_texts;
    public System.Action[] interacts;

    public TipsPanelArgs(string title_text, string content_text, string[] button_texts, System.Action[] interacts)
    {
        this.title = title_text;
        this.content = content_text;
        this.button_texts = button_texts;
        this.interacts = interacts;
    }
}
