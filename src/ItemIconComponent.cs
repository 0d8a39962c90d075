/*
 * A pooled UI widget that shows a clickable icon in one of five display styles: either a still
 * image with an animator state and an optional particle effect, or a looping video. The
 * constructor finds its child nodes, sets up materials, render queues and the video player through
 * Deal2Icon, and leaves the button inactive until ShowOtherGameIcon picks a style. Showing and
 * hiding move the button on or off screen rather than toggling it. A click reads an
 * online-configured URL chosen by the icon type, opens it, and may grant a coin reward.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using UnityEngine.Animations;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins.Options;
public class ItemIconComponent : WPoolUIComponent
{
    private Button _icon_button;
    private Image _icon_image;
    private Image _bg_image;
    private Image _reward_image;

    /// <summary>
    /// Particle effects around the icon; Deal2Icon gives their mesh renderers render queues so one
    /// draws behind the icon image and the other in front.
    /// </summary>
    private GameObject _quan_effect;
    private GameObject _guang_effect;

    private VideoPlayer _videoPlayer;

    private Animator _icon_animator;

    private IconType _icon_type;

    private RectTransform _parentRect_panel;

    /// <summary>
    /// Construction order matters. Child nodes must be found before Deal2Icon touches their
    /// materials and the video player, and the button is deactivated last, so nothing shows until
    /// ShowOtherGameIcon is called.
    /// </summary>
    public ItemIconComponent(RectTransform parentRect_panel, RectTransform rectTf,IconType iconType) : base("item_icon_component",rectTf)
    {
        _icon_type = iconType;
        _parentRect_panel = parentRect_panel;
        _icon_button = GetComponentInNode<Button>("Button_icon");
        _icon_image = GetComponentInNode<Image>("Image_icon");
        // The icon sprite is fixed here; ShowOtherGameIcon only chooses how it is presented.
        _icon_image.sprite = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.Game_Atlas, "icon_otherGame");
        _reward_image = GetComponentInNode<Image>("Image_reward");
        _reward_image.gameObject.SetActive(false);
        _bg_image = GetComponentInNode<Image>("Image_bg");

        _videoPlayer = GetComponentInNode<VideoPlayer>("VideoPlayer_icon");

        _guang_effect = GetComponentInNode<RectTransform>("guang_effect").gameObject;
        _quan_effect = GetComponentInNode<RectTransform>("quan_effect").gameObject;

        // The animator on the button selects the display style through its integer parameter
        // aState; ShowOtherGameIcon checks it for null before setting it.
        _icon_animator = GetComponentInNode<Animator>("Button_icon");

        _icon_button.onClick.AddListener(OnClickIcon);
        Deal2Icon();

        _icon_button.gameObject.SetActive(false);
    }
    public override void DoDestroy()
    {
        base.DoDestroy();
        _icon_button.gameObject.SetActive(false);
        // The render texture made in Deal2Icon is released with the component.
        _videoPlayer.targetTexture.Release();
    }
    /// <summary>
    /// Subscribed to prepareCompleted in Deal2Icon, so the video starts only after the player
    /// finishes preparing, which ShowOtherGameIcon triggers for style 5.
    /// </summary>
    private void Prepared(VideoPlayer player)
    {

        player.Play();
    }
    /// <summary>
    /// The online parameter holds config text, and the URL is pulled from it by a key chosen from
    /// the icon type; an icon type other than homeIcon or overIcon leaves the URL empty.
    /// </summary>
    private void OnClickIcon() {
        string url = string.Empty;
        string eventId = string.Empty;
        string iconJsonString = MagicSDKUtil.MagicGetOnlineParam("in_game_url");
        switch (_icon_type)
        {
            case IconType.homeIcon:
                url = MagicSDKUtil.ParseUMengOnlineConfig(iconJsonString,"guide_icon_url_home");
                eventId = MyDefine.Guide_btn_home;
                break;
            case IconType.overIcon:
                url = MagicSDKUtil.ParseUMengOnlineConfig(iconJsonString, "guide_icon_url_result");
                eventId = MyDefine.Guide_btn_result;
                break;
        }
		Debug.Log("url = "+url);
        // With an empty URL nothing opens and no reward or count change happens, but the icon is
        // still hidden below.
        if (!string.IsNullOrEmpty(url))
        {
            Application.OpenURL(url);
            MagicSDKUtil.MagicOnEvent(eventId);
            // When DataSingleton says the reward is due, 50 coins are added and a gift tip panel
            // shows the same amount.
            if (XFramework.XSingleton<DataSingleton>.Instance.IsNeed2GetIconReward())
            {
                XFramework.XSingleton<DataSingleton>.Instance.GameCoin += 50;
                WEntry.instance.GetManager<GameUIManager>().OpenPanel<GiftTipsPanel>(true, null, new GiftTipsArgs(EGiftType.Coin, 50, WTools.GetLanguageText(110001), WTools.GetLanguageText(110002)));
            }
            // Counted only when a URL was opened.
            DataRecord.ClickIconTrack += 1;
        }
		HideIcon();
    }
    /// <summary>
    /// Both effects and the reward badge are reset first, so each call starts from a known state.
    /// Styles 1 to 4 show the still image with animator states Up, Band or Scale; 3 also turns on
    /// guang_effect and 4 turns on quan_effect. Style 5 swaps the image for the video and starts
    /// preparing it. For example, type 4 turns on quan_effect and sets aState to State_Scale. Any
    /// other value deactivates the button.
    /// </summary>
    public void ShowOtherGameIcon(int type) {
        _guang_effect.SetActive(false);
        _quan_effect.SetActive(false);
        if (XFramework.XSingleton<DataSingleton>.Instance.IsNeed2GetIconReward())
        {
            _reward_image.gameObject.SetActive(true);
        }
        else
        {
            _reward_image.gameObject.SetActive(false);
        }
        switch (type) {
            case 1:
                _videoPlayer.gameObject.SetActive(false);
                _icon_image.gameObject.SetActive(true);
                _icon_button.gameObject.SetActive(true);
                if (_icon_animator != null)
                {
                    _icon_animator.SetInteger("aState", (int)EIconState.State_Up);
                }
                break;
            case 2:
                _videoPlayer.gameObject.SetActive(false);
                _icon_image.gameObject.SetActive(true);
                _icon_button.gameObject.SetActive(true);
                if (_icon_animator != null)
                {
                    _icon_animator.SetInteger("aState", (int)EIconState.State_Band);
                }

                break;
            case 3:
                _videoPlayer.gameObject.SetActive(false);
                _icon_image.gameObject.SetActive(true);
                _guang_effect.SetActive(true);
                _icon_button.gameObject.SetActive(true);
                if (_icon_animator != null)
                {
                    _icon_animator.SetInteger("aState", (int)EIconState.State_Scale);
                }
                break;
            case 4:
                _videoPlayer.gameObject.SetActive(false);
                _icon_image.gameObject.SetActive(true);
                _quan_effect.SetActive(true);
                _icon_button.gameObject.SetActive(true);
                if (_icon_animator != null)
                {
                    _icon_animator.SetInteger("aState", (int)EIconState.State_Scale);
                }
                break;
            case 5:
                _videoPlayer.gameObject.SetActive(true);
                _videoPlayer.Prepare();
                _icon_image.gameObject.SetActive(false);
                _icon_button.gameObject.SetActive(true);
                if (_icon_animator != null)
                {
                    _icon_animator.SetInteger("aState", (int)EIconState.State_Scale);
                }
                break;
            default:
                _icon_button.gameObject.SetActive(false);
                break;
        }
        // ShowIcon only resets the position, so for an unknown type the button stays inactive even
        // after this call.
        ShowIcon();
    }
    /// <summary>
    /// Moves the button 10000 units left in local space instead of deactivating it. This keeps the
    /// active state chosen by ShowOtherGameIcon, and ShowIcon brings the button back by resetting
    /// the position to zero.
    /// </summary>
    public void HideIcon() {
        _icon_button.gameObject.transform.localPosition = Vector3.left * 10000f;
    }
    public void ShowIcon() {
        _icon_button.gameObject.transform.localPosition = Vector3.zero;
    }
    private void Deal2Icon() {
        // An Image's material is shared (the default UI material when none is set), so this Image
        // gets its own copy before the render queue changes, and other images are not affected.
        _icon_image.material = new Material(_icon_image.material);
        Material mat = _icon_image.material;
        // 3010 sits between the quan_effect children at 3005 and the guang_effect children at
        // 3015. Queues draw in ascending order, so quan_effect renders behind the icon image and
        // guang_effect in front.
        mat.renderQueue = 3010;

        _quan_effect.layer = MyDefine.LayerUI; // layer为5才是影响UI
        for (int i = 0,iMax= _quan_effect.transform.childCount;i<iMax;i++)
        {
            GameObject child = _quan_effect.transform.GetChild(i).gameObject;
            child.layer = MyDefine.LayerUI;
            // Reading MeshRenderer.material gives this renderer its own material instance, so the
            // queue change does not touch the shared asset.
            Material mat2 = child.GetComponent<MeshRenderer>().material;
            if (mat2 == null)
            {
                Debug.Log("mat == null");
            }
            else
            {
                mat2.renderQueue = 3005;
            }
        }

        _guang_effect.layer = MyDefine.LayerUI;
        for (int i = 0, iMax = _guang_effect.transform.childCount; i < iMax; i++)
        {
            GameObject child = _guang_effect.transform.GetChild(i).gameObject;
            child.layer = MyDefine.LayerUI;
            Material mat2 = child.GetComponent<MeshRenderer>().material;
            if (mat2 == null)
            {
                Debug.Log("mat == null");
            }
            else
            {
                mat2.renderQueue = 3015;
            }
        }


        // A 256x256 texture with no depth buffer; it is both what the RawImage shows and what the
        // video player renders into.
        RenderTexture rt = new RenderTexture(256, 256, 0);
        _videoPlayer.GetComponent<RawImage>().texture = rt;

        // The clip is played by URL from the StreamingAssets folder rather than from an imported
        // VideoClip.
        string iconPath = Application.streamingAssetsPath + "/icon_snake_2.mp4";
        Debug.Log(iconPath);
        _videoPlayer.url = iconPath;
        _videoPlayer.source = VideoSource.Url;
        _videoPlayer.renderMode = VideoRenderMode.RenderTexture;
        _videoPlayer.targetTexture = rt;
        // Looping and stretching are set once here. Playback waits for Prepare, which
        // ShowOtherGameIcon calls for style 5, and then for the Prepared handler.
        _videoPlayer.isLooping = true;
        _videoPlayer.aspectRatio = VideoAspectRatio.Stretch;
        _videoPlayer.prepareCompleted += Prepared;
    }
}
