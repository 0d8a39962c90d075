/*
 * Block sheet rows, each giving a resource path, a hit effect, a hit sound and a death-line value.
 */
using UnityEngine;

[System.Serializable]
public class BlockRowData : WRowData
{
    public string resPath;//资源路径
    public int hiteffect;//碰撞特效
    public int hitaudio;//碰撞声音
    public int deadLine;//死亡线
}

public class BlockSheetData : WSheetData<BlockRowData>
{

}
