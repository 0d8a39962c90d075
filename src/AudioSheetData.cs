/*
 * Rows of a data sheet, each giving one audio resource path.
 */
using UnityEngine;

[System.Serializable]
public class AudioRowData : WRowData
{
    public string path;//音频资源路径
}

public class AudioSheetData : WSheetData<AudioRowData>
{

}
