// Stand-in for the Magic platform SDK (the native exit dialog).
using UnityEngine;

/// <summary>
/// Platform calls. The exit dialog is only logged.
/// </summary>
public class MagicSdk
{
    public void ShowExit()
    {
        Debug.Log("[MagicSdk] show exit dialog");
    }
}
