/*
 * Runs the end-of-game panel. DoStart loads the sound and music on/off sprites from the game
 * atlas, finds the child text, image and icon nodes by name, and wires the five buttons to their
 * handlers, so it has to run before Open or any click. Open sets the toggle sprites from the
 * current audio volumes and captures the current scene as a GamingScene. It also hides both score
 * groups and, when DataSingleton asks for it, creates or reuses an item icon and fills it with
 * another game's icon. Replay and home close this panel first and act on the captured scene in the
 * close callback.
 */
using Com.Common;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using XFramework;

public class OverPanel : CPanel
{
    /// <summary>
    /// Both score groups start hidden in DoStart and are hidden again on every Open.
    /// </summary>
    private GameObject _newRecord_obj;
    private GameObject _gameOver_obj;

	private Text _text_recordScore;
    private Text _text_normalScore;
    private Text _text_title;
    private Text _text_checkPointTip;
    private Text _text_bestScore;
    private Text _text_best;
    private Image _image_sound_btn;
    private Image _image_music_btn;
    private Image _image_replay_btn;
    private Image _image_home_btn;
    private Image _image_rate_btn;

    private Sprite _sound_on;
    private Sprite _sound_off;
    private Sprite _music_on;
    private Sprite _music_off;

    private RectTransform _icon_position;
    /// <summary>
    /// Created on demand in Open and rebuilt when it is null or already destroyed. Every other use
    /// checks both conditions before touching it.
    /// </summary>
    private ItemIconComponent _itemIcon;

    /// <summary>
    /// Set on each Open from the scene manager. The replay and home callbacks call into it, so they
    /// rely on Open having run while a GamingScene was current.
    /// </summary>
    private GamingScene _currentGamingScene = null;
	
	public OverPanel() : base("over_panel") { }


