/*
 * Defines the row layout of a block-manager sheet and the ScriptableObject table that holds these
 * rows and looks them up by key.
 */
using UnityEngine;

[System.Serializable]
public class BlockMgrRowData : WRowData
{
    public int lineAudio;
    public int minBlockPerc;
    public int maxBlockPerc;
    public int incresePerc;
    public int doubleNumPerc;
    public int squareBlockPerc;
    public int triangleBlockPerc;
    public int starBlockPerc;
    public int starNumAward;
}

public class BlockMgrSheetData : WSheetData<BlockMgrRowData>
{

}
