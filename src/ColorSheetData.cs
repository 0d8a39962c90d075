/*
 * Color sheet rows that pair a range value with a Color, stored in a key-indexed table.
 */
using UnityEngine;

[System.Serializable]
public class ColorRowData : WRowData
{
    public int range;
    public Color color;
}

public class ColorSheetData : WSheetData<ColorRowData>
{

}
