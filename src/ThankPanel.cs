/*
 * Shows a thank-you message with one close button. UpdateLanguage fills the title, body and button
 * label from text ids 107001 to 107003. Both the button and the back key close the panel through
 * OnClose, which plays the button sound first.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using XFramework;

public class ThankPanel : CPanel
{
    private Text _text_thank;
    private Text _text_content;
    private Button _button_close;

    private const float AnimTime = 1.5f;
    public ThankPanel()
        : base("thank_panel")
    {

    }

    public override void DoStart()
    {
        base.DoStart();
        _text_thank = GetComponentInNode<Text>("Text_Thank");
        _text_content = GetComponentInNode<Text>("Text_ThankSup");

        _button_close = GetComponentInNode<Button>("Button_close_thank");

        _button_close.onClick.AddListener(OnClose);
    }

    public override void UpdateLanguage(SystemLanguage currentLanguage)
    {
        base.UpdateLanguage(currentLanguage);

        _text_thank.text = WTools.GetLanguageText(107001, currentLanguage);
        _text_content.text = WTools.GetLanguageText(107002, currentLanguage);
        _button_close.GetComponentInChildren<Text>().text = WTools.GetLanguageText(107003, currentLanguage);
    }

    public override void Open(bool direct = false, params object[] args)
    {
        base.Open(direct, args);

    }

    #region ON CLICK

    private void OnClose()
    {
        WEntry.instance.GetManager<WAudioManager>().Play(GameBtnSound.normal_Btn);

        WEntry.instance.GetManager<GameUIManager>().ClosePanel(GetType());
    }
    #endregion
    protected override void OnPressBack()
    {
        base.OnPressBack();
        // Sharing OnClose means the back key also plays the button sound.
        OnClose();
    }
}
