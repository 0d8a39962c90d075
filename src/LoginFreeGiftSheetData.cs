/*
 * Free login gift rows, each giving a gift type and its reward amount.
 */
using UnityEngine;

[System.Serializable]
public class LoginFreeGiftRowData : WRowData
{
    public int model;//礼物类型
    public int reward;//礼物数量
}

public class LoginFreeGiftSheetData : WSheetData<LoginFreeGiftRowData>
{

}
