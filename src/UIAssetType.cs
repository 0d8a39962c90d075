/*
 * UI asset kinds, numbered from Panel at 0 through Texture at 5.
 */
using UnityEngine;

public enum UIAssetType
{
    Panel = 0,
    UIFont,
    Component,//组件
    Atlas,
    UIEffect,
    Texture,
}
