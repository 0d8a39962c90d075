using UnityEngine;

/// <summary>
/// Base of every sheet row: the id that WSheetData looks rows up by.
/// </summary>
[System.Serializable]
public class WRowData
{
    public int key;
}
