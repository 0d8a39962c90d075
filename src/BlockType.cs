/// <summary>
/// A block's entityType. Each value is BounceFactory.CreateBaseBlockByType's code for that block,
/// so the undo snapshot rebuilds the same block from it.
/// </summary>
public static class BlockType
{
    public const int SQUARE = MyDefine.SquareBlock;
    public const int TRIANGLE_BL = MyDefine.TriangleBlockBL;
    public const int TRIANGLE_BR = MyDefine.TriangleBlockBR;
    public const int TRIANGLE_TR = MyDefine.TriangleBlockTR;
    public const int TRIANGLE_TL = MyDefine.TriangleBlockTL;
    public const int COLUMN_BOOM = MyDefine.ColumnBoomBlock;
    public const int DOUBLE_BOOM = MyDefine.DoubleBoomBlock;
    public const int ROUND_BOOM = MyDefine.RoundBoomBlock;
    public const int ROW_BOOM = MyDefine.RowBoomBlock;
}
