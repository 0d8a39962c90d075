/*
 * Runs the stage-failure panel. It has the same sound, music, home, replay and rate handling as
 * the game-over panel but shows no scores. DoStart loads the on/off sprites, finds the buttons and
 * title by node name and wires their clicks. Open sets the toggle sprites from the audio volumes,
 * captures the current GamingScene and sets the localized title before calling base.Open. Opened
 * then asks MagicSDKUtil about a rate board and plays the game-over sound.
 */
using UnityEngine;
using UnityEngine.UI;
using Com.Common;
using DG.Tweening;

public class StafailPanel : CPanel
{

	private Text _text_title;
	private Image _image_sound_btn;
	private Image _image_music_btn;
	private Image _image_home_btn;
	private Image _image_rate_btn;

	private Sprite _sound_on;
	private Sprite _sound_off;
	private Sprite _music_on;
	private Sprite _music_off;

	/// <summary>
	/// Kept as a Button so UpdateLanguage can relabel its child Text.
	/// </summary>
	private Button _replay_btn;

	private RectTransform _icon_position;
	private ItemIconComponent _itemIcon;
	
	private GamingScene _currentGamingScene = null;

	public StafailPanel() : base("stafail_panel") { }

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
		_image_rate_btn = GetComponentInNode<Image>("Button_rate_over");

		_image_home_btn.GetComponent<Button>().onClick.AddListener(this.OnHomeAction);
		_image_sound_btn.GetComponent<Button>().onClick.AddListener(this.OnSoundAction);
		_image_music_btn.GetComponent<Button>().onClick.AddListener(this.OnMusicAction);
		_image_rate_btn.GetComponent<Button>().onClick.AddListener(this.OnRateAction);

		_text_title = GetComponentInNode<Text>("Text_title");
		// Looked up as a Button directly, unlike the other buttons, which are found through their
		// Image.
		_replay_btn = GetComponentInNode<Button>("Button_replay_over");
		_icon_position = GetComponentInNode<RectTransform>("IconPosition");

		_replay_btn.onClick.AddListener(this.OnReplayAction);
	}

	public override void UpdateLanguage(SystemLanguage currentLanguage)
	{
		base.UpdateLanguage(currentLanguage);
		// GetComponentInChildren returns the first Text under the replay button, so that Text has
		// to be its label.
		_replay_btn.GetComponentInChildren<Text>().text = WTools.GetLanguageText(106005, currentLanguage);
	}

	public override void Open(bool direct = false, params object[] args)
	{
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

		// Replay and home rely on this being a GamingScene when they run.
		_currentGamingScene = WEntry.instance.GetManager<GameSceneManager>().currentScene as GamingScene;
		// Refreshed on every open, using the overload without a language argument.
		_text_title.text = WTools.GetLanguageText(106009);

		base.Open(direct, args);
	}

	protected override void Opened()
	{
		base.Opened();
		// The first argument is true once the board has been shown or the player has rated, and
		// the stage play count is passed along. The callback sets IsShowRateBoard to 1, so later
		// calls pass true. It opens RatePanel or StarRatePanel depending on MagicGetCheckCtrl.
		MagicSDKUtil.ShowRateBoard(
			DataRecord.IsShowRateBoard == 1 || DataRecord.IsRate,
			DataRecord.PlayStageTrack,
			() =>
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

		// The game-over sound plays after the base Opened step and after the rate-board request.
		WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.GAMEOVER_AUDIO);
	}

	public override void Close(bool direct = false)
	{
		// The same guard as DoDestroy: act only on an icon that exists and is not yet destroyed.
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

	public void OnReplayAction()
	{
		// Close first, then open GamePanel, then restart the captured scene once GamePanel is
		// open.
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
					_currentGamingScene.BackToStagePanel();
				});
	}

	public void OnSoundAction()
	{
		WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.BUTTON_AUDIO);
		// Flips between 0 and 1. Any nonzero level, such as 0.5, goes to 0, and 0 comes back as 1.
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
		// The same 0/1 flip for music, with the sprite kept in step.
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
		// Opens RatePanel on top of this panel.
		WEntry.instance.GetManager<GameUIManager>().OpenPanel<RatePanel>();
	}

	public void ShowIcon()
	{
		// Shows the icon only if one exists and DataSingleton still asks for it.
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
