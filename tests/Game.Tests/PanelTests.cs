/*
 * Drives the game's UI panels through the GameRun harness as a player would. Each test starts at
 * Home, clicks buttons by node name, lets frames pass with Frames or Until, and then asserts
 * coins, volumes, saved preferences, board numbers and which panel is on top. The private helpers
 * read the live board as blocks ordered bottom row first, then left to right, so that two board
 * states compare as plain int arrays. Toggle flips both volume buttons on a panel and checks the
 * result, and Faults ignores the expected stats-send error once a stage has been cleared.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PanelTests
{
    /// <summary>Pause from the button and the back key; Continue, Restart (a fresh combo too) and Home.</summary>
    [Fact]
    public void Pause_freezes_time_and_continue_restart_home_act()
    {
        var run = GameRun.StartAtHome();
        run.PlayStage(1);
        // Records the board before any hit, so that the Restart further down can be shown to
        // rebuild it.
        int[] opening = Numbers();
        run.Click(run.Panel<GamePanel>(), "Button_pause");
        Assert.True(run.OnTop<PausePanel>());
        // Pausing must stop scaled time. With the stub Time, a timeScale of 0 makes deltaTime 0 on
        // every frame, so anything driven by scaled time stands still.
        Assert.Equal(0f, Time.timeScale);
        run.Click(run.Panel<PausePanel>(), "Button_continue_pause");
        // Continue is not asserted at once: the test waits until GamePanel is back on top and only
        // then checks that timeScale is 1 again.
        run.Until(() => run.OnTop<GamePanel>());
        Assert.Equal(1f, Time.timeScale);

        // One hit changes a block number. Without it, the equality after Restart would pass even
        // if Restart did nothing.
        GameRun.Hit(run.Shoot()[0], Blocks()[0]);
        Assert.NotEqual(opening, Numbers());
        // The back key must open the same pause panel as the button, after a single frame.
        Host.PressKey(KeyCode.Escape);
        run.Frames(1);
        Assert.True(run.OnTop<PausePanel>());
        run.Click(run.Panel<PausePanel>(), "Button_restart_pause");
        run.Until(() => run.OnTop<GamePanel>());
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(opening, Numbers());
        // Hit all kills the five blocks of 1 with a combo that starts afresh: 10 + 20 + 30 + 40 + 50.
        run.Click(run.Panel<GamePanel>(), "Button_hitblocks");
        Assert.Equal(150, GameRun.Scene.blockMgr.presentScore);

        // Home is reached through Pause, so timeScale is 0 when the button is clicked. It must be
        // 1 again on ChallengePanel, or scaled time would stay stopped outside the stage.
        run.Click(run.Panel<GamePanel>(), "Button_pause");
        run.Click(run.Panel<PausePanel>(), "Button_home_pause");
        run.Until(() => run.OnTop<ChallengePanel>());
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(run.Errors());
    }

    /// <summary>Hit all, add balls and back step cost 30 each; recall is free; the ad video gives 45.</summary>
    [Fact]
    public void Coin_helpers_cost_thirty_and_recall_is_free()
    {
        var run = GameRun.StartAtHome();
        run.PlayStage(1);
        GamePanel game = run.Panel<GamePanel>();
        // Every cost below is checked against this starting balance: 30 after Hit all, 60 after
        // Add balls, 90 after Back step.
        int coins = DataRecord.Coins;
        int[] before = Numbers();
        run.Click(game, "Button_hitblocks");
        Assert.Equal(coins - 30, DataRecord.Coins);
        // Hit all keeps floor(n × 0.65) of every number and drops blocks that reach 0. A 10
        // becomes 6 (6.5 rounded down), and a 1 becomes 0 and disappears. This is why Hit all in
        // the pause test removes the five blocks of 1.
        Assert.Equal(before.Select(n => Mathf.FloorToInt(n * 0.65f)).Where(n => n > 0), Numbers());

        int balls = GameRun.Scene.ballMgr.ballsCount;
        run.Click(game, "Button_addballs");
        Assert.Equal(coins - 60, DataRecord.Coins);
        // Add balls charges the second 30 and adds exactly 50 balls to the count for the turn.
        Assert.Equal(balls + 50, GameRun.Scene.ballMgr.ballsCount);
        run.Shoot();
        run.Click(game, "Button_downball");
        run.EndTurn();
        Assert.Equal(coins - 60, DataRecord.Coins);
        // Recall charges nothing. After the turn ends, ballsCount is back to its value before Add
        // balls, so the 50 extra balls do not carry into the next turn.
        Assert.Equal(balls, GameRun.Scene.ballMgr.ballsCount);

        // The board at the start of this turn, which Back step must bring back after the hit
        // below.
        int[] saved = Numbers();
        GameRun.Hit(run.Shoot()[0], Blocks()[0]);
        run.Click(game, "Button_backstep");
        Assert.Equal(coins - 90, DataRecord.Coins);
        Assert.Equal(saved, Numbers());

        // 10 coins is below the price of 30, so Hit all is refused and the ad offer opens instead.
        DataRecord.Coins = 10;
        run.Click(game, "Button_hitblocks");
        Assert.True(run.OnTop<ADTipsPanel>());
        run.Click(run.Panel<ADTipsPanel>(), "Button_start_tips");
        run.Until(() => run.OnTop<GiftTipsPanel>());
        // Watching the video adds 45 to the 10 coins, giving 55. Nothing is charged for the
        // refused Hit all, because 55 is exactly 10 + 45.
        Assert.Equal(55, DataRecord.Coins);
        Assert.Empty(run.Errors());
    }

    /// <summary>Coin helpers with too few coins: nothing is charged or applied, ADTipsPanel opens.</summary>
    [Fact]
    public void Coin_helpers_are_refused_when_coins_are_short()
    {
        var run = GameRun.StartAtHome();
        run.PlayStage(1);
        GamePanel game = run.Panel<GamePanel>();
        // A hit first, so that Back step has a change it could undo. The unchanged numbers then
        // show that the refused Back step did nothing.
        GameRun.Hit(run.Shoot()[0], Blocks()[0]);
        int[] numbers = Numbers();
        int balls = GameRun.Scene.ballMgr.ballsCount;
        // One coin short of the price of 30, the closest case that must still be refused.
        DataRecord.Coins = 29;
        foreach (string button in new[] { "Button_hitblocks", "Button_addballs", "Button_backstep" })
        {
            run.Click(game, button);
            // The button name is passed as the assertion message, so a failure names the helper
            // that failed.
            Assert.True(run.OnTop<ADTipsPanel>(), button);
            Assert.Equal(29, DataRecord.Coins);
            Assert.Equal(numbers, Numbers());
            Assert.Equal(balls, GameRun.Scene.ballMgr.ballsCount);
            // Cancelling closes the offer. The loop waits for GamePanel to be on top before it
            // tries the next button.
            run.Click(run.Panel<ADTipsPanel>(), "Button_cancel_tips");
            run.Until(() => run.OnTop<GamePanel>());
        }
    }

    /// <summary>Back step after a turn restores the board saved at the end of that turn, not the opening one.</summary>
    [Fact]
    public void Back_step_restores_the_board_saved_after_the_last_turn()
    {
        var run = GameRun.StartAtHome();
        run.PlayStage(1);
        int[] opening = Numbers();
        Ball ball = run.Shoot()[0];
        // Hits every bottom-row block once with the same ball.
        foreach (BaseBlock block in Blocks().Where(b => b.row == 1))
            GameRun.Hit(ball, block);
        run.Click(run.Panel<GamePanel>(), "Button_downball");
        // The end of this turn saves the undo point. Back step must return to this board, not to
        // the opening one.
        run.EndTurn();
        int[] afterTurn = Numbers();
        // Proves that the turn changed the board. Otherwise the final equality could not tell the
        // two saved boards apart.
        Assert.NotEqual(opening, afterTurn);
        ball = run.Shoot()[0];
        // Indexes 1 and 2 are taken from the bottom-first order after the board has moved, so they
        // are the second and third live blocks now.
        GameRun.Hit(ball, Blocks()[1]);
        GameRun.Hit(ball, Blocks()[2]);
        run.Click(run.Panel<GamePanel>(), "Button_backstep");
        Assert.Equal(afterTurn, Numbers());
        Assert.Empty(run.Errors());
    }

    /// <summary>The toggles on Home, Pause, Stapass and Stafail flip both volumes; the music plays by key.</summary>
    [Fact]
    public void Music_and_sound_toggles_flip_the_volumes_on_every_panel()
    {
        var run = GameRun.StartAtHome();
        // Marks the game as already rated, so that clearing stage 1 below leaves StapassPanel on
        // top with no StarRatePanel over it. The star-rate test resets this flag to get that board
        // back.
        DataRecord.IsRate = true;
        // The first AudioSource on the WAudioManager object is the music source. The expected clip
        // is bgm, already playing at Home.
        AudioSource music = GameObject.Find("WAudioManager").GetComponents<AudioSource>()[0];
        Assert.True(music.isPlaying);
        Assert.Equal("bgm", music.clip.name);
        // Each Toggle call flips both volumes, so the expected values alternate: Home turns them
        // from 1 to 0, Pause back to 1, Stapass to 0 and Stafail to 1.
        Toggle(run, run.Panel<HomePanel>(), "Button_music_home", "Button_sound_home", 0f);
        Assert.Equal(0f, music.volume);

        run.PlayStage(1);
        run.Click(run.Panel<GamePanel>(), "Button_pause");
        Toggle(run, run.Panel<PausePanel>(), "Button_music_pause", "Button_sound_pause", 1f);
        Assert.Equal(1f, music.volume);
        run.Click(run.Panel<PausePanel>(), "Button_continue_pause");

        run.ClearStage1();
        Toggle(run, run.Panel<StapassPanel>(), "Button_music_over", "Button_sound_over", 0f);
        run.Click(run.Panel<StapassPanel>(), "Button_replay_over");
        run.Until(() => run.OnTop<GamePanel>());
        // Touching the fail line with a block's collider fails the stage. The test expects
        // StafailPanel next.
        GameRun.Touch(GameRun.FailLine.gameObject, Blocks()[0].collider2D);
        run.Until(() => run.OnTop<StafailPanel>());
        Toggle(run, run.Panel<StafailPanel>(), "Button_music_over", "Button_sound_over", 1f);
        // Faults instead of Errors: the stage 1 clear above sends the stats request, and its
        // failure is logged here.
        Assert.Empty(Faults(run));
    }

    /// <summary>Volumes switched off in a stage are still off after the next start on the same data.</summary>
    [Fact]
    public void Music_and_sound_stay_off_across_starts()
    {
        var run = GameRun.StartAtHome();
        run.PlayStage(1);
        run.Click(run.Panel<GamePanel>(), "Button_pause");
        Toggle(run, run.Panel<PausePanel>(), "Button_music_pause", "Button_sound_pause", 0f);

        // A second GameRun on the same data path starts the game again, so volumes of 0 here must
        // come from saved data, not from the previous run's objects.
        new GameRun(run.dataPath).Start();
        Assert.Equal(0f, WEntry.instance.GetManager<WAudioManager>().music_volume);
        Assert.Equal(0f, WEntry.instance.GetManager<WAudioManager>().effect_volume);
        // The saved music volume must reach the music AudioSource itself, not only the manager's
        // fields.
        Assert.Equal(0f, GameObject.Find("WAudioManager").GetComponents<AudioSource>()[0].volume);
    }

    /// <summary>Rate from Home marks rated, opens the store and thanks; email opens a mailto with text 108001.</summary>
    [Fact]
    public void Rate_opens_the_store_and_email_opens_a_mail()
    {
        var run = GameRun.StartAtHome();
        run.Click(run.Panel<HomePanel>(), "Button_rate_home");
        Assert.True(run.OnTop<RatePanel>());
        run.Click(run.Panel<RatePanel>(), "Button_rate_rate");
        run.Until(() => run.OnTop<ThankPanel>());
        Assert.True(DataRecord.IsRate);
        // The store is opened through OpenURL with a market link that carries the bundle id, and
        // the log shows it.
        Assert.Contains("OpenURL: market://details?id=" + MagicSDKUtil.BundleId, run.log);
        run.Click(run.Panel<ThankPanel>(), "Button_close_thank");
        run.Until(() => run.OnTop<HomePanel>());

        run.Click(run.Panel<HomePanel>(), "Button_rate_home");
        run.Click(run.Panel<RatePanel>(), "Button_email_rate");
        // The email button may open its mail only after some frames, so the test waits until the
        // log has the mailto line.
        run.Until(() => run.log.Contains("OpenURL: mailto:"));
        // Takes the first log line with the mailto URL. Anything before "mailto:" on that line is
        // cut off before the next check.
        string url = run.log.Split('\n').First(l => l.Contains("OpenURL: mailto:")).Trim();
        Assert.StartsWith("mailto:support@mail.example?subject=", url.Substring(url.IndexOf("mailto:")));
        // The subject runs from just after "subject=" (8 characters) up to "&body=". Its length is
        // the index of "&body=" minus the index of "subject=" minus 8.
        string subject = url.Substring(url.IndexOf("subject=") + 8, url.IndexOf("&body=") - url.IndexOf("subject=") - 8);
        Assert.StartsWith(Application.productName + "(", System.Uri.UnescapeDataString(subject));
        // The body, once unescaped, must equal the language text with id 108001. The 6 skipped
        // characters are "&body=".
        Assert.Equal(WTools.GetLanguageText(108001), System.Uri.UnescapeDataString(url.Substring(url.IndexOf("&body=") + 6)));
        Assert.Empty(run.Errors());
    }

    /// <summary>The star-rate board after a clear: 1-3 stars only thank, 4-5 stars also open the store.</summary>
    [Fact]
    public void Star_rate_opens_the_store_only_for_four_or_five_stars()
    {
        var run = GameRun.StartAtHome();
        run.PlayStage(1);
        run.ClearStage1();
        run.Until(() => run.OnTop<StarRatePanel>());
        // Three stars is below the store threshold: the player is thanked and marked as rated, but
        // no market URL is opened.
        run.Click(run.Panel<StarRatePanel>(), "GreyStar_3");
        run.Until(() => run.OnTop<ThankPanel>());
        Assert.True(DataRecord.IsRate);
        Assert.DoesNotContain("OpenURL: market://", run.log);
        run.Click(run.Panel<ThankPanel>(), "Button_close_thank");

        // Both flags are reset, so that the next clear shows the star-rate board again.
        DataRecord.IsRate = false;
        DataRecord.IsShowRateBoard = 0;
        // With ThankPanel closed, StapassPanel is under it again and Replay starts stage 1 afresh.
        run.Click(run.Panel<StapassPanel>(), "Button_replay_over");
        run.Until(() => run.OnTop<GamePanel>());
        run.ClearStage1();
        run.Until(() => run.OnTop<StarRatePanel>());
        run.Click(run.Panel<StarRatePanel>(), "GreyStar_4");
        run.Until(() => run.OnTop<ThankPanel>());
        Assert.True(DataRecord.IsRate);
        Assert.Contains("OpenURL: market://details?id=" + MagicSDKUtil.BundleId, run.log);
        Assert.Empty(Faults(run));
    }

    /// <summary>The shop lists the skins with lock and price; a locked skin is bought and used by the next stage's balls.</summary>
    [Fact]
    public void Shop_buys_a_skin_that_the_next_stage_uses()
    {
        var run = GameRun.StartAtHome();
        run.Click(run.Panel<HomePanel>(), "Button_shop_home");
        Assert.True(run.OnTop<ShopPanel>());
        // Content holds one item per skin, in shop order.
        Transform content = GameRun.Node(run.Panel<ShopPanel>().gameObject.transform, "Content");
        Assert.Equal(3, content.childCount);
        // Only the first skin starts unlocked. The prices show its text as empty and the other two
        // as 100 and 200.
        Assert.Equal(new[] { false, true, true }, Items(content, "Image_lock"));
        Assert.Equal(new[] { "", "100", "200" }, Enumerable.Range(0, 3).Select(i => GameRun.Node(content.GetChild(i), "Text_price").GetComponent<Text>().text));

        int coins = DataRecord.Coins;
        // Buying skin 2 takes its 100 coins, unlocks ball key 10002 and selects it, as the lock
        // and select marks that follow show.
        run.Click(content.GetChild(1), "item_shop_component");
        Assert.Equal(coins - 100, DataRecord.Coins);
        Assert.True(DataRecord.IsUnLockBall(10002));
        Assert.Equal(new[] { false, false, true }, Items(content, "Image_lock"));
        Assert.Equal(new[] { false, true, false }, Items(content, "Image_select"));

        run.Click(run.Panel<ShopPanel>(), "Button_back");
        run.Until(() => run.OnTop<HomePanel>());
        run.PlayStage(1);
        // The next stage shoots balls with the bought skin: the first ball's rowData key is 10002.
        Assert.Equal(10002, run.Shoot()[0].rowData.key);
        Assert.Empty(run.Errors());
    }

    /// <summary>An unlocked skin is selected for free; a locked one with too few coins opens ADTipsPanel and stays locked.</summary>
    [Fact]
    public void Shop_selects_unlocked_skins_free_and_refuses_short_buys()
    {
        var run = GameRun.StartAtHome();
        run.Click(run.Panel<HomePanel>(), "Button_shop_home");
        Transform content = GameRun.Node(run.Panel<ShopPanel>().gameObject.transform, "Content");
        // 150 is enough for the 100 skin but leaves 50, which is short of the 200 skin.
        DataRecord.Coins = 150;
        run.Click(content.GetChild(1), "item_shop_component");
        Assert.Equal(50, DataRecord.Coins);

        run.Click(content.GetChild(2), "item_shop_component");
        Assert.True(run.OnTop<ADTipsPanel>());
        Assert.Equal(50, DataRecord.Coins);
        Assert.False(DataRecord.IsUnLockBall(10003));
        // The refused buy must also leave the selected ball at 10002 in PlayerPrefs.
        Assert.Equal(10002, PlayerPrefs.GetInt(PlayerPrefsKey.PresentBallKey.ToString()));
        run.Click(run.Panel<ADTipsPanel>(), "Button_cancel_tips");

        // Skin 1 is already unlocked, so selecting it costs nothing and stores 10001 as the
        // present ball.
        run.Click(content.GetChild(0), "item_shop_component");
        Assert.Equal(50, DataRecord.Coins);
        Assert.Equal(10001, PlayerPrefs.GetInt(PlayerPrefsKey.PresentBallKey.ToString()));
        Assert.Equal(new[] { true, false, false }, Items(content, "Image_select"));
    }

    /// <summary>Live blocks on the board, bottom row first, left to right.</summary>
    private static List<BaseBlock> Blocks()
    {
        // Only BaseBlock entries of the board are kept, so props do not count. Rows are sorted
        // first, then columns.
        return GameRun.Board().OfType<BaseBlock>().OrderBy(b => b.row).ThenBy(b => b.column).ToList();
    }

    private static int[] Numbers()
    {
        // Numbers in the order of Blocks, so two arrays compare cell by cell. A block that
        // disappears also makes them differ in length.
        return Blocks().Select(b => b.number).ToArray();
    }

    /// <summary>Clicks the music and the sound toggle; both volumes must then be the expected value.</summary>
    private static void Toggle(GameRun run, WPanel panel, string musicButton, string soundButton, float expected)
    {
        // Each click flips one volume, so after both clicks the expected value is the opposite of
        // what both volumes were before.
        run.Click(panel, musicButton);
        run.Click(panel, soundButton);
        Assert.Equal(expected, WEntry.instance.GetManager<WAudioManager>().music_volume);
        Assert.Equal(expected, WEntry.instance.GetManager<WAudioManager>().effect_volume);
    }

    /// <summary>Errors besides the stats GET of a cleared stage failing (no stats server here).</summary>
    private static string[] Faults(GameRun run)
    {
        return run.Errors().Where(l => !l.Contains("发送失败")).ToArray();
    }

    private static bool[] Items(Transform content, string node)
    {
        // For each shop item in child order: whether the named node is active on its own,
        // regardless of its parents.
        return Enumerable.Range(0, content.childCount).Select(i => GameRun.Node(content.GetChild(i), node).gameObject.activeSelf).ToArray();
    }
}
