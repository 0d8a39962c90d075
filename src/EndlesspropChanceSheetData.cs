/*
 * Endless-mode prop chance rows that hold two integer line lists, stored in a key-indexed sheet.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EndlesspropChanceRowData : WRowData
{
	public List<int> beginLine;
	public List<int> gasLine;
}

public class EndlesspropChanceSheetData : WSheetData<EndlesspropChanceRowData>
{

}
