/*
 * A prop that, when touched by anything outside the fail-check layer, adds a ball and plays its
 * configured hit sound; on any touch it then shows its dead effect and destroys itself.
 */
using UnityEngine;

public class AddBallProp : BaseProp
{
    public AddBallProp(int row, int column, GamingScene scene)
        : base(10002, row, column, MyDefine.AddBallProp, scene)
    {

    }

    protected override void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.layer != MyDefine.LayerFailCheck)
        {
            // The new ball spawns at the touching object's position, not at the prop's position.
            ownerScene.GetEntityManager<BallMgr>().AddNewBall(other.gameObject.transform.position);
            AudioRowData ard = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<AudioSheetData>().GetRowData(_rowData.hitaudio);
            if (ard != null)
            {
                WEntry.instance.GetManager<WAudioManager>().Play(ard.key);
            }
        }
        ShowNormalDeadEffect();
        DoDestroy();
    }

    public override void ShowNormalDeadEffect()
    {
        base.ShowNormalDeadEffect();
        // The hit effect is placed at the prop's position and handed to the scene.
        WEffect effect = new WEffect(rowData.hiteffect);
        effect.transform.position = transform.position;
        ownerScene.AddEffect(effect);
    }

}
