/*
 * Scene rows that describe one playable scene: order, game type, limits, grid size in rows and
 * columns, block size, side gap, scene path and music, looked up by key.
 */
using UnityEngine;

[System.Serializable]
public class SceneRowData : WRowData
{
    public int levelSort;
    public int gameType;
    public int levelKey;
    public int showLine;
    public int ballsCount;
    public int blockBaseNumber;
    public int stepLimit;
    public int unlockLimit;
    public float sideGap;//每个场景的边距

    public Vector2 blockSize;//方块的尺寸
    public int maxContentRow;//场景最大 行数
    public int maxContentColumn;//场景最大 列数
    public string scenePath;//场景路径
    public int music;//背景音乐
}

public class SceneSheetData : WSheetData<SceneRowData>
{

}
