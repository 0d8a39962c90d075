using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PanelTests
{
    /// <summary>Job 8: pause from the button and the back key; Continue, Restart and Home.</summary>
    [Fact]
    public void Pause_freezes_time_and_continue_restart_home_act()
    {
        var run = StartHome();
        EnterStage(run);
        int[] opening = Numbers();
        run.Click(run.Panel<GamePanel>(), "Button_pause");
        Assert.True(run.OnTop<PausePanel>());
        Assert.Equal(0f, Time.timeScale);
        run.Click(run.Panel<PausePanel>(), "Button_continue_pause");
        run.Until(() => run.OnTop<GamePanel>());
        Assert.Equal(1f, Time.timeScale);

        Shoot(run);
        Hit(Blocks()[0]);
        Assert.NotEqual(opening, Numbers());
        Host.PressKey(KeyCode.Escape);
        run.Frames(1);
        Assert.True(run.OnTop<PausePanel>());
        run.Click(run.Panel<PausePanel>(), "Button_restart_pause");
        run.Until(() => run.OnTop<GamePanel>());
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(opening, Numbers());

        run.Click(run.Panel<GamePanel>(), "Button_pause");
        run.Click(run.Panel<PausePanel>(), "Button_home_pause");
        run.Until(() => run.OnTop<ChallengePanel>());
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(run.Errors());
    }

    /// <summary>Job 9: hit all, add balls and back step cost 30 each; recall is free; the ad video gives 45.</summary>
    [Fact]
    public void Coin_helpers_cost_thirty_and_recall_is_free()
    {
        var run = StartHome();
        EnterStage(run);
        GamePanel game = run.Panel<GamePanel>();
        int coins = DataRecord.Coins;
        int[] before = Numbers();
        run.Click(game, "Button_hitblocks");
        Assert.Equal(coins - 30, DataRecord.Coins);
        Assert.Equal(before.Select(n => Mathf.FloorToInt(n * 0.65f)).Where(n => n > 0), Numbers());

        int balls = Scene.ballMgr.ballsCount;
        run.Click(game, "Button_addballs");
        Assert.Equal(coins - 60, DataRecord.Coins);
        Assert.Equal(balls + 50, Scene.ballMgr.ballsCount);
        Shoot(run);
        run.Click(game, "Button_downball");
        EndTurn(run);
        Assert.Equal(coins - 60, DataRecord.Coins);
        Assert.Equal(balls, Scene.ballMgr.ballsCount);

        int[] saved = Numbers();
        Shoot(run);
        Hit(Blocks()[0]);
        run.Click(game, "Button_backstep");
        Assert.Equal(coins - 90, DataRecord.Coins);
        Assert.Equal(saved, Numbers());

        DataRecord.Coins = 10;
        run.Click(game, "Button_hitblocks");
        Assert.True(run.OnTop<ADTipsPanel>());
        run.Click(run.Panel<ADTipsPanel>(), "Button_start_tips");
        run.Until(() => run.OnTop<GiftTipsPanel>());
        Assert.Equal(55, DataRecord.Coins);
        Assert.Empty(run.Errors());
    }

    /// <summary>Coin helpers with too few coins: nothing is charged or applied, ADTipsPanel opens.</summary>
    [Fact]
    public void Coin_helpers_are_refused_when_coins_are_short()
    {
        var run = StartHome();
        EnterStage(run);
        GamePanel game = run.Panel<GamePanel>();
        Shoot(run);
        Hit(Blocks()[0]);
        int[] numbers = Numbers();
        int balls = Scene.ballMgr.ballsCount;
        DataRecord.Coins = 29;
        foreach (string button in new[] { "Button_hitblocks", "Button_addballs", "Button_backstep" })
        {
            run.Click(game, button);
            Assert.True(run.OnTop<ADTipsPanel>(), button);
            Assert.Equal(29, DataRecord.Coins);
            Assert.Equal(numbers, Numbers());
            Assert.Equal(balls, Scene.ballMgr.ballsCount);
            run.Click(run.Panel<ADTipsPanel>(), "Button_cancel_tips");
            run.Until(() => run.OnTop<GamePanel>());
        }
    }

    /// <summary>Back step after a turn restores the board saved at the end of that turn, not the opening one.</summary>
    [Fact]
    public void Back_step_restores_the_board_saved_after_the_last_turn()
    {
        var run = StartHome();
        EnterStage(run);
        int[] opening = Numbers();
        Shoot(run);
        Hit(Blocks()[0]);
        run.Click(run.Panel<GamePanel>(), "Button_downball");
        EndTurn(run);
        int[] afterTurn = Numbers();
        Assert.NotEqual(opening, afterTurn);
        Shoot(run);
        Hit(Blocks()[1]);
        Hit(Blocks()[2]);
        run.Click(run.Panel<GamePanel>(), "Button_backstep");
        Assert.Equal(afterTurn, Numbers());
        Assert.Empty(run.Errors());
    }

    /// <summary>Job 10: the toggles on Home, Pause, Stapass and Stafail flip both volumes; the music plays by key.</summary>
    [Fact]
    public void Music_and_sound_toggles_flip_the_volumes_on_every_panel()
    {
        var run = StartHome();
        DataRecord.IsRate = true;
        AudioSource music = GameObject.Find("WAudioManager").GetComponents<AudioSource>()[0];
        Assert.True(music.isPlaying);
        Assert.Equal("bgm", music.clip.name);
        Toggle(run, run.Panel<HomePanel>(), "Button_music_home", "Button_sound_home", 0f);
        Assert.Equal(0f, music.volume);

        EnterStage(run);
        run.Click(run.Panel<GamePanel>(), "Button_pause");
        Toggle(run, run.Panel<PausePanel>(), "Button_music_pause", "Button_sound_pause", 1f);
        Assert.Equal(1f, music.volume);
        run.Click(run.Panel<PausePanel>(), "Button_continue_pause");

        ClearStage(run);
        Toggle(run, run.Panel<StapassPanel>(), "Button_music_over", "Button_sound_over", 0f);
        run.Click(run.Panel<StapassPanel>(), "Button_replay_over");
        run.Until(() => run.OnTop<GamePanel>());
        GameObject.Find("大兄弟别撞我啊啊啊~").SendMessage("OnTriggerEnter2D", Blocks()[0].collider2D);
        run.Until(() => run.OnTop<StafailPanel>());
        Toggle(run, run.Panel<StafailPanel>(), "Button_music_over", "Button_sound_over", 1f);
        Assert.Empty(Faults(run));
    }

    /// <summary>Volumes switched off in a stage are still off after the next start on the same data.</summary>
    [Fact]
    public void Music_and_sound_stay_off_across_starts()
    {
        var run = StartHome();
        EnterStage(run);
        run.Click(run.Panel<GamePanel>(), "Button_pause");
        Toggle(run, run.Panel<PausePanel>(), "Button_music_pause", "Button_sound_pause", 0f);

        new GameRun(run.dataPath).Start();
        Assert.Equal(0f, WEntry.instance.GetManager<WAudioManager>().music_volume);
        Assert.Equal(0f, WEntry.instance.GetManager<WAudioManager>().effect_volume);
        Assert.Equal(0f, GameObject.Find("WAudioManager").GetComponents<AudioSource>()[0].volume);
    }

    /// <summary>Job 11: rate from Home marks rated, opens the store and thanks; email opens a mailto with text 108001.</summary>
    [Fact]
    public void Rate_opens_the_store_and_email_opens_a_mail()
    {
        var run = StartHome();
        run.Click(run.Panel<HomePanel>(), "Button_rate_home");
        Assert.True(run.OnTop<RatePanel>());
        run.Click(run.Panel<RatePanel>(), "Button_rate_rate");
        run.Until(() => run.OnTop<ThankPanel>());
        Assert.True(DataRecord.IsRate);
        Assert.Contains("OpenURL: market://details?id=" + MagicSDKUtil.BundleId, run.log);
        run.Click(run.Panel<ThankPanel>(), "Button_close_thank");
        run.Until(() => run.OnTop<HomePanel>());

        run.Click(run.Panel<HomePanel>(), "Button_rate_home");
        run.Click(run.Panel<RatePanel>(), "Button_email_rate");
        run.Until(() => run.log.Contains("OpenURL: mailto:"));
        string url = run.log.Split('\n').First(l => l.Contains("OpenURL: mailto:")).Trim();
        Assert.StartsWith("mailto:support@mail.example?subject=", url.Substring(url.IndexOf("mailto:")));
        string subject = url.Substring(url.IndexOf("subject=") + 8, url.IndexOf("&body=") - url.IndexOf("subject=") - 8);
        Assert.StartsWith(Application.productName + "(", System.Uri.UnescapeDataString(subject));
        Assert.Equal(WTools.GetLanguageText(108001), System.Uri.UnescapeDataString(url.Substring(url.IndexOf("&body=") + 6)));
        Assert.Empty(run.Errors());
    }

    /// <summary>The star-rate board after a clear: 1-3 stars only thank, 4-5 stars also open the store.</summary>
    [Fact]
    public void Star_rate_opens_the_store_only_for_four_or_five_stars()
    {
        var run = StartHome();
        EnterStage(run);
        ClearStage(run);
        run.Until(() => run.OnTop<StarRatePanel>());
        run.Click(run.Panel<StarRatePanel>(), "GreyStar_3");
        run.Until(() => run.OnTop<ThankPanel>());
        Assert.True(DataRecord.IsRate);
        Assert.DoesNotContain("OpenURL: market://", run.log);
        run.Click(run.Panel<ThankPanel>(), "Button_close_thank");

        DataRecord.IsRate = false;
        DataRecord.IsShowRateBoard = 0;
        run.Click(run.Panel<StapassPanel>(), "Button_replay_over");
        run.Until(() => run.OnTop<GamePanel>());
        ClearStage(run);
        run.Until(() => run.OnTop<StarRatePanel>());
        run.Click(run.Panel<StarRatePanel>(), "GreyStar_4");
        run.Until(() => run.OnTop<ThankPanel>());
        Assert.True(DataRecord.IsRate);
        Assert.Contains("OpenURL: market://details?id=" + MagicSDKUtil.BundleId, run.log);
        Assert.Empty(Faults(run));
    }

    /// <summary>Job 12: the shop lists the skins with lock and price; a locked skin is bought and used by the next stage's balls.</summary>
    [Fact]
    public void Shop_buys_a_skin_that_the_next_stage_uses()
    {
        var run = StartHome();
        run.Click(run.Panel<HomePanel>(), "Button_shop_home");
        Assert.True(run.OnTop<ShopPanel>());
        Transform content = GameRun.Node(run.Panel<ShopPanel>().gameObject.transform, "Content");
        Assert.Equal(3, content.childCount);
        Assert.Equal(new[] { false, true, true }, Items(content, "Image_lock"));
        Assert.Equal(new[] { "", "100", "200" }, Enumerable.Range(0, 3).Select(i => GameRun.Node(content.GetChild(i), "Text_price").GetComponent<Text>().text));

        int coins = DataRecord.Coins;
        ClickItem(content, 1);
        Assert.Equal(coins - 100, DataRecord.Coins);
        Assert.True(DataRecord.IsUnLockBall(10002));
        Assert.Equal(new[] { false, false, true }, Items(content, "Image_lock"));
        Assert.Equal(new[] { false, true, false }, Items(content, "Image_select"));

        run.Click(run.Panel<ShopPanel>(), "Button_back");
        run.Until(() => run.OnTop<HomePanel>());
        EnterStage(run);
        Shoot(run);
        Assert.Equal(10002, ShotBall().rowData.key);
        Assert.Empty(run.Errors());
    }

    /// <summary>An unlocked skin is selected for free; a locked one with too few coins opens ADTipsPanel and stays locked.</summary>
    [Fact]
    public void Shop_selects_unlocked_skins_free_and_refuses_short_buys()
    {
        var run = StartHome();
        run.Click(run.Panel<HomePanel>(), "Button_shop_home");
        Transform content = GameRun.Node(run.Panel<ShopPanel>().gameObject.transform, "Content");
        DataRecord.Coins = 150;
        ClickItem(content, 1);
        Assert.Equal(50, DataRecord.Coins);

        ClickItem(content, 2);
        Assert.True(run.OnTop<ADTipsPanel>());
        Assert.Equal(50, DataRecord.Coins);
        Assert.False(DataRecord.IsUnLockBall(10003));
        Assert.Equal(10002, PlayerPrefs.GetInt(PlayerPrefsKey.PresentBallKey.ToString()));
        run.Click(run.Panel<ADTipsPanel>(), "Button_cancel_tips");

        ClickItem(content, 0);
        Assert.Equal(50, DataRecord.Coins);
        Assert.Equal(10001, PlayerPrefs.GetInt(PlayerPrefsKey.PresentBallKey.ToString()));
        Assert.Equal(new[] { true, false, false }, Items(content, "Image_select"));
    }

    private static GamingScene Scene
    {
        get { return (GamingScene)WEntry.instance.GetManager<GameSceneManager>().currentScene; }
    }

    /// <summary>A fresh start with the daily gift closed (OK), the home screen on top.</summary>
    private static GameRun StartHome()
    {
        var run = new GameRun().Start();
        run.Until(() => run.OnTop<DailyGiftPanel>());
        run.Click(run.Panel<DailyGiftPanel>(), "Button_ok");
        run.Until(() => run.OnTop<HomePanel>());
        return run;
    }

    private static void EnterStage(GameRun run)
    {
        run.Click(run.Panel<HomePanel>(), "Button_play_home");
        run.Until(() => run.OnTop<ChallengePanel>());
        run.Click(run.Panel<ChallengePanel>(), "item_challenge_component");
        run.Until(() => run.OnTop<GamePanel>() && Scene.ballMgr.isReady);
    }

    /// <summary>Live blocks on the board, bottom row first, left to right.</summary>
    private static List<BaseBlock> Blocks()
    {
        Transform parent = GameObject.Find("砖块们的爸爸").transform;
        var blocks = new List<BaseBlock>();
        for (int i = 0; i < parent.childCount; i++)
        {
            BaseBlock block = Scene.blockMgr.GetEntityByTransform<BaseBlock>(parent.GetChild(i));
            if (block != null && !block.isDestroyed)
                blocks.Add(block);
        }
        return blocks.OrderBy(b => b.row).ThenBy(b => b.column).ToList();
    }

    private static int[] Numbers()
    {
        return Blocks().Select(b => b.number).ToArray();
    }

    /// <summary>Pointer down on the game area, drag up, release: the balls are shot.</summary>
    private static void Shoot(GameRun run)
    {
        var area = GameRun.Node(run.Panel<GamePanel>().gameObject.transform, "GameWorld").GetComponent<WEventTriggerListener>();
        area.OnPointerDown(null);
        Host.SetPointer(true, new Vector2(540, 600));
        run.Frames(2);
        Host.SetPointer(true, new Vector2(540, 1000));
        run.Frames(2);
        Host.SetPointer(false, new Vector2(540, 1000));
        area.OnPointerUp(null);
        run.Until(() => !Scene.ballMgr.isReady);
        run.Frames(30);
    }

    /// <summary>A ball's contact with the block, delivered to the block's collider.</summary>
    private static void Hit(BaseBlock block)
    {
        Ball ball = ShotBall();
        Assert.NotNull(ball);
        block.collider2D.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(ball.collider2D));
        Host.RunFrame();
    }

    /// <summary>Clicks the music and the sound toggle; both volumes must then be the expected value.</summary>
    private static void Toggle(GameRun run, WPanel panel, string musicButton, string soundButton, float expected)
    {
        run.Click(panel, musicButton);
        run.Click(panel, soundButton);
        Assert.Equal(expected, WEntry.instance.GetManager<WAudioManager>().music_volume);
        Assert.Equal(expected, WEntry.instance.GetManager<WAudioManager>().effect_volume);
    }

    /// <summary>Two "hit all blocks" clear stage 1 (block numbers 1 and 2); StapassPanel opens.</summary>
    private static void ClearStage(GameRun run)
    {
        run.Click(run.Panel<GamePanel>(), "Button_hitblocks");
        run.Click(run.Panel<GamePanel>(), "Button_hitblocks");
        run.Until(() => run.Panel<StapassPanel>() != null && run.Panel<StapassPanel>().state == WDefine.Opened);
    }

    /// <summary>Errors besides the stats GET of a cleared stage failing (no stats server here).</summary>
    private static string[] Faults(GameRun run)
    {
        return run.Errors().Where(l => !l.Contains("发送失败")).ToArray();
    }

    private static bool[] Items(Transform content, string node)
    {
        return Enumerable.Range(0, content.childCount).Select(i => GameRun.Node(content.GetChild(i), node).gameObject.activeSelf).ToArray();
    }

    private static void ClickItem(Transform content, int index)
    {
        GameRun.Node(content.GetChild(index), "item_shop_component").GetComponent<Button>().onClick.Invoke();
        Host.RunFrame();
    }

    private static Ball ShotBall()
    {
        Transform balls = Scene.ballMgr.transform;
        for (int i = 0; i < balls.childCount; i++)
        {
            Ball b = Scene.ballMgr.GetEntityByTransform<Ball>(balls.GetChild(i));
            if (b != null && b.collider2D != null && b.collider2D.gameObject.layer == 12)
                return b;
        }
        return null;
    }

    private static void EndTurn(GameRun run)
    {
        run.Until(() => Scene.ballMgr.isReady && Scene.blockMgr.isReady);
    }
}
