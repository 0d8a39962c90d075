using UnityEngine;

public enum BallState
{
    /// <summary>
    /// 还未发射
    /// </summary>
    newball,
    /// <summary>
    /// 常规
    /// </summary>
    normal,

    /// <summary>
    /// Besides ball states that are not yet launched or are normal, this marks balls created by
    /// duplication.
    /// </summary>
    copyball
}
