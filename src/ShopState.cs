/*
 * Whether a shop item is locked or unlocked, numbered 0 and 1.
 */
using UnityEngine;

public enum ShopState
{
    isLocked,
    unLocked,
}
