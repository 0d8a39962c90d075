/*
 * Level info rows giving sort order, row, block and ball counts, shape and number config strings,
 * and a best score.
 */
using UnityEngine;

[System.Serializable]
public class LevelInfoRowData : WRowData
{
    public int sortIndex;
    public int maxRows;//最大行数
    public int blockCount;//砖块数量
    public int ballCount;//球数量
    public string typeConfig;//形状配置
    public string numberConfig;//数值配置
    public int bestScore;//历史最佳
}

public class LevelInfoSheetData : WSheetData<LevelInfoRowData>
{

}
