/*
 * Four triangle blocks that differ only in block type, config id and where the number label sits;
 * each shifts the label 0.2 units on both axes toward the corner named by its type.
 */
using UnityEngine;

public class TriangleBL : BaseBlock
{

    public TriangleBL(int number, int row, int column, BaseBlockMgr blockMgr, GameScene scene)
        : base(number, row, column, BlockType.TRIANGLE_BL, blockMgr, scene, 10004)
    {
        // The offsets are in local units. TriangleBL moves the label 0.2 left and 0.2 down, and
        // the other three flip the signs to match their corner.
        uiInfo.gameObject.transform.localPosition = new Vector2(-0.2f, -0.2f);
    }
}

public class TriangleBR : BaseBlock
{

    public TriangleBR(int number, int row, int column, BaseBlockMgr blockMgr, GameScene scene)
        : base(number, row, column, BlockType.TRIANGLE_BR, blockMgr, scene, 10005)
    {
        uiInfo.gameObject.transform.localPosition = new Vector2(0.2f, -0.2f);
    }
}

public class TriangleTL : BaseBlock
{

    public TriangleTL(int number, int row, int column, BaseBlockMgr blockMgr, GameScene scene)
        : base(number, row, column, BlockType.TRIANGLE_TL, blockMgr, scene, 10006)
    {
        uiInfo.gameObject.transform.localPosition = new Vector2(-0.2f, 0.2f);
    }
}

public class TriangleTR : BaseBlock
{

    public TriangleTR(int number, int row, int column, BaseBlockMgr blockMgr, GameScene scene)
        : base(number, row, column, BlockType.TRIANGLE_TR, blockMgr, scene, 10007)
    {
        uiInfo.gameObject.transform.localPosition = new Vector2(0.2f, 0.2f);
    }
}
