/*
 * Rows of the ball sheet, each with launch force, size, unlock price, reward flag, shoot sound,
 * three colour strings and a resource path.
 */
using UnityEngine;

[System.Serializable]
public class BallRowData : WRowData
{
    public float speed;//发射力度
    public float standSize;//球的尺寸
    public int price;//解锁价格
    public int rewardType;//1 = 可作为奖励的球
    public int shootsound;//发射声音
    public string copyCol;//复制球颜色, html colour such as "#FFFFFF"
    public string newCol;//普通球颜色
    public string ReboundCol;//反弹球颜色
    public string resPath;//资源路径, MyDefine.StartPathName + key + MyDefine.EndPathName
}

public class BallSheetData : WSheetData<BallRowData>
{

}
