/*
 * Chooses and grants simple rewards. Easy2VerifyReward works from the ball sheet and the unlock
 * records: it picks either a ball to unlock or a coin amount. A coin amount is carried as a
 * negative key until it is split into a positive amount and an EGiftType. Easy2GetReward then
 * applies that pair to DataRecord.
 */
using System.Collections.Generic;
using UnityEngine;


public static class MyTools
{
    /// <summary>
    /// Keys of ball rows with rewardType 1, filled on first use and kept for later calls.
    /// </summary>
    private static List<int> ohterGifts = new List<int>();
    /// <summary>
    ///验证简单的奖励
    ///1、属性小于0代表返回金币
    ///2、大于0代表解锁其他球
    /// </summary>
    public static bool Easy2VerifyReward(int key, out int reward, out EGiftType type)
    {
        // If the sheet has no rewardType 1 rows, the list stays empty and the sheet is scanned
        // again on every call.
        if (ohterGifts.Count == 0)
        {
            BallSheetData ballSheet = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<BallSheetData>();
            foreach (var itemData in ballSheet.key2RowDataDict.Values)
            {
                if (itemData.rewardType == 1)
                {
                    ohterGifts.Add(itemData.key);
                }
            }
        }
        bool isUnLocked = true;
        // A locked input ball is returned as the reward itself, as a Ball.
        if (!DataRecord.IsUnLockBall(key))
        {
            isUnLocked = false;
        }
        if (isUnLocked)
        {
            // Key becomes the first listed ball still locked. For example, with the list [3, 7], 3
            // unlocked and 7 locked, the reward is ball 7. If every listed ball is unlocked, key
            // ends at the last entry.
            for (int i = 0, len = ohterGifts.Count; i < len; i++)
            {
                key = ohterGifts[i];
                if (!DataRecord.IsUnLockBall(key))
                {
                    isUnLocked = false;
                    break;
                }
            }
        }
        if (isUnLocked)
        {
            //都已解锁，给金币
            key = -WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<BallSheetData>().GetRowData(key).price;
        }
        reward = key;
        // A key of zero, such as from a zero price, falls into the coin branch with a reward of 0.
        if(reward > 0)
        {
            type = EGiftType.Ball;
        }
        else
        {
            type = EGiftType.Coin;
            reward = Mathf.Abs(reward);
        }
        return true;
    }
    /// <summary>
    /// Returns false only for a type other than Ball or Coin, and then records are left unchanged.
    /// </summary>
    public static bool Easy2GetReward(EGiftType type,int reward)
    {
        switch (type)
        {
            case EGiftType.Ball:
                DataRecord.UnLockedBall(reward);
                break;
            case EGiftType.Coin:
                DataRecord.Coins += reward;
                break;
            default:
                return false;
        }
        return true;
    }
}
