// Stand-in for the Adjust attribution SDK's game-side wrapper. Calls are logged.
using UnityEngine;

/// <summary>
/// Attribution events. Nothing is sent.
/// </summary>
public class AdjustSdk : XFramework.XSingleton<AdjustSdk>
{
    private AdjustSdk()
    { }

    public override void Create()
    {
        Debug.Log("[AdjustSdk] create");
    }

    public void calculateDayPlayTime()
    {
        Debug.Log("[AdjustSdk] day play time");
    }
}
