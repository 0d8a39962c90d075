/*
 * Offers a revive with a countdown. Opened starts a 5-second clock that DoUpdate drains each
 * frame, updating the radial fill and the whole-second label. When the clock runs out, the panel
 * closes and the scene's game-over handling runs. Watching the ad instead closes the panel, calls
 * the callback passed as the first Open argument, and asks the SDK to show a video.
 */
using UnityEngine;
using UnityEngine.UI;
using XFramework;

public class RevivePanel : CPanel
{
    Text _text_title;
    Text _text_timeCounter;
    Text _text_content;

    Button _button_watchAD;

    Button _button_panel;
    Image _image_timeProcess;

    const float AnimTime = 0.5f;

    const float TIME = 5f;

    /// <summary>
    /// Remaining seconds on the clock. Values of 0 or below stop DoUpdate from ticking, and -1 is
    /// the value used for a stopped clock.
    /// </summary>
    float _timeClock = -1;
    /// <summary>
    /// Countdown multiplier. It is 3 while the background is held down and 1 otherwise.
    /// </summary>
    float _speed = 1;

    System.Action watchAdCallBack;
    public RevivePanel() : base("revive_panel") { }

    public override void DoStart()
    {
        base.DoStart();

        _button_panel = GetComponentInNode<Button>("BackGround");
        _text_title = GetComponentInNode<Text>("Continue");
        _text_timeCounter = GetComponentInNode<Text>("Text_revivetime");
        _text_content = GetComponentInNode<Text>("OneMoreChance");
        _button_watchAD = GetComponentInNode<Button>("Button_continue");
        _image_timeProcess = GetComponentInNode<Image>("Image_progress");

        _button_watchAD.onClick.AddListener(OnWatchAD);

        WEventTriggerListener.Get(_button_panel.gameObject).onUp = OnTouchUp;
        WEventTriggerListener.Get(_button_panel.gameObject).onDown = OnTouchDown;
    }

    public override void UpdateLanguage(SystemLanguage currentLanguage)
    {
        base.UpdateLanguage(currentLanguage);
        _text_title.text = WTools.GetLanguageText(105001, currentLanguage);
        _text_content.text = WTools.GetLanguageText(105002, currentLanguage);
        _button_watchAD.GetComponentInChildren<Text>().text = WTools.GetLanguageText(105003, currentLanguage);
    }

    public override void Open(bool direct = false, params object[] args)
    {
        base.Open(direct, args);
        if (args != null && args.Length >= 1)
        {
            // The callback is kept across opens. If a later Open passes no arguments, the previous
            // callback stays in place.
            watchAdCallBack = args[0] as System.Action;
        }
        _text_timeCounter.text = ((int)TIME).ToString();
    }

    protected override void Opened()
    {
        base.Opened();
        _timeClock = TIME;
    }

    public override void Close( bool direct = false)
    {
        _timeClock = -1;
        _speed = 1;
        _image_timeProcess.fillAmount = 1;
        base.Close( direct);
    }

    public override void DoUpdate()
    {
        base.DoUpdate();
        if (_timeClock > 0)
        {
            // Example: while the background is held, each second of game time removes 3, so the 5
            // seconds end after about 1.7 seconds.
            _timeClock -= Time.deltaTime * _speed;
            _image_timeProcess.fillAmount = _timeClock / TIME;
            // Rounding up shows 5 when 4.2 seconds remain, so the label reads 1 until the clock
            // reaches 0.
            _text_timeCounter.text = Mathf.CeilToInt(_timeClock).ToString();
            if (_timeClock <= 0)
            {
                OnOverGame();
            }
        }
    }

    void OnWatchAD()
    {
        WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.BUTTON_AUDIO);
        // Stopping the clock first keeps DoUpdate from reaching OnOverGame while the close is in
        // progress.
        _timeClock = -1;
        WEntry.instance.GetManager<GameUIManager>().ClosePanel(GetType(), false, (WPanel panel) =>
        {
            if (watchAdCallBack != null)
            {
                watchAdCallBack();
            }
        });

        Debug.Log("<color=blue>播放视频广告</color>");
        MagicSDKUtil.MagicOnEvent(MyDefine.Revive_Video);
        MagicSDKUtil.MagicShowVideo();
    }

    void OnOverGame()
    {
        // The clock is stopped again here so the timeout triggers only one close.
        _timeClock = -1;
        WEntry.instance.GetManager<GameUIManager>().ClosePanel(GetType(), false, (WPanel obj) =>
        {
            ((GamingScene)WEntry.instance.GetManager<GameSceneManager>().currentScene).Deal2OverGame();
        });
    }

    void OnTouchUp(GameObject obj)
    {
        _speed = 1;
    }

    void OnTouchDown(GameObject obj)
    {
        _speed = 3;
    }
}
