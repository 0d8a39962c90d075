/*
 * Scene that plays the music named in its scene data row once the base Enter succeeds.
 */
using UnityEngine;

public class MainScene : GameScene
{
    public override bool Enter(WSceneLoader loader)
    {
        if (base.Enter(loader))
        {
            WEntry.instance.GetManager<WAudioManager>().Play(sceneLoader.sceneRowData.music);
            return true;
        }
        return false;
    }
}
