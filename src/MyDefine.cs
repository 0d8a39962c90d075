/*
 * Holds game-wide constants: ids for sounds, effects and game modes, block and prop kinds, physics
 * layers, sprite names for the toggle buttons, ad and event tags, a coin reward, a star-rating
 * threshold and query-string pieces for stats requests. All of them are fixed literals except
 * SendHTTPMsg, which is rebuilt every time it is read.
 */
using UnityEngine;

public static class MyDefine
{
    public const int EMPTY_SCENE_ID = 10000;

    //音效
    public const int BUTTON_AUDIO = 10003;
    public const int DELINE_AUDIO = 10004;
    public const int GAMEOVER_AUDIO = 10006;
    public const int NEWRECORD_AUDIO = 10007;
    public const int BGM_AUDIO = 10008;
    public const int RAYCAST_AUDIO = 10010;
    public const int BOOMBLOCK_AUDIO = 10011;
    public const int DIAMOND_AUDIO = 10012;
    public const int STARS_AUDIO = 10013;
    public const int BLOCKDIE_AUDIO = 10015;
    public const int COLLECTED_AUDIO = 10016;
    public const int SKIN_AUDIO = 10017;


    public const int CLASSIC_TYPE = 1;//经典
    public const int PROP_TYPE = 2;//道具
    public const int LEVEL_TYPE_STEP = 3;//限制步数
    public const int LEVEL_TYPE_DOWN = 4;//往下走

    //特效
    public const int BLOCK_EFFECT = 10001;
    /// <summary>
    /// Effect ids reuse numbers that the sound ids above also use, for example 10003, so an id only
    /// has meaning together with its group.
    /// </summary>
    public const int FIREWORKS_EFFECT = 10003;
    public const int THUNDER_EFFECT = 10005;
    public const int ADDBALL_EFFECT = 10006;
    public const int ROUNDBOOM_EFFECT = 10007;
    public const int COLUMNBOOM_EFFECT = 10008;
    public const int ROWBOOM_EFFECT = 10009;


    /// <summary>
    /// Prefix and suffix that go around a ball identifier; for example, 5 placed between them gives
    /// bundle_resources/assets/wmodels/balls/ball_5.prefab.bundle.
    /// </summary>
    public const string StartPathName = "bundle_resources/assets/wmodels/balls/ball_";
    public const string EndPathName = ".prefab.bundle";

    /// <summary>
    /// Sprite names for the sound and music buttons in their on and off states.
    /// </summary>
    public const string SOUND_ON = "btn_sound_medium";
    public const string SOUND_OFF = "btn_sound_off_medium";
    public const string MUSIC_ON = "btn_music_medium";
    public const string MUSIC_OFF = "btn_music_off_medium";
    

    //方块类型
    public const int SquareBlock = 1;
    /// <summary>
    /// Block kinds take the values 1 to 10. The prop kinds below start at 18, so the two ranges do
    /// not overlap.
    /// </summary>
    public const int DBSquareBlock = 2;
    public const int TriangleBlockBL = 3;
    public const int TriangleBlockBR = 4;
    public const int TriangleBlockTR = 5;
    public const int TriangleBlockTL = 6;
    public const int ColumnBoomBlock = 7;
    public const int DoubleBoomBlock = 8;
    public const int RoundBoomBlock = 9;
    public const int RowBoomBlock = 10;

    //道具类型
    public const int RaycastPropR = 18;//横
    /// <summary>
    /// Prop ids are sparse: 18 to 21, then 24, then 31 to 34.
    /// </summary>
    public const int RaycastPropC = 19;//竖
    public const int RaycastPropCR = 20;//十字
    public const int AddBallProp = 21;//加球
    public const int ScatterProp = 24;//散弹
    public const int CopyProp = 31;//复制球
    public const int AddStarProp = 32;//星星
    public const int ReboundProp = 33;//反弹墙
    public const int DeadProp = 34;//死亡顶墙

    /// <summary>
    /// Unity layer indices, each from 0 to 31. A physics mask for one of them is 1 &lt;&lt; index;
    /// for example, LayerBlock gives 1 &lt;&lt; 11 = 2048. Default at 0 and UI at 5 match Unity's
    /// built-in layers.
    /// </summary>
    public const int LayerDefault = 0;
    public const int LayerUI = 5;
    public const int LayerWall = 8;
    public const int LayerDownWall = 9;
    public const int LayerFailCheck = 10;
    public const int LayerBlock = 11;
    public const int LayerBall = 12;
    public const int LayerBallPre = 13;
    public const int LayerBallProp = 14;
    public const int LayerBallRebound = 15;

    //广告播放标记
    public const string Revive_Video = "revive_video";//game_dead
    /// <summary>
    /// Tags naming the place an ad video was played from, alongside Revive_Video.
    /// </summary>
    public const string Shop_Buy_Theme = "shop_buy_theme";
    public const string Shop_Video = "shop_video";
    public const string Game_start_challenge = "Game_start_challenge";

    //友盟自定义事件key
    public const string UmengStage = "Stage_";
    /// <summary>
    /// Custom analytics event names.
    /// </summary>
    public const string UmengADDBALL = "addball";
    public const string UmengHITBLOCKS = "hitblocks";
    public const string UmengBACKSTEP = "backstep";
    public const string ADTips_Video = "ADTips_Video";
    public const string Guide_btn_home = "Guide_btn_home";
    public const string Guide_btn_result = "Guide_btn_result";

    public const string Facebook_btn = "Facebook_btn";

    //奖励
    public const int COINREWARD = 50;

    //常量
    public const float TwoStarsRate = 0.7f;

    public const string FaceBookURL = "http://webappcallup.example/transfer.html?fbUrl=fb://page/000000000000000&normalUrl=https://short.example/page";

    //数据统计
    public static string SendHTTPMsg { get { return "http://" + ClientConfig.STATS_SERVER + "/?"; } }
    /// <summary>
    /// Query-string key prefixes that end in '=', so a value can follow directly. SendHTTPMsg,
    /// rebuilt from ClientConfig.STATS_SERVER on every read, ends in '/?' so these pieces can come
    /// after it.
    /// </summary>
    public const string Game_name = "game_name=";
    public const string Stcs_type = "stcs_type=";
    public const string Param1 = "i_param1=";
    public const string Param2 = "i_param2=";
    public const string Param3 = "i_param3=";
    public const string Param4 = "i_param4=";
    public const string Param9 = "i_param9=";
    public const string ParamVerson = "str_param7=";
}
