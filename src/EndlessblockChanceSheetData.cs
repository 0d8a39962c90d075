/*
 * Endless-mode block chance rows: the scene a row applies to, a list of line values, and float
 * percentages for block kinds and number doubling, looked up by key through WSheetData.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EndlessblockChanceRowData : WRowData
{
    public int applyScene;
    public List<int> line;
    public float minBlockPerc;
    public float maxBlockPerc;
    public float incresePerc;
    public float doubleNumPerc;
    public float squareBlockPerc;
    public float tranUpBlockP;
    public float tranDownBlockP;
    public float starBlockPerc;
}

public class EndlessblockChanceSheetData : WSheetData<EndlessblockChanceRowData>
{

}
