using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>A first start on a new day opens the daily gift over Home, credits day 1, OK closes it; opened again that day it pays nothing more.</summary>
    [Fact]
    public void Daily_gift_opens_on_a_new_day_credits_the_day_and_OK_closes_it()
    {
        var run = new GameRun().Start();
        run.Frames(2);
        Assert.True(run.OnTop<DailyGiftPanel>());
        Assert.Equal(1, DataSingleton.Instance.DailyLoginTrack);
        Assert.Equal(500 + 10, DataRecord.Coins);
        Assert.Equal("Day 1", run.Text(run.Panel<DailyGiftPanel>(), "Text_day"));
        run.Click(run.Panel<DailyGiftPanel>(), "Button_ok");
        run.Frames(2);
        Assert.True(run.OnTop<HomePanel>());
        run.ui.OpenPanel<DailyGiftPanel>();
        Assert.True(run.OnTop<DailyGiftPanel>());
        Assert.Equal(500 + 10, DataRecord.Coins);
        Assert.Empty(run.Errors());
    }

    /// <summary>Play on Home lists the stages in sortIndex order with locks; Back and the back key return Home.</summary>
    [Fact]
    public void Stage_list_shows_stages_in_order_locks_and_goes_back_home()
    {
        var run = GameRun.StartAtHome();
        DataRecord.UnlockStageCount = 2;
        run.OpenStageList();
        ChallengePanel list = run.Panel<ChallengePanel>();
        Assert.Equal("Stage:2/3", run.Text(list, "Text_levelTips"));
        Assert.Equal(DataRecord.Coins.ToString(), run.Text(list, "Text_coins"));
        List<Transform> items = Items(list);
        Assert.Equal(new[] { "1", "2", "3" }, items.Select(i => GameRun.Node(i, "Text_item_title").GetComponent<Text>().text));
        Assert.Equal(new[] { false, false, true }, items.Select(i => GameRun.Node(i, "Image_lock").gameObject.activeSelf));
        run.Click(list, "Button_back");
        run.Until(() => run.OnTop<HomePanel>(), 120);
        run.OpenStageList();
        Host.PressKey(KeyCode.Escape);
        run.Until(() => run.OnTop<HomePanel>(), 120);
        Assert.Empty(run.Errors());
    }

    /// <summary>Tapping an unlocked stage opens GamePanel with its number, coins, balls and first rows; a locked one does nothing.</summary>
    [Fact]
    public void Tapping_an_unlocked_stage_starts_it_and_a_locked_one_does_nothing()
    {
        var run = GameRun.StartAtHome();
        run.OpenStageList();
        List<Transform> items = Items(run.Panel<ChallengePanel>());
        run.Click(items[1], "item_challenge_component");
        run.Frames(30);
        Assert.True(run.OnTop<ChallengePanel>());
        Assert.Contains("[Error] unlock", run.log);
        run.Click(items[0], "item_challenge_component");
        run.Until(() => run.OnTop<GamePanel>(), 120);
        GamePanel game = run.Panel<GamePanel>();
        Assert.Equal("Stage 1", run.Text(game, "Text_stasortindex"));
        Assert.Equal(DataRecord.Coins.ToString(), run.Text(game, "Text_coins"));
        Assert.Equal("X3", run.Text(game, "Text_ballCount"));
        Assert.Equal(3, GameRun.Scene.ballMgr.ballsCount);
        // stage 101: bottom config row "5,0,21,0,32,0,1"/"1,0,0,0,0,0,1" on screen row 1, top row "1,0,3,0,4,0,7"/"2,0,1,0,1,0,1" on row 2
        var blocks = GameRun.Board().OfType<BaseBlock>().Select(b => (b.row, b.column, b.entityType, b.number)).OrderBy(b => b).ToArray();
        Assert.Equal(new[] { (1, 0, 5, 1), (1, 6, 1, 1), (2, 0, 1, 2), (2, 2, 3, 1), (2, 4, 4, 1), (2, 6, 7, 1) }, blocks);
        var props = GameRun.Board().OfType<BaseProp>().Select(p => (p.row, p.column, p.entityType)).OrderBy(p => p).ToArray();
        Assert.Equal(new[] { (1, 2, 21), (1, 4, 32) }, props);
        Assert.DoesNotContain(run.Errors(), l => l != "[Error] unlock");
    }

    /// <summary>Daily gift: a second check or a second start on the same day doesn't open it; the day after day 7 is day 1 again.</summary>
    [Fact]
    public void Daily_gift_opens_once_a_day_and_wraps_to_day_1_after_day_7()
    {
        var run = new GameRun().Start();
        Assert.False(DataSingleton.Instance.CheckDailyLogin());
        run = new GameRun(run.dataPath).Start();
        run.Frames(2);
        Assert.NotEqual(WDefine.Opened, run.Panel<DailyGiftPanel>().state);
        Assert.Equal(500 + 10, DataRecord.Coins);
        run = new GameRun(run.dataPath);
        DataSingleton.Instance.DailyLoginDate = DateTime.Now.AddDays(-1);
        DataSingleton.Instance.DailyLoginTrack = 7;
        run.Start();
        run.Frames(2);
        Assert.True(run.OnTop<DailyGiftPanel>());
        Assert.Equal(1, DataSingleton.Instance.DailyLoginTrack);
        Assert.Equal(500 + 10 + 10, DataRecord.Coins);
    }

    /// <summary>Stage list: a later open refreshes the locks and the "Stage:u/n" count from UnlockStageCount.</summary>
    [Fact]
    public void Stage_list_reopened_after_an_unlock_shows_the_new_locks()
    {
        var run = GameRun.StartAtHome();
        run.OpenStageList();
        run.Click(run.Panel<ChallengePanel>(), "Button_back");
        run.Until(() => run.OnTop<HomePanel>(), 120);
        DataRecord.UnlockStageCount = 3;
        run.OpenStageList();
        ChallengePanel list = run.Panel<ChallengePanel>();
        Assert.Equal("Stage:3/3", run.Text(list, "Text_levelTips"));
        Assert.All(Items(list), i => Assert.False(GameRun.Node(i, "Image_lock").gameObject.activeSelf));
    }

    /// <summary>Stage list of many stages, opened scrolled down to the unlocked rows: every row is still built, as no scroll listener rebuilds one.</summary>
    [Fact]
    public void Stage_list_of_many_stages_opened_scrolled_down_keeps_every_row()
    {
        var run = GameRun.StartAtHome();
        List<LevelInfoRowData> stages = DataSingleton.Instance.levelInfoDataList;
        int shipped = stages.Count;
        try
        {
            for (int i = shipped + 1; i <= 24; i++)
                stages.Add(new LevelInfoRowData { key = 100 + i, sortIndex = i });
            DataRecord.UnlockStageCount = 20;
            run.OpenStageList();
            Assert.Equal(Enumerable.Range(1, 24).Select(i => i.ToString()), Items(run.Panel<ChallengePanel>()).Select(i => GameRun.Node(i, "Text_item_title").GetComponent<Text>().text));
        }
        finally
        {
            stages.RemoveRange(shipped, stages.Count - shipped);
        }
    }

    /// <summary>The open panels show config.ini's language (english) and ChangeLanguage switches them to the chinese column; a closed panel keeps its texts.</summary>
    [Fact]
    public void Open_panels_show_the_configured_language_and_follow_ChangeLanguage()
    {
        SystemLanguage language = ClientConfig.LANGUAGE;
        try
        {
            var run = new GameRun().Start();
            Transform play = GameRun.Node(run.Panel<HomePanel>().gameObject.transform, "Button_play_home");
            Assert.Equal("Play", play.GetComponentInChildren<Text>().text);
            Assert.Equal("Daily gift", run.Text(run.Panel<DailyGiftPanel>(), "Text_title"));
            run.ui.OpenPanel<RatePanel>();
            run.ui.ClosePanel<RatePanel>();
            ClientConfig.ChangeLanguage(SystemLanguage.Chinese);
            Assert.Equal("开始", play.GetComponentInChildren<Text>().text);
            Assert.Equal("每日礼物", run.Text(run.Panel<DailyGiftPanel>(), "Text_title"));
            Assert.Equal("Rate us", run.Text(run.Panel<RatePanel>(), "Text_title_rate"));
        }
        finally
        {
            ClientConfig.LANGUAGE = language;
        }
    }

    /// <summary>GetLanguageText picks the row by id, the column by language, and fills {0}.</summary>
    [Fact]
    public void Language_text_is_looked_up_by_id_and_language_and_formatted()
    {
        new GameRun().Start();
        Assert.Equal("Day 3", WTools.GetLanguageText(114002, 3));
        Assert.Equal("第3天", WTools.GetLanguageText(114002, SystemLanguage.ChineseSimplified, 3));
        Assert.Equal("OK", WTools.GetLanguageText(114003));
    }

    /// <summary>The back key on Home asks the platform SDK for its exit dialog.</summary>
    [Fact]
    public void Back_key_on_home_shows_the_exit_dialog()
    {
        var run = GameRun.StartAtHome();
        Host.PressKey(KeyCode.Escape);
        run.Frames(1);
        Assert.Contains("[MagicSdk] show exit dialog", run.log);
        Assert.True(run.OnTop<HomePanel>());
    }

    /// <summary>The stage items under the list's Content node, in the order they were laid out (row by row).</summary>
    private static List<Transform> Items(ChallengePanel list)
    {
        Transform content = GameRun.Node(list.gameObject.transform, "Content");
        var items = new List<Transform>();
        for (int i = 0; i < content.childCount; i++)
        {
            if (content.GetChild(i).gameObject.activeSelf)
                items.Add(content.GetChild(i));
        }
        return items.OrderBy(t => -((RectTransform)t).anchoredPosition.y).ThenBy(t => ((RectTransform)t).anchoredPosition.x).ToList();
    }
}
