/*
 * A plain block of type SQUARE that only centers its number label and adds no behavior to
 * BaseBlock.
 */
using UnityEngine;

public class SquareBlock : BaseBlock
{

    public SquareBlock(int number, int row, int column, BaseBlockMgr blockMgr, GameScene scene)
        : base(number, row, column, BlockType.SQUARE, blockMgr, scene, 10001)
    {
        uiInfo.gameObject.transform.localPosition = Vector3.zero;
    }
}
