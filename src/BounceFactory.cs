/*
 * Static factories that turn numeric type codes from level data into concrete block managers,
 * blocks and props. Each one maps a code through a switch to a single constructor. Unknown codes
 * produce null: TryCreateBlockMgrByType also returns false, CreateBaseBlockByType logs an error,
 * and CreateBasePropByType stays silent. BaseBlockMgr.CreateEntityByInfo skips a null result.
 */
using UnityEngine;

public class BounceFactory
{
    public BounceFactory()
    {

    }

    //依类型生成块管理器
    public static bool TryCreateBlockMgrByType(BlockMgrType type, Transform parent, GamingScene scene, int key, out BaseBlockMgr blockMgr)
    {
        // The out value is set first so it is null on the false path.
        blockMgr = null;
        switch (type)
        {
            case BlockMgrType.stageBlockMgr:
                blockMgr = new BaseStageBlockMgr(parent, scene, key);
                break;
            default:
                return false;
        }
        return true;
    }

    //依类型创建砖块
    public static BaseBlock CreateBaseBlockByType(int type, int number, int row, int column, BaseBlockMgr blockMgr, GamingScene scene)
    {
        BaseBlock entity = null;
        switch (type)
        {
            case MyDefine.SquareBlock:
                entity = new SquareBlock(number, row, column, blockMgr, scene);
                break;
            case MyDefine.DBSquareBlock:
                // The double square uses the same class with its number doubled: a cell of 7
                // becomes a SquareBlock of 14.
                entity = new SquareBlock(number * 2, row, column, blockMgr, scene);
                break;
            case MyDefine.TriangleBlockBL:
                entity = new TriangleBL(number, row, column, blockMgr, scene);
                break;
            case MyDefine.TriangleBlockBR:
                entity = new TriangleBR(number, row, column, blockMgr, scene);
                break;
            case MyDefine.TriangleBlockTL:
                entity = new TriangleTL(number, row, column, blockMgr, scene);
                break;
            case MyDefine.TriangleBlockTR:
                entity = new TriangleTR(number, row, column, blockMgr, scene);
                break;
            case MyDefine.ColumnBoomBlock:
                entity = new ColumnBoomBlock(number, row, column, blockMgr, scene);
                break;
            case MyDefine.RowBoomBlock:
                entity = new RowBoomBlock(number, row, column, blockMgr, scene);
                break;
            case MyDefine.DoubleBoomBlock:
                entity = new DoubleBoomBlock(number, row, column, blockMgr, scene);
                break;
            case MyDefine.RoundBoomBlock:
                entity = new RoundBoomBlock(number, row, column, blockMgr, scene);
                break;
            default:
                // Falls through to return null, which the caller skips.
                Debug.LogError("type = " + type + "不存在！");
                break;
        }
        return entity;
    }

    //依类型创建道具
    public static BaseProp CreateBasePropByType(int type, int row, int column, GamingScene scene)
    {
        BaseProp entity = null;
        switch (type)
        {
            case MyDefine.AddBallProp:
                entity = new AddBallProp(row, column, scene);
                break;
            case MyDefine.AddStarProp:
                entity = new AddStarProp(row, column, scene);
                break;
            case MyDefine.CopyProp:
                entity = new CopyBallProp(row, column, scene);         
                break;
            case MyDefine.ScatterProp:
                entity = new ScatterProp(row, column, scene);
                break;
            case MyDefine.RaycastPropR:
                entity = new RaycastPropR(row, column, scene);
                break;
            case MyDefine.RaycastPropC:
                entity = new RaycastPropC(row, column, scene);
                break;
            case MyDefine.RaycastPropCR:
                entity = new RaycastPropCR(row, column, scene);
                break;
            case MyDefine.ReboundProp:
                entity = new ReboundProp(row, column, scene);
                break;
            case MyDefine.DeadProp:
                entity = new DeadProp(row, column, scene);
                break;
            // Unknown prop codes return null without logging; unlike blocks, props receive no
            // number.
            default:
                break;
        }
        return entity;
    }
}