    public override void DoStart()
    {
        base.DoStart();

        // The sprites are fetched once here. Open and the toggle handlers only swap between them.
        _sound_on = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.Game_Atlas, MyDefine.SOUND_ON);
        _sound_off = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.Game_Atlas, MyDefine.SOUND_OFF);
        _music_on = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.Game_Atlas, MyDefine.MUSIC_ON);
        _music_off = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.Game_Atlas, MyDefine.MUSIC_OFF);

        _newRecord_obj = GetComponentInNode<RectTransform>("NewRecordScore").gameObject;
        _gameOver_obj = GetComponentInNode<RectTransform>("GameOverScore").gameObject;
        _newRecord_obj.SetActive(false);
        _gameOver_obj.SetActive(false);
        _text_normalScore = GetComponentInNode<Text>("Text_normalscore");
        _text_recordScore = GetComponentInNode<Text>("Text_recordscore");
        _text_bestScore = GetComponentInNode<Text>("Text_Best_over");
        _text_best = GetComponentInNode<Text>("Text_BestTitle_over");
        _text_checkPointTip = GetComponentInNode<Text>("CheckPointTip");
        _text_title = GetComponentInNode<Text>("Text_title_over");

        _image_home_btn = GetComponentInNode<Image>("Button_home_over");
        _image_replay_btn = GetComponentInNode<Image>("Button_replay_over");
        _image_sound_btn = GetComponentInNode<Image>("Button_sound_over");
        _image_music_btn = GetComponentInNode<Image>("Button_music_over");
        _image_rate_btn = GetComponentInNode<Image>("Button_rate_over");
        _icon_position = GetComponentInNode<RectTransform>("IconPosition");

        // Listeners are attached only here, so the buttons respond only after DoStart has run.
        _image_replay_btn.GetComponent<Button>().onClick.AddListener(this.OnReplayAction);
        _image_home_btn.GetComponent<Button>().onClick.AddListener(this.OnHomeAction);
        _image_sound_btn.GetComponent<Button>().onClick.AddListener(this.OnSoundAction);
        _image_music_btn.GetComponent<Button>().onClick.AddListener(this.OnMusicAction);
        _image_rate_btn.GetComponent<Button>().onClick.AddListener(this.OnRateAction);
    }

    public override void UpdateLanguage(SystemLanguage currentLanguage)
    {
        base.UpdateLanguage(currentLanguage);
        // Appends ": " to the localized text fetched by id for the given language.
        _text_best.text = WTools.GetLanguageText(104001, currentLanguage) + ": ";
    }

    public override void Open(bool direct = false, params object[] args)
    {
        // Any volume above zero counts as on, so 0.3 shows the on sprite; only exactly 0 shows the
        // off sprite.
        if (WEntry.instance.GetManager<WAudioManager>().music_volume > 0)
        {
            _image_music_btn.sprite = _music_on;
        }
        else
        {
            _image_music_btn.sprite = _music_off;
        }

        if (WEntry.instance.GetManager<WAudioManager>().effect_volume > 0)
        {
            _image_sound_btn.sprite = _sound_on;
        }
        else
        {
            _image_sound_btn.sprite = _sound_off;
        }

        _currentGamingScene = WEntry.instance.GetManager<GameSceneManager>().currentScene as GamingScene;
        // Cleared on every open so a tip from an earlier round does not carry over.
        _text_checkPointTip.text = string.Empty;

        _newRecord_obj.SetActive(false);
        _gameOver_obj.SetActive(false);
        if (DataSingleton.Instance.IsNeed2ShowIcon())
        {
            // The icon component is reused across opens and rebuilt only after it has been
            // destroyed.
            if (_itemIcon == null || _itemIcon.isDestroyed)
            {
                _itemIcon = new ItemIconComponent(GetComponentInNode<RectTransform>(prefabName), 
                    _icon_position, IconType.overIcon);
            }

            // Counts each Open that shows the icon. The counter goes up before the icon content is
            // set.
            DataRecord.ShowIconTrack++;
            _itemIcon.ShowOtherGameIcon(MagicSDKUtil.GetInfo2OverIcon());
        }
        
        // Called last, after all content is prepared.
        base.Open(direct, args);
    }

    protected override void Opened()
    {
        base.Opened();
    }

    public override void Close(bool direct = false)
    {
        if (_itemIcon != null && !_itemIcon.isDestroyed)
        {
            _itemIcon.HideIcon();
        }

        base.Close(direct);
    }

    public override void DoDestroy()
    {
        if (_itemIcon != null && !_itemIcon.isDestroyed)
        {
            _itemIcon.DoDestroy();
        }

        base.DoDestroy();
    }

    protected override void OnPressBack()
    {
        base.OnPressBack();
        // Back press runs the base handling and then follows the same path as the home button.
        OnHomeAction();
    }

    public void OnReplayAction()
    {
        // Order matters: close this panel, then open GamePanel in its callback, then restart the
        // captured scene in GamePanel's callback. The restart therefore waits until GamePanel has
        // opened.
        WEntry.instance.GetManager<GameUIManager>().ClosePanel(GetType(), false,
            (WPanel obj) =>
            {
                WEntry.instance.GetManager<GameUIManager>().OpenPanel<GamePanel>(false,
                    (WPanel a) =>
                    {
                        _currentGamingScene.RestartGame();
                    });
            });
    }

    public void OnHomeAction()
    {
        WEntry.instance.GetManager<GameUIManager>().ClosePanel(GetType(), false,
                (WPanel panel) =>
                {
                    // Runs only after this panel has closed.
                    _currentGamingScene.BackToStagePanel();
                });
    }

    public void OnSoundAction()
    {
        WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.BUTTON_AUDIO);
        // The toggle flips between 0 and 1. Any nonzero volume, such as 0.5, goes to 0, and 0 goes
        // to 1 rather than back to the earlier level. The sprite changes together with the volume.
        if (WEntry.instance.GetManager<WAudioManager>().effect_volume > 0)
        {
            _image_sound_btn.sprite = _sound_off;
            WEntry.instance.GetManager<WAudioManager>().effect_volume = 0;
        }
        else
        {
            _image_sound_btn.sprite = _sound_on;
            WEntry.instance.GetManager<WAudioManager>().effect_volume = 1;
        }
    }

    public void OnMusicAction()
    {
        WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.BUTTON_AUDIO);
        if (WEntry.instance.GetManager<WAudioManager>().music_volume > 0)
        {
            _image_music_btn.sprite = _music_off;
            WEntry.instance.GetManager<WAudioManager>().music_volume = 0;
        }
        else
        {
            _image_music_btn.sprite = _music_on;
            WEntry.instance.GetManager<WAudioManager>().music_volume = 1;
        }
    }

    public void OnRateAction()
    {
        WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.BUTTON_AUDIO);
        // Opens RatePanel without closing this panel.
        WEntry.instance.GetManager<GameUIManager>().OpenPanel<RatePanel>();
    }
    
    void UnLockTips(string[] stringTexts)
    {
        // stringTexts needs at least three entries. Entries 0 and 1 fill the first two
        // TipsPanelArgs parameters, and entry 2 labels the single button. That button closes
        // OverPanel, then enters WLoadingState to load MainScene with MyDefine.EMPTY_SCENE_ID
        // toward GamingState, and opens HomePanel from the loading callback.
        TipsPanelArgs args = new TipsPanelArgs(
            stringTexts[0],
            stringTexts[1],
            new string[1] { stringTexts[2] },
            new System.Action[1] { () =>
            {
                WEntry.instance.GetManager<GameUIManager>().
                    ClosePanel<OverPanel>(false, (panel) =>
                    {
                        LoadingStateArgs lArgs = new LoadingStateArgs(WEntry.instance.GetLogic<MainSceneLoader>(),
                            new object[] { WEntry.instance.GetLogic<MainScene>(), MyDefine.EMPTY_SCENE_ID }, 
                            typeof(GamingState),
                            null,
                            (obj) =>
                            {
                                WEntry.instance.GetManager<GameUIManager>().OpenPanel<HomePanel>();
                            });
                        WEntry.instance.gameMachine.Enter<WLoadingState>(lArgs);
                    });
            } });
        // Fixed size for the centre button, 400 by 95.
        args.cen_btn_size = new Vector2(400, 95);
        WEntry.instance.GetManager<GameUIManager>().OpenPanel<TipsPanel>(false, null, args);
    }

    public void ShowIcon()
    {
        // Only re-shows an icon that already exists; creating one is left to Open.
        if (DataSingleton.Instance.IsNeed2ShowIcon() && 
            _itemIcon != null && !_itemIcon.isDestroyed)
        {
            _itemIcon.ShowIcon();
        }
    }

    public void HideIcon()
    {
        if (_itemIcon != null && !_itemIcon.isDestroyed)
        {
            _itemIcon.HideIcon();
        }
    }
}
