/*
 * Lets the player rate by picking one of five grey star buttons. Picking star k lights the first k
 * star images, plays the button sound and sets DataRecord.IsRate. Ratings of 4 and 5 also open the
 * store page; ratings of 1 to 3 don't. Every rating then closes the panel and opens ThankPanel in
 * the close callback. Open and Closed both hide all five star images, so each showing starts
 * unlit.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using XFramework;

public class StarRatePanel : CPanel
{
    private Text _text_title;
    private Text _text_content;

    /// <summary>
    /// Lit star images, indexed 0 to 4 for stars 1 to 5; they start hidden, and a rating shows a
    /// leading run of them.
    /// </summary>
    private Image[] stars = new Image[5];

    public StarRatePanel()
        : base("starrate_panel")
    {

    }

    public override void DoStart()
    {
        base.DoStart();
        _text_title = GetComponentInNode<Text>("Text_title");
        _text_content = GetComponentInNode<Text>("Text_starrate");

        stars[0] = GetComponentInNode<Image>("Image_star1");
        stars[1] = GetComponentInNode<Image>("Image_star2");
        stars[2] = GetComponentInNode<Image>("Image_star3");
        stars[3] = GetComponentInNode<Image>("Image_star4");
        stars[4] = GetComponentInNode<Image>("Image_star5");

        // GreyStar_k is wired to the handler that lights k stars.
        GetComponentInNode<Button>("GreyStar_1").onClick.AddListener(DontRateONE);
        GetComponentInNode<Button>("GreyStar_2").onClick.AddListener(DontRateTWO);
        GetComponentInNode<Button>("GreyStar_3").onClick.AddListener(DontRateTHREE);
        GetComponentInNode<Button>("GreyStar_4").onClick.AddListener(OnRateFOUR);
        GetComponentInNode<Button>("GreyStar_5").onClick.AddListener(OnRateFIVE);
    }

    public override void UpdateLanguage(SystemLanguage currentLanguage)
    {
        base.UpdateLanguage(currentLanguage);

        _text_title.text = WTools.GetLanguageText(101001, currentLanguage);
        _text_content.text = WTools.GetLanguageText(101002, currentLanguage);
    }

    public override void Open(bool direct = false, params object[] args)
    {
        base.Open(direct, args);

        // Hidden after base.Open, so stars lit by an earlier pick don't show when the panel
        // reopens.
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].gameObject.SetActive(false);
        }
    }

    protected override void Closed()
    {
        // Hidden again on close as well, before base.Closed runs.
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].gameObject.SetActive(false);
        }
        base.Closed();
    }

    #region ON CLICK

    /// <summary>
    /// Reached only through the back key here; it closes without setting IsRate.
    /// </summary>
    private void OnClose()
    {
        WEntry.instance.GetManager<WAudioManager>().Play(GameBtnSound.normal_Btn);

        WEntry.instance.GetManager<GameUIManager>().ClosePanel(GetType());
    }

    private void OnRateFIVE()
    {
        // Lights all five stars before the close starts.
        for (int i = 0; i < 5; i++)
        {
            stars[i].gameObject.SetActive(true);
        }
        WEntry.instance.GetManager<WAudioManager>().Play(GameBtnSound.normal_Btn);

        DataRecord.IsRate = true;

        MagicSDKUtil.OpenAppStoreURL();

        WEntry.instance.GetManager<GameUIManager>().ClosePanel(GetType(), false, (panel) =>
        {
            WEntry.instance.GetManager<GameUIManager>().OpenPanel<ThankPanel>();
        });
    }

    private void OnRateFOUR()
    {
        for (int i = 0; i < 4; i++)
        {
            stars[i].gameObject.SetActive(true);
        }
        WEntry.instance.GetManager<WAudioManager>().Play(GameBtnSound.normal_Btn);

        // Four stars are handled the same way as five: IsRate is set, the store opens and
        // ThankPanel follows.
        DataRecord.IsRate = true;

        MagicSDKUtil.OpenAppStoreURL();

        WEntry.instance.GetManager<GameUIManager>().ClosePanel(GetType(), false, (panel) =>
        {
            WEntry.instance.GetManager<GameUIManager>().OpenPanel<ThankPanel>();
        });
    }

    private void DontRateONE()
    {
        // Only star 1 lights.
        for (int i = 0; i < 1; i++)
        {
            stars[i].gameObject.SetActive(true);
        }
        WEntry.instance.GetManager<WAudioManager>().Play(GameBtnSound.normal_Btn);

        // Low ratings still set IsRate, so they are recorded like high ones, but the store page is
        // not opened.
        DataRecord.IsRate = true;

        WEntry.instance.GetManager<GameUIManager>().ClosePanel(GetType(), false, (panel) =>
        {
            WEntry.instance.GetManager<GameUIManager>().OpenPanel<ThankPanel>();
        });
    }

    private void DontRateTWO()
    {
        for (int i = 0; i < 2; i++)
        {
            stars[i].gameObject.SetActive(true);
        }
        WEntry.instance.GetManager<WAudioManager>().Play(GameBtnSound.normal_Btn);

        DataRecord.IsRate = true;

        WEntry.instance.GetManager<GameUIManager>().ClosePanel(GetType(), false, (panel) =>
        {
            WEntry.instance.GetManager<GameUIManager>().OpenPanel<ThankPanel>();
        });
    }

    private void DontRateTHREE()
    {
        for (int i = 0; i < 3; i++)
        {
            stars[i].gameObject.SetActive(true);
        }
        WEntry.instance.GetManager<WAudioManager>().Play(GameBtnSound.normal_Btn);

        DataRecord.IsRate = true;

        WEntry.instance.GetManager<GameUIManager>().ClosePanel(GetType(), false, (panel) =>
        {
            WEntry.instance.GetManager<GameUIManager>().OpenPanel<ThankPanel>();
        });
    }

    #endregion
    protected override void OnPressBack()
    {
        // The back key goes through OnClose, so it plays the sound and closes without a rating.
        base.OnPressBack();
        OnClose();
    }

}
