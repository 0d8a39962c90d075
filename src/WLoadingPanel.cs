/*
 * Loading screen whose progress bar follows the current loader of WSceneLoaderManager and which
 * closes itself through WUIManager once progress reaches 1. Open resets the display to zero. Each
 * DoUpdate then moves the shown rate to the previous target, reads a new target and redraws the
 * bar and percentage.
 */
using UnityEngine;
using UnityEngine.UI;

public class WLoadingPanel : WPanel
{
    //! 进度条
    private Slider _progress_bar;
    //! 进度百分比
    private Text _progress_text;

    //! 默认加载页面背景图片
    private Texture _default_loading_bg_tex;


    public WLoadingPanel()
        : base("loading_panel", 1000, true)
    {
    }

    //! 当前显示进度
    private float _currentRate;

    public float showRate
    {
        get
        {
            // Snaps values above 0.99999 to exactly 1, so the equality test in CheckNeedClose can
            // pass despite float error.
            if (this._currentRate > 0.99999f)
            {
                return 1f;
            }
            return this._currentRate;
        }
    }

    private float _targetRate;

    public override void DoStart()
    {
        base.DoStart();
        this._progress_bar = this.GetComponentInNode<Slider>("progress_bar");
        this._progress_text = this.GetComponentInNode<Text>("Text");
    }

    public override void Open(bool direct = false, params object[] args)
    {
        // Open writes to the slider and text that DoStart looks up, so DoStart must run first.
        base.Open(direct, args);
        // A new load starts from 0, not from the rates the previous load left at 1.
        this._currentRate = 0;
        this._targetRate = 0;
        this._progress_bar.value = 0;
        this._progress_text.text = "00%";
    }

    public override void DoUpdate()
    {
        base.DoUpdate();

        // With t=1, Lerp returns the target itself, so the shown rate lags the loader by one
        // frame.
        this._currentRate = Mathf.Lerp(this._currentRate, this._targetRate, 1f);

        if (WEntry.instance.GetManager<WSceneLoaderManager>().currentLoader != null)
        {
            this._targetRate = WEntry.instance.GetManager<WSceneLoaderManager>().currentLoader.progress;
        }
        else
        {
            // With no active loader the target is full, so the panel fills and then closes.
            this._targetRate = 1f;
        }

        // Rounded to two decimals: a rate of 0.456 gives RoundToInt(45.6)=46, a bar value of 0.46
        // and the text "46%".
        this._progress_bar.value = Mathf.RoundToInt(this._currentRate * 100f) / 100f;
        this._progress_text.text = this._progress_bar.value * 100 + "%";

        // The close check runs only on every 20th frame.
        if (Time.frameCount % 20 == 0 && CheckNeedClose())
        {
            WEntry.instance.GetManager<WUIManager>().ClosePanel<WLoadingPanel>();
        }
    }

    /// <summary>
    /// Subclasses can override this to close on a different condition than a full bar.
    /// </summary>
    protected virtual  bool CheckNeedClose()
    {
        return this.showRate == 1f;
    }
}
