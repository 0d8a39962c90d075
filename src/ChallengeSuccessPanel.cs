/*
 * Shows the challenge-success screen and, once its closing effect ends, loads back to the main
 * scene. Open does nothing beyond the base call unless the current scene is a GamingScene. In that
 * case it spawns two effects on the UI layer, one under the crown image and one under the panel,
 * and hands both to the scene. Only the second effect stays in _successEffect. DoUpdate polls it
 * and, once it reports destroyed, starts the loading state and closes the panel. Close destroys
 * that effect early if it is still alive.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChallengeSuccessPanel : CPanel
  {
    private Text _content;
    private Image _crown_image;
    private WEffect _successEffect;

    public ChallengeSuccessPanel()
      : base("challenge_success_panel")
    {
    }

    public override void DoStart()
    {
      base.DoStart();
      this._content = this.GetComponentInNode<Text>("Text_content");
      this._crown_image = this.GetComponentInNode<Image>("Image_crown");
    }

    public override void Open(bool direct = false, params object[] args)
    {
      base.Open(direct, args);
      GamingScene gamingScene = WEntry.instance.GetManager<GameSceneManager>().currentScene as GamingScene;
      // With no GamingScene no effect is created and _successEffect stays null, so DoUpdate never
      // starts the transition.
      if (gamingScene == null)
        return;
      this._successEffect = new WEffect(10004);
      this._successEffect.transform.parent = this._crown_image.transform;
      this._successEffect.transform.localPosition = Vector3.forward * 1f;
      WTools.SetLayer(this._successEffect.transform.gameObject, MyDefine.LayerUI, true);
      gamingScene.AddEffect(this._successEffect);
      // This overwrites the crown effect's reference, so only the fireworks effect decides when
      // DoUpdate leaves this screen.
      this._successEffect = new WEffect(MyDefine.FIREWORKS_EFFECT);
      this._successEffect.transform.parent = this.gameObject.transform;
      this._successEffect.transform.localScale = Vector3.one;
      this._successEffect.transform.localPosition = Vector3.forward * 1f;
      WTools.SetLayer(this._successEffect.transform.gameObject, MyDefine.LayerUI, true);
      gamingScene.AddEffect(this._successEffect);
    }

    public override void DoUpdate()
    {
      base.DoUpdate();
      // Waits while there is no effect or the effect is still alive.
      if (this._successEffect == null || !this._successEffect.isDestroyed)
        return;
      // The callback opens ChallengePanel once the loading state calls it.
      LoadingStateArgs args = new LoadingStateArgs(WEntry.instance.GetLogic<MainSceneLoader>(), new object[2]
      {
        WEntry.instance.GetLogic<MainScene>(),
        MyDefine.EMPTY_SCENE_ID
      }, typeof (GamingState), null, obj => WEntry.instance.GetManager<WUIManager>().OpenPanel<ChallengePanel>(false, null, new object[0]));
      WEntry.instance.gameMachine.Enter<WLoadingState>(args);
      // Cleared before closing so the next DoUpdate cannot enter the loading state a second time,
      // and so Close finds nothing to destroy.
      this._successEffect = null;
      WEntry.instance.GetManager<WUIManager>().ClosePanel(this.GetType());
    }

    public override void Close(bool direct = false)
    {
      // Destroys a still-running effect so it does not outlive the panel.
      if (this._successEffect != null && !this._successEffect.isDestroyed)
        this._successEffect.DoDestroy();
      this._successEffect = null;
      base.Close(direct);
    }

    public override void UpdateLanguage(SystemLanguage currentLanguage)
    {
      base.UpdateLanguage(currentLanguage);
      this._content.text = WTools.GetLanguageText(Language.ID.ChallengeSucc, currentLanguage);
    }
  }
