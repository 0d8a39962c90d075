/*
 * Text rows holding a Chinese string and an English string for each key.
 */
using UnityEngine;

[System.Serializable]
public class TextRowData : WRowData
{
    public string chinese;
    public string english;
}

public class TextSheetData : WSheetData<TextRowData>
{

}
