/*
 * Selects between a stage block manager and a classic one, numbered 0 and 1.
 */
using UnityEngine;

public enum BlockMgrType
{
    stageBlockMgr = 0,
    classicBlockMgr,
}
