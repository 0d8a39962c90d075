/*
 * A block that, when it dies, plays both the column and row explosion effects and the boom sound,
 * runs the base death and scoring, then asks the scene to crash blocks in its row and then in its
 * column.
 */
using UnityEngine;

public class DoubleBoomBlock : BaseBlock
{
    public DoubleBoomBlock(int number, int row, int column, BaseBlockMgr blockMgr, GameScene scene)
        : base(number, row, column, BlockType.DOUBLE_BOOM, blockMgr, scene, 10019)
    {
        uiInfo.gameObject.transform.localPosition = Vector3.zero;
    }

    protected override void Deal2DeadAndCalScore()
    {
        WEffect effect = new WEffect(MyDefine.COLUMNBOOM_EFFECT);
        effect.transform.position = transform.position;
        ownerScene.AddEffect(effect);
        effect = new WEffect(MyDefine.ROWBOOM_EFFECT);
        effect.transform.position = transform.position;
        ownerScene.AddEffect(effect);

        WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.BOOMBLOCK_AUDIO);
        base.Deal2DeadAndCalScore();
        ownerScene.CrashBlocksByRow(this.row);
        ownerScene.CrashtBlocksByColumn(this.column);
    }
}
