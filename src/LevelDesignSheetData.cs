/*
 * Level design rows. DesignData is a list of integer lists, the same shape that GetIntListList in
 * WSheetData produces.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LevelDesignRowData : WRowData
{
	public int Level;
	public int DesignType;
	public List<int> DesignTarget;
	public int BallsPositionX;
	public List<BaseIntList> DesignData;
}

public class LevelDesignSheetData : WSheetData<LevelDesignRowData>
{

}
