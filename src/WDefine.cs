/*
 * Collects engine-level constants shared by loading and UI code: config and bundle file names,
 * scene, panel and camera names, project asset folders, Unity layer numbers and open/close state
 * words. As C# constants, their values are inlined wherever they are used.
 */
using UnityEngine;

public static class WDefine
{
	public const string config_file = "config.ini";
	public const string SHADER_SUFFIX = ".shader";//Shader文件后缀
	public const string BUNDLE_SUFFIX = ".bundle";//AssetBundle文件后缀

	public const int EmptySceneID = 10001;

	public const string MODEL_RENDER2Texture_ASSET = "我是[特批]的ModelRenderPool允许的假资源地址~";
	public const string GAMEOBJECT_POOL_ASSET = "我是[特批]的TransfromPool允许的假资源地址~";

	public const string FIRST_LOADING_PANEL = "first_loading_panel";
	public const string UI_CANVAS_NAME = "Canvas";
	public const string OTHER_LOADING_PANEL = "other_loading_panel";
	public const string UI_CAMERA_NAME = "UICamera";
	public const string BG_CAMERA_NAME = "BGCamera";

	/// <summary>
	/// Root folder name for bundle output; MyDefine.StartPathName begins with the same word.
	/// </summary>
	public const string project_resources_bundle_folder_name = "bundle_resources";
	public const string version_info_asset_bundle_name = "assets/version.asset.bundle";
	/// <summary>
	/// Project folders under Assets where each kind of asset lives; xlsx_asset_folder and
	/// sheet_data_root hold the same path.
	/// </summary>
	public const string xlsx_asset_folder = "Assets/WXlsxAssets";
	public const string xlsx_file_folder = "WXlsx";
    public const string sprite_floder_root = "Assets/WSprites";
    public const string atlas_prefab_root = "Assets/WAtlases";
    public const string two_d_texture_root = "Assets/W2DTextures";
    public const string three_d_texture_root = "Assets/W3DTextures";
    public const string audio_root = "Assets/WAudios";
    public const string model_prefab_root = "Assets/WModels";
    public const string effect_prefab_root = "Assets/WEffects";
    public const string two_d_effect_prefab_root = "Assets/W2DEffects";
    public const string panel_prefab_root = "Assets/WPanels";
    public const string component_prefab_root = "Assets/WComponents";
    public const string scene_root = "Assets/WScenes";
	public const string sheet_data_root = "Assets/WXlsxAssets";

	/// <summary>
	/// Unity's built-in layer indices 0 to 7, plus 31, the highest of the 32 layers Unity allows.
	/// </summary>
	public const int Layer_Default = 0;
	public const int Layer_TransparentFX = 1;
	public const int Layer_IgnoreRaycast = 2;
	public const int Layer_Three = 3;
	public const int Layer_Water = 4;
	public const int Layer_UI = 5;
	public const int Layer_Six = 6;
	public const int Layer_Seven = 7;
	public const int Layer_Hide = 31;

	/// <summary>
	/// Lower-case state words for something that opens and closes, covering both the settled and
	/// the in-between states.
	/// </summary>
	public const string Opened = "opened";
	public const string Opening = "opening";
	public const string Closed = "closed";
	public const string Closing = "closing";
}
