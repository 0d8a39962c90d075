/*
 * Plays turns and whole stages through the GameRun harness: Start, PlayStage, Shoot or Aim, the
 * ball contacts the physics would report (delivered with Hit and Touch), and then EndTurn. After
 * each step the tests assert board cells, block numbers, scores, stars, coins, saved stage data
 * and the panel on top. The private helpers build a turn from (row, column) cells, force a fail up
 * to RevivePanel, and close the rating board that the first stage end shows. Scores follow a
 * per-turn combo in which the k-th kill of a turn is worth 10·k.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>
/// A turn of play, clearing a stage, failing and reviving, and the rules they rest on.
/// Physics is the host's part: the tests deliver the contacts the engine would report.
/// </summary>
public class PlayTests
{
    /// <summary>Aim and shoot, ball-block and ball-prop contacts, balls back, next line and undo point.</summary>
    [Fact]
    public void A_turn_shoots_the_balls_hits_blocks_and_props_and_brings_the_next_line()
    {
        var run = new GameRun().Start();
        run.PlayStage(1);
        int coins = DataRecord.Coins;
        // After aiming, 30 frames are run one by one, and the number of balls in play is recorded
        // after each.
        run.Aim();
        var inPlay = new List<int>();
        for (int i = 0; i < 30; i++) { Host.RunFrame(); inPlay.Add(GameRun.InPlay().Count); }
        // Distinct keeps the counts in the order first seen. 0, 1, 2, 3 means the three balls are
        // launched one at a time over several frames, never together.
        Assert.Equal(new[] { 0, 1, 2, 3 }, inPlay.Distinct());
        List<Ball> balls = GameRun.InPlay();

        // twice holds 2 and survives one hit as 1. tri dies from one hit. boom takes the block
        // below it (1, 6) with it.
        BaseBlock twice = GameRun.Block(2, 0), tri = GameRun.Block(1, 0), boom = GameRun.Block(2, 6), belowBoom = GameRun.Block(1, 6);
        GameRun.Hit(balls[0], twice);
        Assert.Equal(1, twice.number);
        Assert.False(twice.isDestroyed);
        GameRun.Hit(balls[1], tri);
        Assert.True(tri.isDestroyed);
        Assert.Equal("10", run.Text(run.Panel<GamePanel>(), "Text_stascore"));
        GameRun.Hit(balls[2], boom);
        Assert.True(boom.isDestroyed && belowBoom.isDestroyed);
        // The combo grows within the turn: tri gives 10, boom 20 and the block below it 30, so 60
        // in all.
        Assert.Equal(10 + 20 + 30, GameRun.Scene.blockMgr.presentScore);
        GameRun.Touch(Prop(1, 2).collider2D.gameObject, balls[0].collider2D);
        Host.RunFrame();
        // The prop at (1, 2) gives one new ball, which only appears after a frame has run.
        Assert.Single(GameRun.Balls(), b => b.isNewBall);
        GameRun.Touch(Prop(1, 4).collider2D.gameObject, balls[1].collider2D);
        // The prop at (1, 4) pays one coin on contact.
        Assert.Equal(coins + 1, DataRecord.Coins);

        float y = twice.transform.position.y;
        run.EndTurn();
        Assert.True(GameRun.Scene.isReady);
        Assert.Empty(GameRun.Balls());
        // The three balls of the turn plus the one won from the prop.
        Assert.Equal(3 + 1, GameRun.Scene.ballMgr.ballsCount);
        // The board moves down one unit at the end of the turn, compared to 3 decimal places.
        Assert.Equal(y - 1, twice.transform.position.y, 3);
        var types = new int[6, 7];
        var numbers = new int[6, 7];
        // Reads the saved stage state: how far the board has moved, the score and the stage key
        // (101 for stage 1).
        DataRecord.GetStageBlocksMessage(types, numbers, out int down, out int _, out int score, out int _, out int key);
        Assert.Equal((1, 60, 101), (down, score, key));
        // Saved rows are shifted by the descent: twice started in row 2 and is now stored at row 2
        // − 1 = 1, as a SQUARE holding 1. The boom cell in the same row is empty (type 0).
        Assert.Equal((BlockType.SQUARE, 1), (types[2 - down, 0], numbers[2 - down, 0]));
        Assert.Equal(0, types[2 - down, 6]);
        Assert.Empty(run.Errors());
    }

    /// <summary>The last block of stage 1 goes in one turn: StapassPanel, 3 stars, saves, unlock, +5 coins, Next.</summary>
    [Fact]
    public void Clearing_a_stage_opens_stapass_saves_unlocks_pays_and_next_starts_the_next_stage()
    {
        var run = new GameRun().Start();
        run.PlayStage(1);
        int coins = DataRecord.Coins;
        run.ClearStage1();
        StapassPanel pass = run.Panel<StapassPanel>();
        Assert.Equal(WTools.GetLanguageText(106008), run.Text(pass, "Text_title"));
        // Clearing stage 1 raises the unlocked stage count to 2.
        Assert.Equal(2, DataRecord.UnlockStageCount);
        // 210 is stored as score 0 of stage 1, with 3 stars.
        Assert.Equal(210, DataRecord.GetStageScoreByIndex(1, 0));
        Assert.Equal(3, DataRecord.GetStageStarsByIndex(1));
        // 120 frames (two seconds at the stub's 1/60 s) pass before the stars and the 5-coin bonus
        // are checked.
        run.Frames(120);
        Assert.True(new[] { "Image_star1", "Image_star2", "Image_star3" }.All(s => GameRun.Node(pass.gameObject.transform, s).gameObject.activeSelf));
        Assert.Equal(coins + 5, DataRecord.Coins);
        Assert.Equal((coins + 5).ToString(), run.Text(pass, "Text_coins"));

        DismissRatePrompt<StapassPanel>(run);
        run.Click(pass, "Button_next_over");
        run.Until(() => run.OnTop<GamePanel>() && GameRun.Scene.isReady);
        // Next starts stage key 102, with the index text ending in 2 and 9 blocks on the board.
        Assert.Equal(102, GameRun.Scene.blockMgr.key);
        Assert.EndsWith("2", run.Text(run.Panel<GamePanel>(), "Text_stasortindex"));
        Assert.Equal(9, GameRun.Board().OfType<BaseBlock>().Count());
    }

    /// <summary>A block at the fail line opens RevivePanel; its countdown ends in StafailPanel; after Replay, Continue clears three rows and play goes on.</summary>
    [Fact]
    public void Failing_offers_a_revive_whose_countdown_ends_in_stafail_and_whose_continue_clears_three_rows()
    {
        var run = new GameRun().Start();
        // Stage 3 is made playable directly, without clearing stages 1 and 2 first.
        DataRecord.UnlockStageCount = 3;
        run.PlayStage(3);
        FailToRevive(run);
        RevivePanel revive = run.Panel<RevivePanel>();
        // The revive countdown starts at 5.
        Assert.Equal("5", run.Text(revive, "Text_revivetime"));
        // After 4 s (240 frames) the countdown has not run out. It must end in StafailPanel within
        // 3 s more.
        run.Frames(4 * 60);
        Assert.True(run.OnTop<RevivePanel>());
        run.Until(() => run.Opened<StafailPanel>(), 3 * 60);
        DismissRatePrompt<StafailPanel>(run);

        run.Click(run.Panel<StafailPanel>(), "Button_replay_over");
        run.Until(() => run.OnTop<GamePanel>() && GameRun.Scene.isReady);
        // Replay rebuilds stage 3 with its 7 blocks, so the second fail starts from the same
        // board.
        Assert.Equal(7, GameRun.Board().OfType<BaseBlock>().Count());
        FailToRevive(run);
        run.Click(run.Panel<RevivePanel>(), "Button_continue");
        run.Until(() => run.OnTop<GamePanel>() && GameRun.Scene.isReady);
        Assert.Contains("[MagicSDK] show video", run.log);
        // After the ad video, only row 4 (one block) and row 5 (four blocks) remain: the three
        // rows nearest the fail line are gone.
        Assert.Equal(new[] { 4, 5, 5, 5, 5 }, GameRun.Board().OfType<BaseBlock>().Select(b => b.row).OrderBy(r => r));
        Assert.Equal(3, run.Shoot().Count);
        // A turn after Continue must not fail at once: GamePanel stays on top and the scene is
        // ready.
        run.EndTurn();
        Assert.True(run.OnTop<GamePanel>() && GameRun.Scene.isReady);
    }

    /// <summary>Stars: 180 of bestScore 300 (kills 3+2+2+2+2) gives 1, exactly 70% (3+3+3+2) gives 2 and raises the stored stars; no bonus below 3.</summary>
    [Fact]
    public void Stars_follow_the_best_score_and_seventy_percent()
    {
        var run = new GameRun().Start();
        DataRecord.UnlockStageCount = 3;
        run.PlayStage(3);
        int coins = DataRecord.Coins;
        // First run: one turn with 3 kills (10 + 20 + 30 = 60) and four turns with 2 kills (10 +
        // 20 = 30 each) give 60 + 4 × 30 = 180 of a best score of 300, which is 1 star.
        Turn(run, Cell(1, 0), Cell(1, 3), Cell(1, 6));
        Turn(run, Cell(3, 0), Cell(3, 6));
        Turn(run, Cell(3, 3), Cell(5, 0));
        Turn(run, Cell(4, 3), Cell(5, 2));
        Turn(run, Cell(5, 4), Cell(5, 6));
        run.Until(() => run.Opened<StapassPanel>());
        Assert.Equal(WTools.GetLanguageText(106006), run.Text(run.Panel<StapassPanel>(), "Text_title"));
        Assert.Equal((180, 1), (DataRecord.GetStageScoreByIndex(3, 0), DataRecord.GetStageStarsByIndex(3)));
        DismissRatePrompt<StapassPanel>(run);

        run.Click(run.Panel<StapassPanel>(), "Button_replay_over");
        run.Until(() => run.OnTop<GamePanel>() && GameRun.Scene.isReady);
        // Second run: three turns with 3 kills (3 × 60) and one with 2 (30) give 210, exactly 70%
        // of 300, which is 2 stars.
        Turn(run, Cell(1, 0), Cell(1, 3), Cell(1, 6));
        Turn(run, Cell(3, 0), Cell(3, 6), Cell(5, 0));
        Turn(run, Cell(3, 3), Cell(5, 2), Cell(5, 4));
        Turn(run, Cell(4, 3), Cell(5, 6));
        run.Until(() => run.Opened<StapassPanel>());
        Assert.Equal(WTools.GetLanguageText(106007), run.Text(run.Panel<StapassPanel>(), "Text_title"));
        // The better score 210 replaces 180 in slot 0, and the stored stars rise to 2.
        Assert.Equal((210, 2), (DataRecord.GetStageScoreByIndex(3, 0), DataRecord.GetStageStarsByIndex(3)));
        run.Frames(120);
        // Neither clear reached 3 stars, so no coin bonus was paid.
        Assert.Equal(coins, DataRecord.Coins);
    }

    /// <summary>Replay restarts the stage once; clearing it again unlocks nothing more and pays no second 3-star bonus; Home goes to the stage list.</summary>
    [Fact]
    public void Replaying_an_older_stage_unlocks_nothing_and_pays_no_second_bonus()
    {
        var run = new GameRun().Start();
        run.PlayStage(1);
        run.ClearStage1();
        run.Frames(120);
        DismissRatePrompt<StapassPanel>(run);
        // The coins after the first 3-star clear and the number of stages played, both measured
        // before the replay.
        int coins = DataRecord.Coins, plays = DataRecord.PlayStageTrack;
        run.Click(run.Panel<StapassPanel>(), "Button_replay_over");
        run.Until(() => run.OnTop<GamePanel>() && GameRun.Scene.isReady);
        // Replay counts as exactly one more stage played.
        Assert.Equal(plays + 1, DataRecord.PlayStageTrack);
        run.ClearStage1();
        run.Frames(120);
        Assert.Equal(2, DataRecord.UnlockStageCount);
        // A second 3-star clear of the same stage pays nothing, and the unlock count stays at 2.
        Assert.Equal(coins, DataRecord.Coins);
        Assert.Equal(3, DataRecord.GetStageStarsByIndex(1));
        run.Click(run.Panel<StapassPanel>(), "Button_home_over");
        run.Until(() => run.OnTop<ChallengePanel>());
    }

    /// <summary>Revive once per attempt: after a Continue the next fail goes straight to StafailPanel, whose Rate and Home work.</summary>
    [Fact]
    public void Revive_is_offered_once_per_attempt()
    {
        var run = new GameRun().Start();
        DataRecord.UnlockStageCount = 3;
        run.PlayStage(3);
        FailToRevive(run);
        run.Click(run.Panel<RevivePanel>(), "Button_continue");
        run.Until(() => run.OnTop<GamePanel>() && GameRun.Scene.isReady);
        // Three turns with no hits bring the board down to the fail line again, within 60 frames
        // of the last one.
        for (int turn = 2; turn <= 4; turn++)
        {
            run.Shoot();
            run.EndTurn();
        }
        run.Until(() => run.Opened<StafailPanel>(), 60);
        // Across the whole run the revive panel was opened exactly once, so the second fail
        // skipped it.
        Assert.Single(run.log.Split('\n'), l => l.Contains("open panel revive_panel"));
        DismissRatePrompt<StafailPanel>(run);
        run.Click(run.Panel<StafailPanel>(), "Button_rate_over");
        run.Until(() => run.OnTop<RatePanel>());
        run.Click(run.Panel<RatePanel>(), "Button_close_rate");
        // Closing RatePanel returns to the StafailPanel that opened it.
        run.Until(() => run.Opened<StafailPanel>());
        run.Click(run.Panel<StafailPanel>(), "Button_home_over");
        run.Until(() => run.OnTop<ChallengePanel>());
    }

    /// <summary>The stats GET of a cleared stage goes to ClientConfig.STATS_SERVER with the stage's values.</summary>
    [Fact]
    public async Task The_stats_request_goes_to_the_configured_server()
    {
        var run = new GameRun().Start();
        // STATS_SERVER is static and shared by every test, so its value is restored in finally.
        string saved = ClientConfig.STATS_SERVER;
        // A listener on port 0 gets a free port from the system. It is stopped at once, so that
        // HttpListener can take the same port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        using var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        try
        {
            ClientConfig.STATS_SERVER = "127.0.0.1:" + port;
            // The wait for the request starts before the stage is played, so the request cannot
            // arrive before it.
            Task<HttpListenerContext> request = listener.GetContextAsync();
            run.PlayStage(1);
            run.ClearStage1();
            // The request comes over a real socket, not through a frame. Frames run with a 10 ms
            // sleep each, up to 500 times, which is about five seconds.
            for (int i = 0; i < 500 && !request.IsCompleted; i++)
            {
                Host.RunFrame();
                System.Threading.Thread.Sleep(10);
            }
            Assert.True(request.IsCompleted);
            HttpListenerContext context = await request;
            HttpListenerRequest got = context.Request;
            // Closing the response lets the game's request finish.
            context.Response.Close();
            Assert.Equal("GET", got.HttpMethod);
            Assert.Equal("/", got.Url.AbsolutePath);
            // 210 and 101 are the stage 1 clear score and stage key also asserted in the other
            // tests. The whole query is compared after URL decoding.
            Assert.Equal("game_name=" + Application.productName + "&stcs_type=2&i_param1=1&i_param2=4&i_param3=210&i_param4=1&i_param9=101&str_param7=" + Application.version,
                WebUtility.UrlDecode(got.Url.Query.TrimStart('?')));
        }
        finally
        {
            ClientConfig.STATS_SERVER = saved;
        }
    }

    /// <summary>Boom blocks: a row boom clears its row, a round boom the 3x3 around it, a double boom its row and column.</summary>
    [Fact]
    public void Boom_blocks_clear_their_row_area_or_cross()
    {
        var run = new GameRun().Start();
        DataRecord.UnlockStageCount = 3;
        run.PlayStage(2);
        Ball ball = run.Shoot()[0];
        // The row boom at (3, 0) clears all of row 3 and leaves rows 1 and 2.
        GameRun.Hit(ball, GameRun.Block(3, 0));
        Assert.Equal(new[] { (1, 0), (1, 2), (1, 4), (1, 6), (2, 0), (2, 3), (2, 6) }, Cells());
        // The round boom at (2, 3) clears rows 1 to 3 and columns 2 to 4 around it, which removes
        // (1, 2), (1, 4) and (2, 3).
        GameRun.Hit(ball, GameRun.Block(2, 3));
        Assert.Equal(new[] { (1, 0), (1, 6), (2, 0), (2, 6) }, Cells());

        // Loads stage 103 straight through the scene, without going through the panels.
        GameRun.Scene.StartGame(BlockMgrType.stageBlockMgr, 103);
        run.Until(() => GameRun.Scene.isReady);
        // The double boom at (4, 3) clears row 4 and column 3, leaving only the four corner
        // blocks.
        GameRun.Hit(run.Shoot()[0], GameRun.Block(4, 3));
        Assert.Equal(new[] { (1, 0), (1, 6), (3, 0), (3, 6) }, Cells());
        Assert.Empty(run.Errors());
    }

    /// <summary>Props: lasers hit their row; copy copies a ball once; scatter turns a rising ball upward, a falling one by at most 5 degrees; rebound until the bottom wall; dead kills.</summary>
    [Fact]
    public void Props_do_their_effects()
    {
        var run = new GameRun().Start();
        DataRecord.UnlockStageCount = 3;
        run.PlayStage(2);
        List<Ball> balls = run.Shoot();
        // A laser prop clears the blocks of its own row: row 3 here, then row 1 with the prop at
        // (1, 5).
        GameRun.Touch(Prop(3, 5).collider2D.gameObject, balls[0].collider2D);
        Assert.DoesNotContain(GameRun.Board().OfType<BaseBlock>(), b => b.row == 3);
        GameRun.Touch(Prop(1, 5).collider2D.gameObject, balls[0].collider2D);
        Assert.DoesNotContain(GameRun.Board().OfType<BaseBlock>(), b => b.row == 1);
        Assert.Equal(3, GameRun.Board().OfType<BaseBlock>().Count());

        GameRun.Scene.StartGame(BlockMgrType.stageBlockMgr, 103);
        run.Until(() => GameRun.Scene.isReady);
        balls = run.Shoot();
        GameObject copy = Prop(4, 1).collider2D.gameObject;
        GameRun.Touch(copy, balls[0].collider2D);
        // The same ball touches the copy prop twice, yet only one copy appears after the frame: 3
        // balls + 1.
        GameRun.Touch(copy, balls[0].collider2D);
        Host.RunFrame();
        Assert.Equal(4, GameRun.InPlay().Count);
        // The copy itself touching the prop adds nothing, so the count stays 4.
        GameRun.Touch(copy, GameRun.InPlay().Except(balls).Single().collider2D);
        Host.RunFrame();
        Assert.Equal(4, GameRun.InPlay().Count);

        GameObject scatter = Prop(4, 5).collider2D.gameObject;
        Vector2 v = balls[1].rigidbody2D.velocity;
        GameRun.Touch(scatter, balls[1].collider2D);
        Vector2 w = balls[1].rigidbody2D.velocity;
        // A rising ball is turned but keeps a y of 0 or more, and its speed stays within 0.01.
        Assert.True(w.y >= 0 && w != v && Mathf.Abs(w.magnitude - v.magnitude) < 0.01f);
        // Flips the ball to falling. A falling ball may turn by at most 5 degrees; 5.01 leaves
        // room for float error.
        balls[1].rigidbody2D.velocity = v = new Vector2(v.x, -v.y);
        GameRun.Touch(scatter, balls[1].collider2D);
        w = balls[1].rigidbody2D.velocity;
        Assert.True(w.y < 0 && Vector2.Angle(v, w) <= 5.01f && Mathf.Abs(w.magnitude - v.magnitude) < 0.01f, "falling ball scattered to " + w);

        GameRun.Touch(Prop(2, 1).collider2D.gameObject, balls[2].collider2D);
        Assert.True(balls[2].isRebounding && balls[2].collider2D.gameObject.layer == MyDefine.LayerBallRebound);
        GameObject downWall = Object.FindObjectsOfType<Collision2DDivertor>().First(d => d.gameObject.layer == MyDefine.LayerDownWall).gameObject;
        // The exit from the bottom wall, sent through its Collision2DDivertor, ends rebounding and
        // puts the ball back on the ordinary ball layer.
        downWall.SendMessage("OnCollisionExit2D", new Collision2D(balls[2].collider2D));
        Assert.False(balls[2].isRebounding);
        Assert.Equal(MyDefine.LayerBall, balls[2].collider2D.gameObject.layer);

        GameRun.Touch(Prop(2, 5).collider2D.gameObject, balls[2].collider2D);
        Assert.True(balls[2].isDestroyed);
        // The dead prop destroys the ball, so 4 in play becomes 3.
        Assert.Equal(3, GameRun.InPlay().Count);
        Assert.Empty(run.Errors());
    }

    /// <summary>The first stage end asks for a rating (StarRatePanel) over the result panel: the back key closes it.</summary>
    private static void DismissRatePrompt<T>(GameRun run) where T : WPanel
    {
        Assert.True(run.OnTop<StarRatePanel>());
        // The back key closes the rating board, and then the result panel must be on top again.
        Host.PressKey(KeyCode.Escape);
        run.Until(() => run.OnTop<T>());
    }

    /// <summary>A turn on stage 3 that hits nothing: its bottom row reaches the fail line and RevivePanel opens.</summary>
    private static void FailToRevive(GameRun run)
    {
        // No hits are delivered, so the whole board survives the turn and moves down.
        run.Shoot();
        run.EndTurn();
        run.Until(() => run.OnTop<RevivePanel>());
    }

    /// <summary>A turn: shoot, kill these blocks (by row and column), balls back, the board moves.</summary>
    private static void Turn(GameRun run, params (int row, int column)[] kills)
    {
        List<Ball> balls = run.Shoot();
        foreach (var (row, column) in kills)
        {
            BaseBlock block = GameRun.Block(row, column);
            // Hits until the block is destroyed, so a block holding more than 1 needs no hit
            // count. Only kills raise the combo.
            while (!block.isDestroyed)
                GameRun.Hit(balls[0], block);
        }
        run.EndTurn();
    }

    private static (int, int) Cell(int row, int column) => (row, column);

    /// <summary>
    /// Value tuples sort by row, then by column, so the expected arrays are written in that order.
    /// </summary>
    private static (int, int)[] Cells() => GameRun.Board().OfType<BaseBlock>().Select(b => (b.row, b.column)).OrderBy(c => c).ToArray();

    /// <summary>
    /// First throws when no prop sits at that cell, so a missing prop fails the test at this point.
    /// </summary>
    private static BaseProp Prop(int row, int column) => GameRun.Board().OfType<BaseProp>().First(p => p.row == row && p.column == column);
}
