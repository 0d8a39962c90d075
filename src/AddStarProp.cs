/*
 * A prop that, when touched by anything outside the fail-check layer, adds one coin to the scene
 * and plays its configured hit sound; any touch destroys it, with no dead effect shown.
 */
using UnityEngine;

public class AddStarProp : BaseProp
{
    public AddStarProp(int row, int column, GamingScene scene)
        : base(10003, row, column, MyDefine.AddStarProp, scene)
    {

    }

    protected override void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.layer != MyDefine.LayerFailCheck)
        {
            ownerScene.OnAddNewCoins(1);
            AudioRowData ard = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<AudioSheetData>().GetRowData(_rowData.hitaudio);
            if (ard != null)
            {
                WEntry.instance.GetManager<WAudioManager>().Play(ard.key);
            }
        }

        DoDestroy();
    }

}
