/*
 * Sets up an orthographic game camera whose width fits the block grid plus side gaps across the
 * screen. It then lowers the usable row count until the rows fit vertically. The computed view
 * rect, pixel-to-world ratio and grid counts are exposed read-only.
 */
using UnityEngine;

public class GamingCamera : WCamera {

    private GameScene _owner_scene = null;
    private Rect      _view_rect=new Rect();
    private float     _pixel2WolrdUnit = 0;
    // 横向上矩形的最大数量。
    private int _horizontallMaxNum = 0;
    // 纵向上矩形的最大数量。
    private int _verticalMaxNum = 0;

    public Rect  view_Rect{get{return this._view_rect;}}
    public float pixel2WorldUnit{get{return this._pixel2WolrdUnit;}}
    public int   horizontallMaxNum{get{return this._horizontallMaxNum;}}
    public int   verticalMaxNum{get{return this._verticalMaxNum;}}
    public GamingCamera(GameScene scene, Camera cam) : base(null)
    {
        this._owner_scene = scene;
        this.transform.gameObject.name = "游戏相机";
        this.camera.orthographic = true;
        this.camera.nearClipPlane = -2.0f;
        this.camera.farClipPlane = 10.0f;
        this.camera.backgroundColor = new Color(0.13725491f, 0.13725491f, 0.13725491f, 1);
        this.camera.cullingMask = 2147483615;

        this._horizontallMaxNum = scene.sceneLoader.sceneRowData.maxContentColumn;
		this._verticalMaxNum = scene.sceneLoader.sceneRowData.maxContentRow;
		// World width is the columns' total width plus a gap on each side; for example, 9 blocks
		// of 1 and gaps of 0.5 give 10.
		this._view_rect.width = scene.sceneLoader.sceneRowData.blockSize.x * this._horizontallMaxNum + scene.sceneLoader.sceneRowData.sideGap*2;
        // orthographicSize is half the visible height, and that height is width divided by aspect.
        // For example, width 10 at 1080x1920 shows 17.78, giving a size of 8.89.
        camera.orthographicSize = (_view_rect.width / ((float)Screen.width / (float)Screen.height)) / 2;
        // Rows are dropped while the visible height is less than rows + 3 block heights. With
        // 17.78 visible and blocks of 1, rows fall to 14.
        while(camera.orthographicSize*2 - (_verticalMaxNum+3)*scene.sceneLoader.sceneRowData.blockSize.y < 0)
        {
            _verticalMaxNum--;
        }
        this._view_rect.height = scene.sceneLoader.sceneRowData.blockSize.y*_verticalMaxNum;
        Debug.Log("_view_rect.height = " + _view_rect.height);
        this._view_rect.position = camera.transform.position;
        // This is screen pixels per world unit across the width; for example, 1080 / 10 = 108.
        _pixel2WolrdUnit = Screen.width / _view_rect.width;
        Debug.Log("_pixel2WolrdUnit = "+_pixel2WolrdUnit);

    }

    public override void DoDestroy()
    {
        base.DoDestroy();
    }
}
