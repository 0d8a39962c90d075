/*
 * Shows a pause screen that stops gameplay driven by scaled time. Open stores the current
 * Time.timeScale and sets it to 0, and Closed restores the stored value. The buttons either close
 * the panel through GameUIManager, or flip music and effect volume in WAudioManager between 0 and
 * 1. Closing can hand a GamingScene action to ClosePanel as its callback. Open reads the audio
 * icons from the manager's volumes each time, so changes made elsewhere are shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class PausePanel : CPanel
{
    Button _button_continue;
    Button _button_restart;
    Button _button_music;
    Button _button_sound;
    Button _button_home;

    Text _text_pause;

    /// <summary>
    /// On and off icons for the two audio buttons. They are loaded once in DoStart and reused by
    /// Open and by both toggle handlers.
    /// </summary>
    Sprite _sound_on;
    Sprite _sound_off;
    Sprite _music_on;
    Sprite _music_off;

    const float AnimTime = 1.5f;

    /// <summary>
    /// Time scale that was in effect before Open froze the game. Closed writes it back and then
    /// resets this field to 1.
    /// </summary>
    float _gameTimeScale;

    public PausePanel() : base("pause_panel") { }

    public override void DoStart()
    {
        base.DoStart();
        _sound_on = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.Game_Atlas, MyDefine.SOUND_ON);
        _sound_off = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.Game_Atlas, MyDefine.SOUND_OFF);
        _music_on = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.Game_Atlas, MyDefine.MUSIC_ON);
        _music_off = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.Game_Atlas, MyDefine.MUSIC_OFF);

        _button_continue = GetComponentInNode<Button>("Button_continue_pause");
        _button_restart = GetComponentInNode<Button>("Button_restart_pause");
        _button_music = GetComponentInNode<Button>("Button_music_pause");
        _button_sound = GetComponentInNode<Button>("Button_sound_pause");
        _button_home = GetComponentInNode<Button>("Button_home_pause");
        _text_pause = GetComponentInNode<Text>("Text_Pause");

        _button_continue.onClick.AddListener(OnContinue);
        _button_restart.onClick.AddListener(OnRestart);
        _button_music.onClick.AddListener(OnMusic);
        _button_sound.onClick.AddListener(OnSound);
        _button_home.onClick.AddListener(OnBackHome);
    }

    public override void UpdateLanguage(SystemLanguage currentLanguage)
    {
        base.UpdateLanguage(currentLanguage);
        // Text is looked up by id for the given language. The two button labels sit in a child
        // Text of each button, not on the button itself.
        _text_pause.text = WTools.GetLanguageText(103001, currentLanguage);
        _button_continue.GetComponentInChildren<Text>().text = WTools.GetLanguageText(103002, currentLanguage);
        _button_restart.GetComponentInChildren<Text>().text = WTools.GetLanguageText(103003, currentLanguage);
    }

    public override void Open(bool direct = false, params object[] args)
    {
        base.Open(direct, args);
        // Any volume above 0 counts as on, so a partial volume still shows the on icon.
        if (WEntry.instance.GetManager<WAudioManager>().music_volume > 0)
        {
            _button_music.GetComponentInChildren<Image>().sprite = _music_on;
        }
        else
        {
            _button_music.GetComponentInChildren<Image>().sprite = _music_off;
        }

        if (WEntry.instance.GetManager<WAudioManager>().effect_volume > 0)
        {
            _button_sound.GetComponentInChildren<Image>().sprite = _sound_on;
        }
        else
        {
            _button_sound.GetComponentInChildren<Image>().sprite = _sound_off;
        }

        // The value must be read before it is zeroed. Reading it afterwards would store 0, and
        // Closed would then leave the game frozen.
        _gameTimeScale = Time.timeScale;
        Time.timeScale = 0;
    }

    protected override void Closed()
    {
        Time.timeScale = _gameTimeScale;
        _gameTimeScale = 1;
        base.Closed();
    }

    /// <summary>
    /// The back key behaves exactly like the continue button: it plays the click sound, closes the
    /// panel and resumes.
    /// </summary>
    protected override void OnPressBack()
    {
        base.OnPressBack();
        OnContinue();
    }

    void OnContinue()
    {
        WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.BUTTON_AUDIO);
        WEntry.instance.GetManager<GameUIManager>().ClosePanel(GetType(), false, null);
    }

    void OnRestart()
    {
        WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.BUTTON_AUDIO);
        // The restart is passed to ClosePanel as its callback instead of being called here. The
        // cast to GamingScene throws if the current scene is of another type.
        WEntry.instance.GetManager<GameUIManager>().ClosePanel(GetType(), false, (WPanel obj) =>
        {
            ((GamingScene)WEntry.instance.GetManager<GameSceneManager>().currentScene).RestartGame();
        });
    }

    void OnBackHome()
    {
        WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.BUTTON_AUDIO);
        WEntry.instance.GetManager<GameUIManager>().ClosePanel(GetType(), false, (WPanel obj) =>
        {
            ((GamingScene)WEntry.instance.GetManager<GameSceneManager>().currentScene).BackToStagePanel();
        });
    }

    void OnSound()
    {
        WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.BUTTON_AUDIO);

        // The sprite and the volume flip together. Switching on always sets the volume to 1, not
        // back to any earlier level.
        if (WEntry.instance.GetManager<WAudioManager>().effect_volume > 0)
        {
            _button_sound.GetComponentInChildren<Image>().sprite = _sound_off;
            WEntry.instance.GetManager<WAudioManager>().effect_volume = 0;
        }
        else
        {
            _button_sound.GetComponentInChildren<Image>().sprite = _sound_on;
            WEntry.instance.GetManager<WAudioManager>().effect_volume = 1;
        }
    }

    void OnMusic()
    {
        WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.BUTTON_AUDIO);
        if (WEntry.instance.GetManager<WAudioManager>().music_volume > 0)
        {
            _button_music.GetComponentInChildren<Image>().sprite = _music_off;
            WEntry.instance.GetManager<WAudioManager>().music_volume = 0;
        }
        else
        {
            _button_music.GetComponentInChildren<Image>().sprite = _music_on;
            WEntry.instance.GetManager<WAudioManager>().music_volume = 1;
        }
    }
}
