/*
 * Shows the rating prompt with three choices, and each one plays the button sound first. Rating
 * sets DataRecord.IsRate, opens the store page and opens ThankPanel once this panel's close
 * finishes. The email choice sends the contact mail in the same kind of close callback. Closing,
 * by button or back key, only closes the panel. UpdateLanguage fills the title, body and each
 * button label from text ids 101001 to 101005.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using XFramework;

public class RatePanel : CPanel
{
    private Text _text_title;
    private Text _text_content;
    private Button _button_rate;
    private Button _button_email;
    private Button _button_close;

    private const float AnimTime = 1.5f;
    public RatePanel()
        : base("rate_panel")
    {

    }

    public override void DoStart()
    {
        base.DoStart();
        _text_title = GetComponentInNode<Text>("Text_title_rate");
        _text_content = GetComponentInNode<Text>("Text_content_rate");
        _button_rate = GetComponentInNode<Button>("Button_rate_rate");
        _button_email = GetComponentInNode<Button>("Button_email_rate");
        _button_close = GetComponentInNode<Button>("Button_close_rate");

        _button_rate.onClick.AddListener(OnRate);
        _button_email.onClick.AddListener(OnSendEmal);
        _button_close.onClick.AddListener(OnClose);
    }

    public override void UpdateLanguage(SystemLanguage currentLanguage)
    {
        base.UpdateLanguage(currentLanguage);

        _text_title.text = WTools.GetLanguageText(101001, currentLanguage);
        _text_content.text = WTools.GetLanguageText(101002, currentLanguage);
        _button_rate.GetComponentInChildren<Text>().text = WTools.GetLanguageText(101003, currentLanguage);
        _button_email.GetComponentInChildren<Text>().text = WTools.GetLanguageText(101004, currentLanguage);
        _button_close.GetComponentInChildren<Text>().text = WTools.GetLanguageText(101005, currentLanguage);
    }

    public override void Open(bool direct = false, params object[] args)
    {
        base.Open(direct, args);

    }

    protected override void OnPressBack()
    {
        base.OnPressBack();
        // Routes the back key through OnClose, so it plays the same sound as the button.
        OnClose();
    }

    #region On Click
    private void OnRate()
    {
        WEntry.instance.GetManager<WAudioManager>().Play(GameBtnSound.normal_Btn);

        DataRecord.IsRate = true;

        MagicSDKUtil.OpenAppStoreURL();

        // ThankPanel opens from the close callback, so it appears only after this panel is gone.
        WEntry.instance.GetManager<GameUIManager>().ClosePanel(GetType(), false, (panel) =>
        {
            WEntry.instance.GetManager<GameUIManager>().OpenPanel<ThankPanel>();
        });
    }

    private void OnSendEmal()
    {
        WEntry.instance.GetManager<WAudioManager>().Play(GameBtnSound.normal_Btn);

        // The mail is sent only after the panel has closed.
        WEntry.instance.GetManager<GameUIManager>().ClosePanel(GetType(), false, (panel) =>
        {
            //联系我们
            SendEmail.SendEmailToUS();
        }); ;
    }

    private void OnClose()
    {
        WEntry.instance.GetManager<WAudioManager>().Play(GameBtnSound.normal_Btn);

        WEntry.instance.GetManager<GameUIManager>().ClosePanel(GetType());
    }

    #endregion
}
