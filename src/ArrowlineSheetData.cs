/*
 * Rows of a data sheet, each giving one resource path.
 */
using UnityEngine;

[System.Serializable]
public class ArrowlineRowData : WRowData
{
    public string resPath;//资源路径
}

public class ArrowlineSheetData : WSheetData<ArrowlineRowData>
{

}
