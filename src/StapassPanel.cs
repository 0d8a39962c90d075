/*
 * Shows the level-complete screen. Open keeps an int array: element 1 picks tier 1 to 3, which
 * sets the title, crown and star count. In tier 3, element 2 equal to 1 adds a coin reward. Opened
 * runs the SDK rate prompt and then Deal2ShowDiamondReward, which plays fireworks and reveals
 * stars through timed callbacks. Their ids are stored in _callback so Close can cancel them, and
 * Closed hides the stars. The coin text follows DataSingleton's coin event and, during the reward,
 * a frame-based count-up in DoUpdate.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;
using XFramework;

public class StapassPanel : CPanel
{
    /// <summary>
    /// Star images in display order. Deal2ShowDiamondReward turns on one, two or three of them by
    /// tier, and Closed turns all of them off.
    /// </summary>
    Image[] _img_stars = new Image[3];

    Text _text_title;

    Image _image_sound_btn;
    Image _image_music_btn;

    Image _image_home_btn;
    Image _image_replay_btn;

    Sprite _sound_on;
    Sprite _sound_off;
    Sprite _music_on;
    Sprite _music_off;

    Image _img_crown;

    Button _replay_btn;
    Button _next_btn;

    Image _img_bubble;
    Image _img_bubDiamond;

    Text _text_diaReward;
    Text _text_coins;

    Button _btn_openshop;

    RectTransform _icon_position;

    ItemIconComponent _itemIcon;

    GamingScene _currentGamingScene;

    /// <summary>
    /// Argument array from the most recent Open. Index 1 is always read, and index 2 is read in
    /// tier 3.
    /// </summary>
    int[] _openArgs;

    /// <summary>
    /// Ids returned by WCallBackManager.AddCallBack for the delayed star and reward steps. Close
    /// removes every slot, including slots that were never set during this showing.
    /// </summary>
    uint[] _callback = new uint[5];

    /// <summary>
    /// _lastDimondCount is the coin value currently shown during the count-up. _addDimondCounter is
    /// the number of +1 steps still to run, and -1 means no count-up is active.
    /// </summary>
    int _lastDimondCount;
    int _addDimondCounter = -1;

    public StapassPanel() : base("stapass_panel") { }

    public override void DoStart()
    {
        base.DoStart();
        _sound_on = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.Game_Atlas, MyDefine.SOUND_ON);
        _sound_off = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.Game_Atlas, MyDefine.SOUND_OFF);
        _music_on = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.Game_Atlas, MyDefine.MUSIC_ON);
        _music_off = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.Game_Atlas, MyDefine.MUSIC_OFF);

        _image_home_btn = GetComponentInNode<Image>("Button_home_over");
        _image_sound_btn = GetComponentInNode<Image>("Button_sound_over");
        _image_music_btn = GetComponentInNode<Image>("Button_music_over");
        _image_replay_btn = GetComponentInNode<Image>("Button_replay_over");

        _image_home_btn.GetComponent<Button>().onClick.AddListener(OnHomeAction);
        _image_sound_btn.GetComponent<Button>().onClick.AddListener(OnSoundAction);
        _image_music_btn.GetComponent<Button>().onClick.AddListener(OnMusicAction);

        _text_title = GetComponentInNode<Text>("Text_title");

        _replay_btn = GetComponentInNode<Button>("Button_replay_over");
        _next_btn = GetComponentInNode<Button>("Button_next_over");

        _img_crown = GetComponentInNode<Image>("Image_crown");
        _img_bubble = GetComponentInNode<Image>("Image_bubble");
        _img_bubDiamond = GetComponentInNode<Image>("Image_bubDiamond");

        _text_diaReward = GetComponentInNode<Text>("Text_diamond");
        _text_coins = GetComponentInNode<Text>("Text_coins");

        _btn_openshop = GetComponentInNode<Button>("Button_openshop");

        _img_stars[0] = GetComponentInNode<Image>("Image_star1");
        _img_stars[1] = GetComponentInNode<Image>("Image_star2");
        _img_stars[2] = GetComponentInNode<Image>("Image_star3");

        _icon_position = GetComponentInNode<RectTransform>("IconPosition");

        _btn_openshop.onClick.AddListener(OnOpenShop);
        _replay_btn.onClick.AddListener(OnReplayAction);
        _next_btn.onClick.AddListener(OnNextAction);

        // Subscribed once here and removed in DoDestroy. The handler only checks for a null text,
        // so the coin text keeps updating even while the panel is closed.
        XSingleton<DataSingleton>.Instance.onUpdateCoinText += OnUpdateCoins;
    }

    public override void UpdateLanguage(SystemLanguage currentLanguage)
    {
        base.UpdateLanguage(currentLanguage);
        _next_btn.GetComponentInChildren<Text>().text = WTools.GetLanguageText(100004, currentLanguage);
    }

    public override void Open(bool direct = false, params object[] args)
    {
        // When no int array is passed, _openArgs keeps the value from the previous open.
        if (args != null && args.Length > 0)
        {
            _openArgs = args[0] as int[];
        }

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

        // Cached so the button handlers act on the scene that was current at open time. The
        // as-cast leaves it null if that scene is not a GamingScene.
        _currentGamingScene = null;
        _currentGamingScene = WEntry.instance.GetManager<GameSceneManager>().currentScene as GamingScene;

        _text_coins.text = XSingleton<DataSingleton>.Instance.GameCoin.ToString();
        // The "+5" label matches the 5 coins added by the tier 3 reward.
        _text_diaReward.text = "+" + 5;

        // The bubble stays hidden until the reward sequence decides whether to show it.
        _img_bubble.gameObject.SetActive(false);

        // Index 1 is read without a length check, so any non-null array must have at least two
        // elements.
        if (_openArgs != null)
        {
            if (_openArgs[1] == 1)
            {
                _text_title.text = WTools.GetLanguageText(106006);
            }
            else if (_openArgs[1] == 2)
            {
                _text_title.text = WTools.GetLanguageText(106007);
            }
            else if (_openArgs[1] == 3)
            {
                _text_title.text = WTools.GetLanguageText(106008);
            }
        }

        // base.Open is called last, so all fields and texts are set before the panel's own open
        // runs.
        base.Open(direct, args);
    }

    protected override void Opened()
    {
        base.Opened();
        // The first argument is true when IsShowRateBoard is 1 or IsRate is set. If the SDK
        // invokes the callback, it marks the board as shown and opens RatePanel or StarRatePanel,
        // depending on MagicGetCheckCtrl.
        MagicSDKUtil.ShowRateBoard(DataRecord.IsShowRateBoard == 1 || DataRecord.IsRate, DataRecord.PlayStageTrack, () =>
        {
            Debug.Log("DataRecord.IsShowRateBoard before = " + DataRecord.IsShowRateBoard);
            DataRecord.IsShowRateBoard = 1;
            Debug.Log("DataRecord.IsShowRateBoard after = " + DataRecord.IsShowRateBoard);
            if (MagicSDKUtil.MagicGetCheckCtrl())
            {
                WEntry.instance.GetManager<GameUIManager>().OpenPanel<RatePanel>();
            }
            else
            {
                WEntry.instance.GetManager<GameUIManager>().OpenPanel<StarRatePanel>();
            }
        });

        // Resetting here keeps a count-up from an earlier showing from resuming before the new
        // sequence sets its own count.
        _addDimondCounter = -1;

        Deal2ShowDiamondReward();
    }

    public override void Close(bool direct = false)
    {
        if (_itemIcon != null && !_itemIcon.isDestroyed)
        {
            _itemIcon.HideIcon();
        }

        // Cancelling every pending id stops delayed star and reward steps from firing after the
        // panel has closed.
        for (int i = 0; i < _callback.Length; i++)
        {
            WEntry.instance.GetManager<WCallBackManager>().RemoveCallBack(_callback[i]);
        }
        _addDimondCounter = -1;
        base.Close(direct);
    }

    protected override void Closed()
    {
        // Hiding all three stars means the next showing starts with none lit, whatever tier came
        // before.
        for (int i = 0; i < _img_stars.Length; i++)
        {
            _img_stars[i].gameObject.SetActive(false);
        }
        base.Closed();
    }

    public override void DoUpdate()
    {
        base.DoUpdate();
        // The count advances one step every fifth frame. With a counter of 5, the text climbs from
        // N to N+5 over about 25 frames.
        if (_addDimondCounter > 0 && Time.frameCount % 5 == 0)
        {
            --_addDimondCounter;
            _lastDimondCount += 1;
            _text_coins.text = _lastDimondCount.ToString();
            if (_addDimondCounter <= 0)
            {
                _addDimondCounter = -1;
            }
        }
    }

    public override void DoDestroy()
    {
        if (_itemIcon != null && !_itemIcon.isDestroyed)
        {
            _itemIcon.DoDestroy();
        }

        // Pairs with the subscription in DoStart, so the singleton keeps no handler for a
        // destroyed panel.
        XSingleton<DataSingleton>.Instance.onUpdateCoinText -= OnUpdateCoins;
        base.DoDestroy();
    }

    void OnUpdateCoins(int coins)
    {
        if (_text_coins != null)
        {
            _text_coins.text = coins.ToString();
        }
    }

    public void OnReplayAction()
    {
        // The callbacks are nested: the game panel opens only after this panel closes, and the
        // restart runs once the game panel has opened.
        WEntry.instance.GetManager<GameUIManager>().ClosePanel(GetType(), false, (WPanel obj) =>
        {
            WEntry.instance.GetManager<GameUIManager>().OpenPanel<GamePanel>(false, (WPanel a) =>
            {
                _currentGamingScene.RestartGame();
            });
        });
    }

    public void OnNextAction()
    {
        WEntry.instance.GetManager<GameUIManager>().ClosePanel(GetType(), false, (WPanel obj) =>
        {
            int stageID = 0;
            if (_currentGamingScene.blockMgr != null)
            {
                // The finished level's sortIndex is used directly as a position in
                // levelInfoDataList. For example, sortIndex 3 starts the level stored at list
                // position 3. A zero, negative or out-of-range index leaves stageID at 0 and logs
                // an error.
                int index = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<LevelInfoSheetData>().GetRowData(_currentGamingScene.blockMgr.key).sortIndex;
                if (index > 0 && index < XSingleton<DataSingleton>.Instance.levelInfoDataList.Count)
                {
                    stageID = XSingleton<DataSingleton>.Instance.levelInfoDataList[index].key;
                }
                else
                {
                    Debug.LogError("为啥sortIndex 会小于等于0 , key = " + _currentGamingScene.blockMgr.key);
                }
            }
            else
            {
                // Without a block manager, the first level in the list is started.
                stageID = XSingleton<DataSingleton>.Instance.levelInfoDataList[0].key;
            }

            _currentGamingScene.StartGame(BlockMgrType.stageBlockMgr, stageID);

            WEntry.instance.GetManager<GameUIManager>().OpenPanel<GamePanel>();
        });
    }

    void OnOpenShop()
    {
        WEntry.instance.GetManager<GameUIManager>().OpenPanel<ShopPanel>();
    }

    public void OnHomeAction()
    {
        WEntry.instance.GetManager<GameUIManager>().ClosePanel(GetType(), false, (WPanel panel) =>
        {
            _currentGamingScene.BackToStagePanel();
        });
    }

    public void OnSoundAction()
    {
        WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.BUTTON_AUDIO);
        // Any positive volume switches to 0 with the off icon. Otherwise the volume becomes 1 and
        // the icon shows on.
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

    public void ShowIcon()
    {
        if (XSingleton<DataSingleton>.Instance.IsNeed2ShowIcon() && _itemIcon != null && !_itemIcon.isDestroyed)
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

    /// <summary>
    /// Input is disabled at the start. Each tier case re-enables it only at a set step. An array
    /// that is not exactly three elements, or a tier outside 1 to 3, leaves input disabled.
    /// </summary>
    void Deal2ShowDiamondReward()
    {
        canvasGroup.interactable = false;
        // The bubble and diamond start with the _2 sprites. Only tier 3 with the reward switches
        // them to the _1 sprites.
        _img_bubble.sprite = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.Game_Atlas, "img_bubble_2");
        _img_bubDiamond.sprite = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.Game_Atlas, "img_diamond_2");
        WEffect effect = new WEffect(MyDefine.FIREWORKS_EFFECT, null);
        effect.transform.parent = gameObject.transform;
        effect.transform.localScale = Vector3.one;
        // The fireworks are made a child of the panel, scaled to 1 and moved slightly along z.
        // They are then put on the UI layer and registered with the scene through AddEffect.
        effect.transform.localPosition = Vector3.forward * 1.0f;
        WTools.SetLayer(effect.transform.gameObject, MyDefine.LayerUI);
        _currentGamingScene.AddEffect(effect);
        // The star sequence needs exactly three elements; a shorter or longer array skips all
        // stars.
        if (_openArgs != null && _openArgs.Length == 3)
        {
            switch(_openArgs[1])
            {
                // Tier 1: one star and a copper crown, with input restored at once.
                case 1:
                    _img_bubble.gameObject.SetActive(true);
                    WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.GAMEOVER_AUDIO);
                    _img_crown.sprite = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.Game_Atlas, "crown_copper");
                    _img_stars[0].gameObject.SetActive(true);
                    WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.STARS_AUDIO);
                    canvasGroup.interactable = true;
                    break;
                // Tier 2: a silver crown, and a second star after 0.4 seconds. Input returns
                // together with that second star.
                case 2:
                    _img_bubble.gameObject.SetActive(true);
                    WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.GAMEOVER_AUDIO);
                    _img_crown.sprite = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.Game_Atlas, "crown_silver");
                    _img_stars[0].gameObject.SetActive(true);
                    WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.STARS_AUDIO);
                    _callback[0] = WEntry.instance.GetManager<WCallBackManager>().AddCallBack(0.4f, (args) =>
                    {
                        _img_stars[1].gameObject.SetActive(true);
                        WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.STARS_AUDIO);
                        canvasGroup.interactable = true;
                    });
                    break;
                case 3:
                    WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.NEWRECORD_AUDIO);

                    // Element 2 equal to 1 shows the bubble with the _1 sprites and later grants
                    // the coins. Any other value keeps the bubble hidden.
                    if (_openArgs[2] == 1)
                    {
                        _img_bubble.gameObject.SetActive(true);
                        _img_bubDiamond.sprite = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.Game_Atlas, "img_diamond_1");
                        _img_bubble.sprite = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.Game_Atlas, "img_bubble_1");
                    }
                    else
                    {
                        _img_bubble.gameObject.SetActive(false);
                    }

                    _img_crown.sprite = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.Game_Atlas, "crown_gold");
                    _img_stars[0].gameObject.SetActive(true);
                    WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.STARS_AUDIO);
                    // Stars appear at 0, 0.4 and 0.8 seconds after this point, and the reward step
                    // follows at 1.2 seconds.
                    _callback[0] = WEntry.instance.GetManager<WCallBackManager>().AddCallBack(0.4f, (args) =>
                    {
                        _img_stars[1].gameObject.SetActive(true);
                        WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.STARS_AUDIO);
                    });
                    _callback[1] = WEntry.instance.GetManager<WCallBackManager>().AddCallBack(0.8f, (args) =>
                    {
                        _img_stars[2].gameObject.SetActive(true);
                        WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.STARS_AUDIO);
                    });

                    if (_openArgs[2] == 1)
                    {
                        _callback[2] = WEntry.instance.GetManager<WCallBackManager>().AddCallBack(1.2f, (args) =>
                        {
                            WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.DIAMOND_AUDIO);
                            // The old total is captured before 5 is added, so DoUpdate can count
                            // up from it. The text is then set back to this old total after the
                            // increase.
                            _lastDimondCount = XSingleton<DataSingleton>.Instance.GameCoin;
                            _addDimondCounter = 5;
                            XSingleton<DataSingleton>.Instance.GameCoin += 5;
                            _text_coins.text = _lastDimondCount.ToString();
                            canvasGroup.interactable = true;
                        });
                    }
                    else
                    {
                        // Without the reward, input returns right away, before the two delayed
                        // stars appear.
                        canvasGroup.interactable = true;
                    }
                    break;
            }
        }
    }
}
