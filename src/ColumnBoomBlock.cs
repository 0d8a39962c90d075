/*
 * A block that, when it dies, plays the column explosion effect and the boom sound, runs the base
 * death and scoring, and then asks the scene to crash blocks in its column.
 */
using UnityEngine;

public class ColumnBoomBlock : BaseBlock
{

    public ColumnBoomBlock(int number, int row, int column, BaseBlockMgr blockMgr, GameScene scene)
        : base(number, row, column, BlockType.COLUMN_BOOM, blockMgr, scene, 10017)
    {
        uiInfo.gameObject.transform.localPosition = Vector3.zero;
    }

    protected override void Deal2DeadAndCalScore()
    {
        WEffect effect = new WEffect(MyDefine.COLUMNBOOM_EFFECT);
        effect.transform.position = transform.position;
        ownerScene.AddEffect(effect);
        WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.BOOMBLOCK_AUDIO);
        base.Deal2DeadAndCalScore();
        ownerScene.CrashtBlocksByColumn(this.column);
    }

}
