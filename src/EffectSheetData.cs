/*
 * Effect sheet rows giving a resource path and three timing floats, held in a key-indexed table.
 */
using UnityEngine;

[System.Serializable]
public class EffectRowData : WRowData
{
    public string resPath;
    public float delayTime;
    public float lastTime;
    public float originTime;



}

public class EffectSheetData : WSheetData<EffectRowData>
{

}
