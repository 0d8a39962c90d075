/*
 * A block that, when it dies, plays the row explosion effect and the boom sound, runs the base
 * death and scoring, then asks the scene to crash blocks in its own row.
 */
using UnityEngine;

public class RowBoomBlock : BaseBlock
{
    public RowBoomBlock(int number, int row, int column, BaseBlockMgr blockMgr, GameScene scene)
        : base(number, row, column, BlockType.ROW_BOOM, blockMgr, scene, 10018)
    {
        uiInfo.gameObject.transform.localPosition = Vector3.zero;
    }

    protected override void Deal2DeadAndCalScore()
    {
        WEffect effect = new WEffect(MyDefine.ROWBOOM_EFFECT);
        effect.transform.position = transform.position;
        ownerScene.AddEffect(effect);

        WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.BOOMBLOCK_AUDIO);
        base.Deal2DeadAndCalScore();
        ownerScene.CrashBlocksByRow(this.row);
    }


}
