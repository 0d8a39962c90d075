/*
 * Gift kinds: Coin at 0 and Ball at 1.
 */
using UnityEngine;

public enum EGiftType
{
    Coin = 0,
    Ball,
}
