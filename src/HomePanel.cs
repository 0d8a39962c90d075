/*
 * Drives the home screen panel. DoStart caches sprites and child references by node name, hides
 * the stage and prop buttons and their effects, and hooks each button to its handler. Open runs
 * each time the panel is shown: it syncs the music and sound icons with the audio manager's
 * volumes, lays out the play button, resets the rate button and then calls the base open. The play
 * handlers close this panel and open the next one from the close callback. Shop and rate open
 * their panels on top and only hide the item icon. ShowIcon and HideIcon forward to an optional
 * ItemIconComponent.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using DG.Tweening.Core;
using DG.Tweening.Core.Enums;
public class HomePanel : CPanel
{
    private Button _button_play;
    private Button _button_prop;
    private Button _button_stage;
    private Button _button_shop;
    private Button _button_rate;
    private Button _button_music;
    private Button _button_sound;

    private Image _image_music;
    private Image _image_sound;
    private Image _image_rate;
    private Image _image_play;
    private Image _image_prop;
    private Image _image_stage;

    /// <summary>
    /// On/off sprite pairs loaded once in DoStart; Open, OnSound and OnMusic swap them onto the
    /// music and sound button images so the images match the audio manager's volumes.
    /// </summary>
    private Sprite _sound_on;
    private Sprite _sound_off;
    private Sprite _music_on;
    private Sprite _music_off;

    private RectTransform _icon_position;
    /// <summary>
    /// Checked for null and for isDestroyed before each use in this class, so the panel works
    /// whether or not an icon is attached.
    /// </summary>
    private ItemIconComponent _itemIcon;

    private GameObject _freeGift_redpoint_img;
    private GameObject _newEvent_img;

    private GameObject _stage_effect;
    private GameObject _prop_effect;

    /// <summary>
    /// Positions of these containers are rewritten by SetButtonLayout according to how many main
    /// buttons are shown.
    /// </summary>
    private RectTransform _stage_rect;
    private RectTransform _play_rect;
    private RectTransform _prop_rect;
    private RectTransform _buttonlist_rect;
    private RectTransform _logo_rect;
    public HomePanel() : base("home_panel")
    {
    }
    public override void DoStart()
    {
        base.DoStart();
        // Sprites come from the shared game atlas through the logic registry and are cached here,
        // so the toggles do not look them up again.
        _sound_on = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.Game_Atlas, MyDefine.SOUND_ON);
        _sound_off = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.Game_Atlas, MyDefine.SOUND_OFF);
        _music_on = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.Game_Atlas, MyDefine.MUSIC_ON);
        _music_off = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.Game_Atlas, MyDefine.MUSIC_OFF);
        _stage_rect = GetComponentInNode<RectTransform>("Stage");
        _play_rect = GetComponentInNode<RectTransform>("Play");
        _prop_rect = GetComponentInNode<RectTransform>("Prop");
        _buttonlist_rect = GetComponentInNode<RectTransform>("Buttonlist");
        _logo_rect = GetComponentInNode<RectTransform>("Image_Logo_home");

        _button_play = GetComponentInNode<Button>("Button_play_home");


        // The stage and prop buttons, and their effects below, start hidden; Open lays out only
        // the play button.
        _button_stage = GetComponentInNode<Button>("Button_stage_home");
        _button_stage.gameObject.SetActive(false);
        _button_prop = GetComponentInNode<Button>("Button_prop_home");
        _button_prop.gameObject.SetActive(false);

        _button_shop = GetComponentInNode<Button>("Button_shop_home");
        _button_rate = GetComponentInNode<Button>("Button_rate_home");

        _button_music = GetComponentInNode<Button>("Button_music_home");
        _button_sound = GetComponentInNode<Button>("Button_sound_home");


        // Each Image is the one on the button's own GameObject, which is the image the sprite
        // swaps change.
        _image_play = _button_play.GetComponent<Image>();
        _image_stage = _button_stage.GetComponent<Image>();
        _image_prop = _button_prop.GetComponent<Image>();
        _image_rate = _button_rate.GetComponent<Image>();
        _image_music = _button_music.GetComponent<Image>();
        _image_sound = _button_sound.GetComponent<Image>();
        _stage_effect = GetComponentInNode<RectTransform>("stage_effect").gameObject;
        _stage_effect.gameObject.SetActive(false);
        _prop_effect = GetComponentInNode<RectTransform>("prop_effect").gameObject;
        _prop_effect.gameObject.SetActive(false);

        _icon_position = GetComponentInNode<RectTransform>("IconPosition");
        // The red-point badge gets a fixed count of 1 here; RateButtonChange hides it again on
        // every Open.
        _freeGift_redpoint_img = GetComponentInNode<Image>("Image_redpoint").gameObject;
        _freeGift_redpoint_img.GetComponentInChildren<Text>().text = "1";

        _newEvent_img = GetComponentInNode<Image>("Image_newEvent").gameObject;
        _newEvent_img.gameObject.SetActive(false);
        // Listeners are added once here; RateButtonChange later replaces the rate button's
        // listener, and the others stay as wired.
        _button_play.onClick.AddListener(OnPlayClassic);
        _button_stage.onClick.AddListener(OnPlayStage);
        _button_prop.onClick.AddListener(OnPlayProp);
        _button_shop.onClick.AddListener(OnShop);
        _button_rate.onClick.AddListener(OnRate);
        _button_music.onClick.AddListener(OnMusic);
        _button_sound.onClick.AddListener(OnSound);
    }
    /// <summary>
    /// Looks up each Text under the badge and buttons on every call and fills it from the language
    /// table by numeric id, so it can be rerun whenever the language changes.
    /// </summary>
    public override void UpdateLanguage(SystemLanguage currentLanguage)
    {
        base.UpdateLanguage(currentLanguage);
        _newEvent_img.GetComponentInChildren<Text>().text = WTools.GetLanguageText(100003, currentLanguage);
        _button_play.GetComponentInChildren<Text>().text = WTools.GetLanguageText(100001, currentLanguage);
        _button_stage.GetComponentInChildren<Text>().text = WTools.GetLanguageText(100002, currentLanguage);
        _button_prop.GetComponentInChildren<Text>().text = WTools.GetLanguageText(100002, currentLanguage);
    }
    public override void Open(bool direct = false, params object[] args)
    {
        // Any volume above zero counts as on and exactly 0 shows the off sprite, which matches how
        // OnMusic and OnSound toggle between 0 and 1.
        if (WEntry.instance.GetManager<WAudioManager>().music_volume > 0f)
        {
            _image_music.sprite = _music_on;
        }
        else
        {
            _image_music.sprite = _music_off;
        }
        if (WEntry.instance.GetManager<WAudioManager>().effect_volume > 0f)
        {
            _image_sound.sprite = _sound_on;
        }
        else
        {
            _image_sound.sprite = _sound_off;
        }
        // Only the play button is passed, so SetButtonLayout takes its one-button branch: play
        // centred, logo at y 250, button list at y -250.
        List<RectTransform> rectTfs = new List<RectTransform>();
        rectTfs.Add(_play_rect);
        SetButtonLayout(rectTfs);
        RateButtonChange();
        // The manager call comes before base.Open, so it finishes its work before this panel's own
        // opening runs.
        WEntry.instance.GetManager<GameUIManager>().ClosePanel(new System.Type[] { this.GetType() }, true);
        base.Open(direct, args);
    }
    /// <summary>
    /// Stacks one to three buttons vertically around the panel centre and moves the logo and button
    /// list to fit. For example, three buttons land at y 140, 0 and -140, with the logo pushed up
    /// to 320 and the list down to -320. An empty list or more than three entries leaves every
    /// position unchanged, and rectTfs must not be null.
    /// </summary>
    public void SetButtonLayout(List<RectTransform> rectTfs)
    {
        if (rectTfs.Count == 1)
        {
            rectTfs[0].anchoredPosition = Vector2.zero;
            _logo_rect.anchoredPosition = new Vector2(0, 250);
            _buttonlist_rect.anchoredPosition=new Vector2(0,-250);

        }
        else if (rectTfs.Count == 2)
        {
            // Two buttons sit 70 above and below centre, 140 apart, with the logo and list at the
            // same 250 and -250 used for one button.
            rectTfs[0].anchoredPosition = new Vector2(0, 70);
            rectTfs[1].anchoredPosition = new Vector2(0, -70);
            _logo_rect.anchoredPosition = new Vector2(0, 250);
            _buttonlist_rect.anchoredPosition=new Vector2(0,-250);
        }
        else if (rectTfs.Count == 3)
        {
            rectTfs[0].anchoredPosition = new Vector2(0, 140);
            rectTfs[1].anchoredPosition = new Vector2(0, 0);
            rectTfs[2].anchoredPosition = new Vector2(0, -140);
            _logo_rect.anchoredPosition = new Vector2(0, 320);
            _buttonlist_rect.anchoredPosition=new Vector2(0,-320);
        }

    }
    /// <summary>
    /// Hides the item icon first so it does not stay visible after the panel closes.
    /// </summary>
    public override void Close(bool direct = false)
    {
        if (_itemIcon != null&&!_itemIcon.isDestroyed)
        {
            _itemIcon.HideIcon();
        }
        base.Close(direct);
    }
    protected override void OnPressBack()
    {
        base.OnPressBack();
        MagicSingleton<MagicSdk>.Instance.ShowExit();
    }
    /// <summary>
    /// Same pattern as OnPlayProp and OnPlayStage: click sound, close this panel, then open the
    /// target panel from the close callback; only the target panel type differs.
    /// </summary>
    private void OnPlayClassic()
    {
        WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.BUTTON_AUDIO);
        WEntry.instance.GetManager<GameUIManager>().ClosePanel(this.GetType(), false, obj =>
        {
            // 关闭动画动画结束之后打开，保证层次
            WEntry.instance.GetManager<GameUIManager>().OpenPanel<ChallengePanel>();
        });
    }
    private void OnPlayProp()
    {
        WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.BUTTON_AUDIO);
        WEntry.instance.GetManager<GameUIManager>().ClosePanel(this.GetType(), false, panel =>
        {
            // 关闭动画动画结束之后打开，保证层次
            WEntry.instance.GetManager<GameUIManager>().OpenPanel<GamePanel>();
        });
     }
    private void OnPlayStage()
    {
        WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.BUTTON_AUDIO);
       WEntry.instance.GetManager<GameUIManager>().ClosePanel(this.GetType(), false, obj =>
        {
            // 关闭动画动画结束之后打开，保证层次
            WEntry.instance.GetManager<GameUIManager>().OpenPanel<ChallengePanel>();
        });
    }
    /// <summary>
    /// Opens the shop on top without closing the home panel, then hides the item icon; HideIcon
    /// does nothing when no live icon is attached.
    /// </summary>
    private void OnShop()
    {
        WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.BUTTON_AUDIO);
        WEntry.instance.GetManager<GameUIManager>().OpenPanel<ShopPanel>();
        HideIcon();
    }
    private void OnRate()
    {
        WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.BUTTON_AUDIO);
        WEntry.instance.GetManager<GameUIManager>().OpenPanel<RatePanel>();
        HideIcon();
    }
    /// <summary>
    /// Toggles sound effects between fully off (0) and fully on (1). A volume such as 0.5 counts as
    /// on, so one press sets it to 0 and the next restores 1, not 0.5. The click sound is played
    /// before the change.
    /// </summary>
    private void OnSound()
    {
        WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.BUTTON_AUDIO);
        if (WEntry.instance.GetManager<WAudioManager>().effect_volume > 0f)
        {
            _image_sound.sprite = _sound_off;
            WEntry.instance.GetManager<WAudioManager>().effect_volume = 0f;
        }
        else
        {
            _image_sound.sprite = _sound_on;
            WEntry.instance.GetManager<WAudioManager>().effect_volume = 1f;
        }
    }
    /// <summary>
    /// Mirror of OnSound, using music_volume and the music sprites.
    /// </summary>
    private void OnMusic()
    {
        WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.BUTTON_AUDIO);
        if (WEntry.instance.GetManager<WAudioManager>().music_volume > 0f)
        {
            _image_music.sprite = _music_off;
            WEntry.instance.GetManager<WAudioManager>().music_volume = 0f;
        }
        else
        {
            _image_music.sprite = _music_on;
            WEntry.instance.GetManager<WAudioManager>().music_volume = 1f;
        }
    }
    private void OnFacebook()
    {
        WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.BUTTON_AUDIO);
        int reward = 0; EGiftType rewardType = EGiftType.Ball;
        MyTools.Easy2VerifyReward(10015, out reward, out rewardType);
        ButtonStyle button = new ButtonStyle(WTools.GetLanguageText(111003), new Color(45f/255,168f/255,1),WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.Game_Atlas, "img_facebook"));
        WEntry.instance.GetManager<GameUIManager>().OpenPanel<Celebration_panel>(false, null, new CelebrationArgs(rewardType, reward, WTools.GetLanguageText(111001), WTools.GetLanguageText(111002), () =>
        {
            DataRecord.IsClickFacebook = true;
            WEntry.instance.GetManager<GameUIManager>().OpenPanel<GiftTipsPanel>(true, null, new GiftTipsArgs(rewardType, reward, WTools.GetLanguageText(110001), WTools.GetLanguageText(110002)));
            MyTools.Easy2GetReward(rewardType, reward);
            Application.OpenURL("http://webappcallup.example/transfer.html?fbUrl=fb://page/0000000000000000&normalUrl=https://short.example/placeholder");
            MagicSDKUtil.MagicOnEvent(MyDefine.Facebook_btn);
            RateButtonChange();
        }, button));
    }
    /// <summary>
    /// Removing every listener before adding OnRate keeps exactly one handler on the rate button,
    /// even though Open calls this each time. It also hides the free-gift red point and the
    /// new-event badge and sets the star sprite.
    /// </summary>
    private void RateButtonChange()
    {
        _button_rate.onClick.RemoveAllListeners();
        _newEvent_img.gameObject.SetActive(false);
        _freeGift_redpoint_img.gameObject.SetActive(false);
        _image_rate.sprite = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.Game_Atlas, "btn_star_medium");
        _button_rate.onClick.AddListener(OnRate);
    }
    /// <summary>
    /// Shows the icon only when DataSingleton reports it is needed and a live icon exists;
    /// otherwise it does nothing.
    /// </summary>
    public void ShowIcon() {
        if (XFramework.XSingleton<DataSingleton>.Instance.IsNeed2ShowIcon() && _itemIcon != null&&!_itemIcon.isDestroyed) {
            _itemIcon.ShowIcon();
        }
    }
    public void HideIcon() {
        if (_itemIcon != null&&!_itemIcon.isDestroyed) {
            _itemIcon.HideIcon();
        }
    }
}
