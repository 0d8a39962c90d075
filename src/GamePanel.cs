/*
 * Runs the in-game HUD on top of the current GamingScene. DoStart finds the widgets by node name,
 * wires buttons and the touch area, and subscribes to DataSingleton's coin-text event. Open binds
 * to the scene, which must already be current: it fills level info from LevelInfoSheetData, sizes
 * the play area and the bars, resets score and stars, and subscribes to the scene's events. The
 * scene then drives the HUD through those events. Close unsubscribes, restores Time.timeScale and
 * destroys pending cost animations. The helper buttons spend coins and queue CostCoinsComponent
 * animations, which DoUpdate ticks and prunes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using XFramework;

public class GamePanel : CPanel
  {
    private const float AnimTime = 0.5f;
    private RectTransform _rectTf_gameworld;
    private RectTransform _rectTf_topPanel;
    private RectTransform _rectTf_downPanel;
    private Text _text_score;
    private Text _text_bestScore;
    private Image _image_stepHeart;
    private Text _text_ballsStepNumber;
    private Image _image_noStep;
    private Text _text_ballCount;
    private Text _text_coins;
    private Text _text_frame;
    private Text _text_config;
    private Button _btn_pause;
    private Button _btn_addSpeed;
    private Button _btn_touchArea;
    private Animation _anim_checkPoint;
    private GameObject _obj_guidehelp;
    /// <summary>
    /// Set to true on each Open. While true, OnAddSpeedControll copies the scene's speed into
    /// Time.timeScale, and OnAddSpeed and OnNormalSpeed do nothing.
    /// </summary>
    private bool isAutoAddSpeed;
    private Image _img_staProgress;
    /// <summary>
    /// Star icons for the three score thresholds. Open sets each to _star_2, and OnChangeScore
    /// switches them to _star_1 as fillCount passes each threshold.
    /// </summary>
    private Image[] _img_stars = new Image[3];
    private Text _text_staScore;
    private Text _text_staSort;
    private Text _text_remainRows;
    private Sprite _star_1;
    private Sprite _star_2;
    private Button _btn_downball;
    private Button _btn_addballs;
    private Button _btn_backstep;
    private Button _btn_hitblocks;
    private Button _btn_openshop;
    private GamingScene _currentGamingScene;
    /// <summary>
    /// Cost animations owned by this panel. DoUpdate drops destroyed entries and Close destroys the
    /// live ones.
    /// </summary>
    private List<CostCoinsComponent> _costCompList = new List<CostCoinsComponent>();
    /// <summary>
    /// Prefix for the best-score label. UpdateLanguage replaces it with localized text.
    /// </summary>
    protected string BEST = "BEST: ";

    public GamePanel()
      : base("game_panel")
    {
    }

    public override void DoStart()
    {
      base.DoStart();
      this._star_1 = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.Game_Atlas, "score_star_1");
      this._star_2 = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.Game_Atlas, "score_star_2");
      this._rectTf_gameworld = this.GetComponentInNode<RectTransform>("GameWorld");
      // This Button serves only as the target of the pointer up and down listeners below, not of
      // onClick.
      this._btn_touchArea = this._rectTf_gameworld.GetComponent<Button>();
      this._rectTf_topPanel = this.GetComponentInNode<RectTransform>("TopBackGround");
      this._rectTf_downPanel = this.GetComponentInNode<RectTransform>("DownBackGround");
      this._text_score = this.GetComponentInNode<Text>("Text_Score");
      this._text_bestScore = this.GetComponentInNode<Text>("Text_bestscore_game");
      this._image_stepHeart = this.GetComponentInNode<Image>("Image_stepHeart");
      this._text_ballsStepNumber = this.GetComponentInNode<Text>("Text_stepNumber");
      this._image_noStep = this.GetComponentInNode<Image>("Image_noStep");
      this._text_coins = this.GetComponentInNode<Text>("Text_coins");
      this._text_ballCount = this.GetComponentInNode<Text>("Text_ballCount");
      this._text_frame = this.GetComponentInNode<Text>("Text_Frame");
      this._text_frame.gameObject.SetActive(false);
      this._text_frame.color = Color.white;
      this._btn_pause = this.GetComponentInNode<Button>("Button_pause");
      this._btn_addSpeed = this.GetComponentInNode<Button>("Button_addSpeed_game");
      this._anim_checkPoint = this.GetComponentInNode<Animation>("Image_checkpoint_game");
      this._obj_guidehelp = this.GetComponentInNode<RectTransform>("GuideHelp").gameObject;
      this._obj_guidehelp.SetActive(false);
      this._text_config = this.GetComponentInNode<Text>("Text_config_game");
      this._text_config.gameObject.SetActive(true);
      this._btn_openshop = this.GetComponentInNode<Button>("Button_openshop");
      this._img_staProgress = this.GetComponentInNode<Image>("Image_progress");
      this._img_stars[0] = this.GetComponentInNode<Image>("Image_star1");
      this._img_stars[1] = this.GetComponentInNode<Image>("Image_star2");
      this._img_stars[2] = this.GetComponentInNode<Image>("Image_star3");
      this._text_staSort = this.GetComponentInNode<Text>("Text_stasortindex");
      this._text_staScore = this.GetComponentInNode<Text>("Text_stascore");
      this._text_remainRows = this.GetComponentInNode<Text>("Text_remainTips");
      this._btn_downball = this.GetComponentInNode<Button>("Button_downball");
      this._btn_addballs = this.GetComponentInNode<Button>("Button_addballs");
      // The three helper buttons all show a price of 30, matching the 30 coins that their click
      // handlers charge.
      this._btn_addballs.GetComponentInChildren<Text>().text = DataRecord.ADDBALL_DIAMOND.ToString();
      this._btn_hitblocks = this.GetComponentInNode<Button>("Button_hitblocks");
      this._btn_hitblocks.GetComponentInChildren<Text>().text = DataRecord.HITBLOCK_DIAMOND.ToString();
      this._btn_backstep = this.GetComponentInNode<Button>("Button_backstep");
      this._btn_backstep.GetComponentInChildren<Text>().text = DataRecord.BACKSTEP_DIAMOND.ToString();
      this._btn_pause.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnPause));
      this._btn_openshop.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnOpenShop));
      this._btn_downball.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnDownBall));
      this._btn_addballs.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnAddTempBalls));
      this._btn_hitblocks.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnHitBlocks));
      this._btn_backstep.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnBackStep));
      // Pointer down lets the scene take touch input and pointer up stops it, so input is accepted
      // only while the play area is pressed.
      WEventTriggerListener.Get(this._btn_touchArea.gameObject).onUp = new WEventTriggerListener.VoidDelegate(this.OnTouchUp);
      WEventTriggerListener.Get(this._btn_touchArea.gameObject).onDown = new WEventTriggerListener.VoidDelegate(this.OnTouchDown);
      // Added once here and removed only in DoDestroy, so it stays across Open and Close cycles.
      // OnUpdateCoins therefore checks that the Text still exists.
      XSingleton<DataSingleton>.Instance.onUpdateCoinText += new Action<int>(this.OnUpdateCoins);
    }

    public override void UpdateLanguage(SystemLanguage currentLanguage)
    {
      base.UpdateLanguage(currentLanguage);
      this.BEST = WTools.GetLanguageText(Language.ID.BEST, new object[0]) + ": ";
      this._text_bestScore.text = this.BEST + 0;
    }

    public override void Open(bool direct = false, params object[] args)
    {
      MagicSDKUtil.ShowBannerAD(DataRecord.IsShowRateBoard == 1 || DataRecord.IsRate, DataRecord.PlayStageTrack);
      this.isAutoAddSpeed = true;
      this._currentGamingScene = null;
      this._currentGamingScene = WEntry.instance.GetManager<GameSceneManager>().currentScene as GamingScene;
      if (this._currentGamingScene == null)
        Debug.LogError("获取gamingscene失败！");
      // The level row is looked up by the scene's blockMgr.key. The same lookup supplies the
      // starting ball count on the next lines.
      this._text_staSort.text = WTools.GetLanguageText(Language.ID.CurrentSort, new object[0]) + WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<LevelInfoSheetData>(string.Empty).GetRowData(this._currentGamingScene.blockMgr.key).sortIndex;
      // Puts the ball-count label back at the origin. OnBallPositionChange later moves it sideways
      // after the ball.
      this._text_ballCount.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f, 0.0f);
      this._text_ballCount.text = "X" + WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<LevelInfoSheetData>(string.Empty).GetRowData(this._currentGamingScene.blockMgr.key).ballCount;
      this._text_staScore.text = "0";
      Rect rect = this.GetComponentInNode<RectTransform>(this.prefabName).rect;
      // Converts the scene's UI_Rect.y from screen pixels to canvas units. For example, a canvas
      // 1280 tall on a 1920-pixel screen with UI_Rect.y 1200 gives 1200 * (1280 / 1920) = 800.
      this._rectTf_gameworld.sizeDelta = new Vector2(rect.width, this._currentGamingScene.UI_Rect.y * (rect.height / Screen.height));
      // The leftover height is split between the two bars, and the bottom bar gets 20 units more.
      // With 1280 - 800 = 480 left over, the top bar is 230 and the bottom bar is 250.
      this._rectTf_topPanel.sizeDelta = new Vector2(this._rectTf_gameworld.sizeDelta.x, (rect.height - this._rectTf_gameworld.sizeDelta.y) / 2f - 10f);
      this._rectTf_downPanel.sizeDelta = new Vector2(this._rectTf_gameworld.sizeDelta.x, (rect.height - this._rectTf_gameworld.sizeDelta.y) / 2f + 10f);
      this._text_coins.text = XSingleton<DataSingleton>.Instance.GameCoin.ToString();
      this._img_staProgress.fillAmount = 0.0f;
      for (int index = 0; index < this._img_stars.Length; ++index)
        this._img_stars[index].sprite = this._star_2;
      this.Deal2SetObjsActive();
      // Subscribes to the scene before base.Open, so the scene's first UI push already reaches
      // these handlers.
      this.Deal2GamingAction();
      WEntry.instance.GetManager<GameUIManager>().ClosePanel(new Type[] { this.GetType() }, true);
      base.Open(direct, args);
    }

    protected override void Opened()
    {
      base.Opened();
      // The touch guide appears only while PlayStageTrack is zero or less. The first touch-down
      // hides it.
      if (DataRecord.PlayStageTrack <= 0)
        this._obj_guidehelp.SetActive(true);
      else
        this._obj_guidehelp.SetActive(false);
    }

    public override void Close(bool direct = false)
    {
      MagicSDKUtil.MagicHideBanner();
      this._obj_guidehelp.SetActive(false);
      this.Deal2RemoveAction();
      // Puts the time scale back to 1, since OnAddSpeedControll may have left it at 2 or 4.
      Time.timeScale = 1f;
      this._text_ballCount.text = string.Empty;
      this._currentGamingScene = null;
      // The list is not cleared here. Destroyed entries are removed the next time DoUpdate runs.
      int index = 0;
      for (int count = this._costCompList.Count; index < count; ++index)
      {
        if (this._costCompList[index] != null && !this._costCompList[index].isDestroyed)
          this._costCompList[index].DoDestroy();
      }
      base.Close(direct);
    }

    public override void DoUpdate()
    {
      base.DoUpdate();
      // When an entry is removed, both index and count go down by one, so the entry that moves
      // into the freed slot is still checked. For example, with count 3, removing index 1 makes
      // index 0, the loop raises it to 1, and the former third entry is checked with count now 2.
      int index = 0;
      for (int count = this._costCompList.Count; index < count; ++index)
      {
        if (this._costCompList[index] != null && !this._costCompList[index].isDestroyed)
        {
          this._costCompList[index].DoUpdate();
        }
        else
        {
          this._costCompList.RemoveAt(index);
          --index;
          --count;
        }
      }
    }

    public override void DoDestroy()
    {
      XSingleton<DataSingleton>.Instance.onUpdateCoinText -= new Action<int>(this.OnUpdateCoins);
      base.DoDestroy();
    }

    protected override void OnPressBack()
    {
      base.OnPressBack();
      this.OnPause();
    }

    private void OnUpdateCoins(int coins)
    {
      // A destroyed Unity Text converts to false, which keeps this handler from writing to a
      // destroyed label.
      if (!this._text_coins)
        return;
      this._text_coins.text = coins.ToString();
    }

    private void OnChangeConfig(int config_1, string config_2)
    {
      // Shows one more than config_1. A config_1 of 4 shows 5 at size 30 in rich text, and a value
      // of -1 or less clears the label.
      int remainRows = config_1 + 1;
      if (remainRows <= 0)
        this._text_remainRows.text = string.Empty;
      else
        this._text_remainRows.text = WTools.GetLanguageText(Language.ID.Remain_Rows, "<size=30>" + remainRows + "</size>");
    }

    private void OnChangeScore(int score, float fillCount)
    {
      // Negative scores are ignored, so the text, the bar and the stars keep their last values.
      if (score < 0)
        return;
      this._text_staScore.text = score.ToString();
      this._img_staProgress.fillAmount = fillCount;
      // The first star lights on any update with a non-negative fill, the second at
      // MyDefine.TwoStarsRate, and the third only when the bar is full at 1.0. A star that is
      // already lit is not assigned again.
      if (fillCount >= 0.0 && this._img_stars[0].sprite != this._star_1)
        this._img_stars[0].sprite = this._star_1;
      if (fillCount >= MyDefine.TwoStarsRate && this._img_stars[1].sprite != this._star_1)
        this._img_stars[1].sprite = this._star_1;
      // Returns when the fill is below 1.0 or the third star is already lit. Otherwise the third
      // star is lit.
      if (fillCount < 1.0 || !(this._img_stars[2].sprite != this._star_1))
        return;
      this._img_stars[2].sprite = this._star_1;
    }

    private void OnBallPositionChange(float ballCount, Vector2 pos)
    {
      if (this._text_ballCount == null)
        return;
      // A count of zero or less hides the label instead of showing "X0".
      if (ballCount <= 0.0)
        this._text_ballCount.text = string.Empty;
      else
        this._text_ballCount.text = "X" + ballCount;
      Vector2 localPoint;
      // Maps the ball's world position to a screen point with the gaming camera, then into canvas
      // space with the UI camera. If that mapping fails, the text still changes but the label
      // stays where it was.
      if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(WEntry.instance.GetManager<GameUIManager>().canvas.transform as RectTransform, this._currentGamingScene.gamingCamera.camera.WorldToScreenPoint(new Vector3(pos.x, pos.y, 0.0f)), WEntry.instance.GetManager<GameUIManager>().camera, out localPoint))
        return;
      // Only the x position follows the ball. The label keeps its vertical anchor at 0.
      localPoint.y = 0.0f;
      this._text_ballCount.GetComponent<RectTransform>().anchoredPosition = localPoint;
    }

    private void OnAddSpeedControll(int speed)
    {
      // Speeds 2 and 4 show the speed button and, in auto mode, become the time scale. Any other
      // value resets the time scale to 1 and hides the button, even when auto mode is off.
      if (this.isAutoAddSpeed)
        Time.timeScale = speed;
      switch (speed)
      {
        case 2:
          if (!this._btn_addSpeed.gameObject.activeSelf)
          {
            this._btn_addSpeed.gameObject.SetActive(true);
            break;
          }
          break;
        case 4:
          if (!this._btn_addSpeed.gameObject.activeSelf)
          {
            this._btn_addSpeed.gameObject.SetActive(true);
            break;
          }
          break;
        default:
          Time.timeScale = 1f;
          this._btn_addSpeed.gameObject.SetActive(false);
          break;
      }
      Debug.Log("Time.timeScale = " + Time.timeScale);
    }

    private void OnShowRecycleButton(bool isShooting, bool[] enableArray)
    {
      // While balls are in flight, the recall and back-step buttons are shown. After recall, the
      // add-balls and hit-blocks buttons are shown instead.
      if (isShooting)
      {
        this._btn_downball.gameObject.SetActive(true);
        this._btn_backstep.gameObject.SetActive(true);
        this._btn_backstep.interactable = true;
        this._btn_addballs.gameObject.SetActive(false);
        this._btn_hitblocks.gameObject.SetActive(false);
        Debug.Log("发射");
      }
      else
      {
        this._btn_downball.gameObject.SetActive(false);
        this._btn_backstep.gameObject.SetActive(false);
        this._btn_addballs.gameObject.SetActive(true);
        this._btn_addballs.interactable = true;
        this._btn_hitblocks.gameObject.SetActive(true);
        this._btn_hitblocks.interactable = true;
        Debug.Log("回收完毕");
      }
      // An array of exactly three values then sets interactable for back-step, add-balls and
      // hit-blocks, in that order, hidden buttons included. Any other length, or null, is ignored.
      if (enableArray == null || enableArray.Length != 3)
        return;
      this._btn_backstep.interactable = enableArray[0];
      this._btn_addballs.interactable = enableArray[1];
      this._btn_hitblocks.interactable = enableArray[2];
    }

    private void OnCheckPoint(int score)
    {
      // Does not restart the checkpoint animation while it is still playing.
      if (this._anim_checkPoint.isPlaying)
        return;
      this._anim_checkPoint.Play();
    }

    private void OnChangeCoins(int coins)
    {
      this._text_coins.text = coins.ToString();
    }

    private void OnPause()
    {
      WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.BUTTON_AUDIO);
      WEntry.instance.GetManager<GameUIManager>().OpenPanel<PausePanel>(false, null, new object[0]);
    }

    private void OnOpenShop()
    {
      WEntry.instance.GetManager<GameUIManager>().OpenPanel<ShopPanel>(false, null, new object[0]);
    }

    private void OnDownBall()
    {
      WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.COLLECTED_AUDIO);
      this._currentGamingScene.Deal2RecycleAllBalls();
    }

    private void OnAddTempBalls()
    {
      // When CostCoins refuses the charge, nothing else happens. If it succeeds but the scene
      // rejects AddTempBalls, the same amount is added back to GameCoin and no cost animation is
      // shown.
      if (!XSingleton<DataSingleton>.Instance.CostCoins(DataRecord.ADDBALL_DIAMOND))
        return;
      if (this._currentGamingScene.AddTempBalls(50, 1))
        this._costCompList.Add(new CostCoinsComponent(DataRecord.ADDBALL_DIAMOND, this._btn_addballs.GetComponent<RectTransform>(), true));
      else
        XSingleton<DataSingleton>.Instance.GameCoin += DataRecord.ADDBALL_DIAMOND;
      // The button is disabled whether or not the balls were added. OnShowRecycleButton enables it
      // again.
      this._btn_addballs.interactable = false;
      MagicSDKUtil.MagicOnEvent(MyDefine.UmengADDBALL);
    }

    private void OnBackStep()
    {
      if (!XSingleton<DataSingleton>.Instance.CostCoins(DataRecord.BACKSTEP_DIAMOND))
        return;
      // The coins are charged before the step is undone. The button is then disabled, and a
      // callback enables it again after 1 second.
      this._costCompList.Add(new CostCoinsComponent(DataRecord.BACKSTEP_DIAMOND, this._btn_backstep.GetComponent<RectTransform>(), true));
      this._currentGamingScene.Back2LastStep();
      MagicSDKUtil.MagicOnEvent(MyDefine.UmengBACKSTEP);
      this._btn_backstep.interactable = false;
      WEntry.instance.GetManager<WCallBackManager>().AddCallBack(1f, new RegisterEvent(args => this._btn_backstep.interactable = true), new object[0]);
    }

    private void OnHitBlocks()
    {
      if (!XSingleton<DataSingleton>.Instance.CostCoins(DataRecord.HITBLOCK_DIAMOND))
        return;
      this._costCompList.Add(new CostCoinsComponent(DataRecord.HITBLOCK_DIAMOND, this._btn_hitblocks.GetComponent<RectTransform>(), true));
      this._currentGamingScene.HitAllBlock(35f);
      MagicSDKUtil.MagicOnEvent(MyDefine.UmengHITBLOCKS);
      this._btn_hitblocks.interactable = false;
      // Enables the button again after 0.3 seconds, so the charge cannot be triggered again
      // straight away.
      WEntry.instance.GetManager<WCallBackManager>().AddCallBack(0.3f, new RegisterEvent(args => this._btn_hitblocks.interactable = true), new object[0]);
    }

    private void OnTouchUp(GameObject obj)
    {
      this._currentGamingScene.canTouch = false;
    }

    private void OnTouchDown(GameObject obj)
    {
      this._currentGamingScene.canTouch = true;
      if (!this._obj_guidehelp.activeSelf)
        return;
      this._obj_guidehelp.SetActive(false);
    }

    private void OnAddSpeed(GameObject obj)
    {
      // Manual speed-up applies only when automatic speed control is off.
      if (this.isAutoAddSpeed)
        return;
      Time.timeScale = 2f;
    }

    private void OnNormalSpeed(GameObject obj)
    {
      if (this.isAutoAddSpeed)
        return;
      Time.timeScale = 1f;
    }

    private void Deal2GamingAction()
    {
      this._currentGamingScene.onChangeScore += new Action<int, float>(this.OnChangeScore);
      this._currentGamingScene.onBallCountChange += new Action<float, Vector2>(this.OnBallPositionChange);
      this._currentGamingScene.onAddSpeedControll += new Action<int>(this.OnAddSpeedControll);
      this._currentGamingScene.onShowRecycleButton += new Action<bool, bool[]>(this.OnShowRecycleButton);
      this._currentGamingScene.onCheckPoint += new Action<int>(this.OnCheckPoint);
      this._currentGamingScene.onChangeCoins += new Action<int>(this.OnChangeCoins);
      this._currentGamingScene.onChangeConfig += new Action<int, string>(this.OnChangeConfig);
      // Called after every handler is attached, so any UI events it raises update this panel.
      this._currentGamingScene.Deal2UpdateGameUIInfo();
    }

    private void Deal2RemoveAction()
    {
      // Removing a new delegate instance works because delegates compare equal by target and
      // method. This must run while _currentGamingScene is still set, which is why Close clears
      // the reference only afterwards.
      this._currentGamingScene.onChangeScore -= new Action<int, float>(this.OnChangeScore);
      this._currentGamingScene.onBallCountChange -= new Action<float, Vector2>(this.OnBallPositionChange);
      this._currentGamingScene.onAddSpeedControll -= new Action<int>(this.OnAddSpeedControll);
      this._currentGamingScene.onShowRecycleButton -= new Action<bool, bool[]>(this.OnShowRecycleButton);
      this._currentGamingScene.onCheckPoint -= new Action<int>(this.OnCheckPoint);
      this._currentGamingScene.onChangeCoins -= new Action<int>(this.OnChangeCoins);
      this._currentGamingScene.onChangeConfig -= new Action<int, string>(this.OnChangeConfig);
    }

    private void Deal2SetObjsActive()
    {
      // Starts in the between-shots layout: add-balls and hit-blocks are visible, while recall,
      // back-step and the speed button are hidden.
      this._btn_addSpeed.gameObject.SetActive(false);
      if (this._obj_guidehelp.activeSelf)
        this._obj_guidehelp.SetActive(false);
      this._btn_addballs.gameObject.SetActive(true);
      this._btn_hitblocks.gameObject.SetActive(true);
      this._btn_downball.gameObject.SetActive(false);
      this._btn_backstep.gameObject.SetActive(false);
    }
  }
