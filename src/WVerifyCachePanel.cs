/*
 * Panel shown while the game state machine is in WVerifyCacheState. Each update copies that
 * state's description and progress into the text and slider, and isComplete reports done once the
 * slider has reached 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class WVerifyCachePanel : WBaseLoadingPanel
{
    //背景图片
    private RawImage _fullBg;
    //提示信息
    private Text _note_text;
    //进度条
    private Slider _progress_slider;

    //检测本地AB包的逻辑处理
    WVerifyCacheState _verifyCacheState;

    public WVerifyCachePanel() : base("verifyassets_panel", int.MinValue, false)
    {
        
    }

    public override void DoStart()
    {
        base.DoStart();

        //! 组件初始化
        this._fullBg = this.GetComponentInNode<RawImage>("Image_full_bg");

        this._note_text = this.GetComponentInNode<Text>("Text");
        this._progress_slider = this.GetComponentInNode<Slider>("progress_bar");

        // Looked up once; if the machine has no such state, this stays null and updates change
        // nothing.
        _verifyCacheState = WEntry.instance.gameMachine.GetState<WVerifyCacheState>();
    }

    public override void DoUpdate()
    {
        base.DoUpdate();

        // Outside that state the widgets keep their last values, so isComplete keeps its last
        // answer.
        if(WEntry.instance.gameMachine.isInState<WVerifyCacheState>()&&_verifyCacheState != null)
        {
            if(_note_text!=null)
            {
                _note_text.text = _verifyCacheState.currentCheckStateDes;
            }

            if(_progress_slider != null)
            {
                _progress_slider.value = _verifyCacheState.progress;
            }
        }
    }

    /// <summary>
    /// Complete once the shown progress has reached 1.
    /// </summary>
    public override bool isComplete
    {
        // Relies on DoUpdate having copied the progress into the slider; before DoStart finds the
        // slider, this returns false.
        get { return _progress_slider != null && _progress_slider.value >= 1f; }
    }
}
