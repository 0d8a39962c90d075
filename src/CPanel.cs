/*
 * Base for the game's UI panels, adding Android back-button handling and icon restoration to
 * WPanel. Each frame on Android, Escape (which Unity reports for the back button) reaches
 * OnPressBack only when this panel is on top in GameUIManager, so one press never reaches a panel
 * stacked beneath another. After a panel closes, HomePanel or OverPanel, if it is now on top and
 * is not the panel that closed, shows its icon again.
 */
using XFramework;
using UnityEngine;
using UnityEngine.UI;

public class CPanel : WPanel
{
    public CPanel(string prefabName) : base(prefabName, int.MinValue)
    {
    }

    public Animator aimator_panel
    {
        get
        {
            return _animator_panel;
        }
    }

    public RectTransform myRectTf
    {
        get
        {
            return _myRectTf;
        }
    }

    private Animator _animator_panel;
    private RectTransform _myRectTf;

    public override void DoStart()
    {
        base.DoStart();
        // The RectTransform is looked up on the node named after the prefab, so myRectTf stays
        // null until DoStart has run.
        _myRectTf = GetComponentInNode<RectTransform>(prefabName); 
    }

    public override void Open(bool direct = false, params object[] args)
    {
        base.Open(direct, args);
    }

    public override void Close(bool direct = false)
    {
        base.Close(direct);
    }

    protected override void Closed()
    {
        base.Closed();
        if (WEntry.instance.GetManager<GameUIManager>().IsPanelOnTop<HomePanel>()&&!(this is HomePanel))
        {
            WEntry.instance.GetManager<GameUIManager>().GetPanel<HomePanel>().ShowIcon();
        }
        if (WEntry.instance.GetManager<GameUIManager>().IsPanelOnTop<OverPanel>() && !(this is OverPanel))
        {
            WEntry.instance.GetManager<GameUIManager>().GetPanel<OverPanel>().ShowIcon();
        }
    }

    public override void DoUpdate()
    {
        base.DoUpdate();
        if(UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android)
        {
            if (UnityEngine.Input.GetKeyDown(KeyCode.Escape))
            {
                if(WEntry.instance.GetManager<GameUIManager>().IsPanelOnTop(this))
                {
                    OnPressBack();
                }
            }
        }

    }
    /// <summary>
    /// The default only logs the panel's prefab name; subclasses override it to act on the back
    /// button.
    /// </summary>
    protected virtual void OnPressBack()
    {
        UnityEngine.Debug.Log("响应返回事件按钮的panel是 " + this.prefabName);
    }
}
