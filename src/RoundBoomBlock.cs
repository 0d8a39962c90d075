/*
 * A block that, when it dies, plays the round explosion effect and the boom sound, runs the base
 * death and scoring, then crashes the area around it with three column calls.
 */
using UnityEngine;

public class RoundBoomBlock : BaseBlock
{

    public RoundBoomBlock(int number, int row, int column, BaseBlockMgr blockMgr, GameScene scene)
        : base(number, row, column, BlockType.ROUND_BOOM, blockMgr, scene, 10020)
    {
        uiInfo.gameObject.transform.localPosition = Vector3.zero;
    }

    protected override void Deal2DeadAndCalScore()
    {
        WEffect effect = new WEffect(MyDefine.ROUNDBOOM_EFFECT);
        effect.transform.position = transform.position;
        ownerScene.AddEffect(effect);

        WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.BOOMBLOCK_AUDIO);
        base.Deal2DeadAndCalScore();
        // Each call passes row - 1 and row + 1 as bounds for columns column - 1, column and column
        // + 1. For a block at row 4, column 2, that is rows 3 and 5 for columns 1, 2 and 3.
        ownerScene.CrashtBlocksByColumn(this.column - 1, this.row - 1, this.row + 1);
        ownerScene.CrashtBlocksByColumn(this.column, this.row - 1, this.row + 1);
        ownerScene.CrashtBlocksByColumn(this.column + 1, this.row - 1, this.row + 1);
    }

}
