using UnityEngine;

public enum PlayerPrefsKey
{
    /// <summary>
    /// Saved keys are probably looked up by enum name, so renaming an entry loses the player's
    /// saved value.
    /// </summary>
    BallzBouncePuzzle,//网络截取
    PresentBallKey,//当前的球的ID
    UnLockedBallsList,//球皮肤解锁列表
    CoinsNumber,//金币数量
    ScoreRecord,//最高得分记录
    ReliveNum,//复活次数
    IsShowRateBoard,//是否显示过您给评个分吧面板
    IsRateFinish,//是否已经给好评
    IsClickIcon,//是否已经点击了评分图标
    ClickIconTrack,
    ClickIconVerson,
    ShowIconTrack,
    IsClickFacebook,//有没有点击过FB
    PlayCommonTrack,
    PlayPropTrack,
    PlayChallengeTrack,
    /// <summary>
    /// Stored in seconds and used to space out ads.
    /// </summary>
    WatchADTimeUTC,//看广告完成 存的秒数，用来节流广告
    DayPlayTime,//每天玩的次数
    LastLoginTime,//最后一次登录的时间
    ContiniousDay,//连续登录的天数
    IsAdaptADjust,//是否适配过ADJUST 做免广告用的

    /// <summary>
    /// Appended on each event rather than overwritten.
    /// </summary>
    AdjustEventRecord,//记录每次ADJUST事件的路径，追加保存

    //关卡用
    IsUnlockProp,//是否解锁了道具
    IsUnlockStage,//是否解锁了关卡
    UnlockStageCount,//解锁的关卡数量
    StageScore, //存储分数
    StageStars, //存储星数

    /// <summary>
    /// 每日登录的日期
    /// </summary>
    DailyLoginDate,
    /// <summary>
    /// 每天登录的区域轨迹
    /// </summary>
    DailyLoginTrack,

}
