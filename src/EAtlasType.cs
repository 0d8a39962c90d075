using UnityEngine;

public enum EAtlasType
{

    /// <summary>
    /// 游戏图集
    /// </summary>
    Game_Atlas=0,
    /// <summary>
    /// Atlases in index order after Game_Atlas = 0.
    /// </summary>
    Ball_Atlas,
    Ball_bw_Atlas,
    Blocks_Atlas,
    /// <summary>
    /// 方块背景框的 图集
    /// </summary>
    BgBox_Atlas,

}
