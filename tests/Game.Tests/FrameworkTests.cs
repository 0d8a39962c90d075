using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FrameworkTests
{
    private abstract class TestState : WState
    {
        public bool done;
        protected TestState(WStateMachine machine) : base(machine) { }
        public override void DoUpdate()
        {
            if (done)
                _statePhase = EStatePhase.Complete;
        }
    }

    private sealed class TrunkA : TestState { public TrunkA(WStateMachine m) : base(m) { } }

    private sealed class TrunkB : TestState { public TrunkB(WStateMachine m) : base(m) { } }

    private sealed class BranchC : TestState
    {
        public BranchC(WStateMachine m) : base(m) { }
        public override EStateLevel stateLevel { get { return EStateLevel.Branch; } }
    }

    /// <summary>States: entry, merge, completion and replacement, with the callbacks' results.</summary>
    [Fact]
    public void State_machine_enters_merges_completes_and_replaces()
    {
        new GameRun();
        var machine = new WStateMachine();
        var a = new TrunkA(machine);
        machine.RegistState(a);
        machine.RegistState(new TrunkB(machine));
        machine.RegistState(new BranchC(machine));
        var results = new List<string>();
        var entered = new List<Type>();
        var left = new List<Type>();
        machine.onEnterState += entered.Add;
        machine.onLeaveState += left.Add;
        StateArgs Args(string name) => new StateArgs(r => results.Add(name + ":" + r));

        Assert.True(machine.Enter<TrunkA>(Args("a1")));
        Assert.True(machine.Enter<BranchC>(Args("c")));
        Assert.True(machine.Enter<TrunkA>(Args("a2")));
        Assert.Empty(results);
        machine.DoUpdate();
        Assert.Equal(new[] { "a1:False" }, results);
        Assert.True(machine.isInState<TrunkA>() && machine.isInState<BranchC>());

        a.done = true;
        machine.DoUpdate();
        Assert.Equal(new[] { "a1:False", "a2:True" }, results);
        Assert.False(machine.isInState<TrunkA>());
        Assert.Equal(new[] { typeof(TrunkA) }, left);

        a.done = false;
        machine.Enter<TrunkA>(Args("a3"));
        machine.Enter<TrunkB>(Args("b"));
        machine.DoUpdate();
        Assert.Equal("a3:False", results[2]);
        Assert.True(machine.isInState<TrunkB>() && machine.isInState<BranchC>() && !machine.isInState<TrunkA>());
        Assert.Equal(new[] { typeof(TrunkA), typeof(BranchC), typeof(TrunkA), typeof(TrunkB) }, entered);
    }

    /// <summary>Loader: batches run one per update in the order added, progress weighted by batch.</summary>
    [Fact]
    public void Batch_loader_runs_batches_in_order_with_weighted_progress()
    {
        new GameRun();
        var loader = new WMultBatchLoader();
        var order = new List<int>();
        loader.AddLoader(new WBatchLoader(1f, () => order.Add(1)));
        loader.AddLoader(new WBatchLoader(2f, () => order.Add(2)));
        loader.AddLoader(new WBatchLoader(1f, () => order.Add(3)));
        loader.DoUpdate();
        Assert.Empty(order);

        loader.Enter();
        Assert.Equal(0f, loader.progress);
        loader.DoUpdate();
        Assert.Equal(0.25f, loader.progress, 4);
        loader.DoUpdate();
        Assert.Equal(0.75f, loader.progress, 4);
        Assert.False(loader.isComplete);
        loader.DoUpdate();
        Assert.True(loader.isComplete);
        Assert.Equal(1f, loader.progress);
        Assert.Equal(new[] { 1, 2, 3 }, order);
    }

    /// <summary>Callbacks fire once after their delay in game time (slowed by timeScale); a removed one never fires.</summary>
    [Fact]
    public void Callback_fires_after_its_game_time_delay_and_not_after_removal()
    {
        new GameRun();
        var callBacks = new WCallBackManager();
        var fired = new List<object>();
        callBacks.AddCallBack(1f, args => fired.Add(args[0]), "kept");
        uint removed = callBacks.AddCallBack(1f, args => fired.Add(args[0]), "removed");
        callBacks.RemoveCallBack(removed);
        Time.timeScale = 0.5f;
        try
        {
            for (int i = 0; i < 110; i++) { Host.RunFrame(); callBacks.DoUpdate(); }
            Assert.Empty(fired);
            for (int i = 0; i < 90; i++) { Host.RunFrame(); callBacks.DoUpdate(); }
            Assert.Equal(new object[] { "kept" }, fired);
        }
        finally
        {
            Time.timeScale = 1f;
        }
    }

    /// <summary>Timer: expires after its span; without autoReset it stays expired, with it the span starts again.</summary>
    [Fact]
    public void Timer_expires_and_resets()
    {
        new GameRun();
        var timer = new WTimer(0.5f);
        Host.RunFrames(25);
        Assert.False(timer.IsExpired());
        Host.RunFrames(10);
        Assert.True(timer.IsExpired(false));
        Assert.True(timer.IsExpired(true));
        Assert.False(timer.IsExpired());
        Host.RunFrames(25);
        Assert.False(timer.IsExpired());
        Host.RunFrames(10);
        Assert.True(timer.IsExpired());
    }

    /// <summary>The boot: verify on the shipped pack completes, saves the manifest version and caches every listed bundle; the gaming scene is entered.</summary>
    [Fact]
    public void Start_verifies_the_shipped_pack_and_enters_the_gaming_scene()
    {
        var run = new GameRun().Start();
        Assert.Equal(1f, WEntry.instance.gameMachine.GetState<WVerifyCacheState>().progress);
        Assert.Equal(1, PlayerPrefs.GetInt(WPlayerPrefsKey.Pre_manifest_version_code.ToString()));
        AssetBundleManifest manifest = WEntry.instance.GetLogic<WMainfestPool>().project2manifest[EResourcesProject.Resources];
        string[] bundles = manifest.GetAllAssetBundles();
        Assert.NotEmpty(bundles);
        string prefix = ClientConfig.PACK_ASSET_ROOT_PATH + WTools.GetAssetPathPrefix(EResourcesProject.Resources) + "/";
        Assert.All(bundles, b => Assert.True(Caching.IsVersionCached(prefix + b, manifest.GetAssetBundleHash(b)), b));
        Assert.True(WEntry.instance.gameMachine.isInState<GamingState>());
        Assert.IsType<GamingScene>(WEntry.instance.GetManager<WSceneManager>().currentScene);
        Assert.Empty(run.Errors());

        // The loading panel reopened after a finished load starts again from 0.
        run.ui.OpenPanel<WLoadingPanel>();
        Assert.Equal(0f, run.ui.GetPanel<WLoadingPanel>().showRate);
    }

    /// <summary>Verify on a pack that needs a newer app, or whose version info can't be read: rejected, nothing cached, server step skipped (UPDATE_MODE Off), boot goes on.</summary>
    [Fact]
    public void Verify_rejects_a_pack_for_a_newer_app_or_without_version_info_and_skips_the_server_when_off()
    {
        GameRun run = StartWithPackFile(WMainfestPool.project2versionInfoPath[EResourcesProject.Resources], "{\"type\":\"AssetsVersionInfo\",\"name\":\"version\",\"supportMinVersionCode\":\"99.0.0\"}", "内嵌资源版本信息");
        run.Until(() => WEntry.instance.gameMachine.isInState<GamingState>(), 300);
        Assert.Equal(EAssetsUpdateMode.Off, ClientConfig.UPDATE_MODE);
        Assert.Single(run.Errors(), l => l.Contains("内嵌资源包不支持当前版本应用程序"));
        Assert.False(PlayerPrefs.HasKey(WPlayerPrefsKey.Pre_manifest_version_code.ToString()));
        Assert.Contains("当前热更新配置 Off", run.log);
        Assert.DoesNotContain("服务器资源版本信息", run.log);
        Assert.Equal(1f, WEntry.instance.gameMachine.GetState<WVerifyCacheState>().progress);

        run = StartWithPackFile(WMainfestPool.project2versionInfoPath[EResourcesProject.Resources], null, "内嵌资源版本信息");
        run.Until(() => WEntry.instance.gameMachine.isInState<GamingState>(), 300);
        Assert.Single(run.Errors(), l => l.Contains("缓存内嵌资源版本信息失败"));
        Assert.False(PlayerPrefs.HasKey(WPlayerPrefsKey.Pre_manifest_version_code.ToString()));
    }

    /// <summary>Verify accepts a pack for an older app (0.9.5 against 1.0.0, the first differing part decides) and a manifest that lists no bundles.</summary>
    [Fact]
    public void Verify_accepts_an_older_minimum_version_and_a_manifest_without_bundles()
    {
        GameRun run = StartWithPackFile(WMainfestPool.project2versionInfoPath[EResourcesProject.Resources], "{\"type\":\"AssetsVersionInfo\",\"name\":\"version\",\"supportMinVersionCode\":\"0.9.5\"}", "内嵌资源版本信息");
        run.Until(() => WEntry.instance.gameMachine.isInState<GamingState>(), 300);
        Assert.Equal(1, PlayerPrefs.GetInt(WPlayerPrefsKey.Pre_manifest_version_code.ToString()));
        Assert.Empty(run.Errors());

        run = StartWithPackFile(WMainfestPool.project2manifestPath[EResourcesProject.Resources], "{\"type\":\"AssetBundleManifest\",\"name\":\"AssetBundleManifest\",\"bundles\":[]}", "缓存内嵌资源配置成功");
        // Were the verify state to wait on a manifest without bundles, it would loop for ever inside one frame: the frames run on a thread of their own.
        Exception failure = null;
        var frames = new System.Threading.Thread(() =>
        {
            try { run.Until(() => !WEntry.instance.gameMachine.isInState<WVerifyCacheState>(), 60); }
            catch (Exception e) { failure = e; }
        }) { IsBackground = true };
        frames.Start();
        Assert.True(frames.Join(TimeSpan.FromSeconds(30)), "verify hangs on a manifest without bundles");
        Assert.Null(failure);
        Assert.Equal(1f, WEntry.instance.gameMachine.GetState<WVerifyCacheState>().progress);
    }

    /// <summary>An entity cleaned with DoClean, its parts dropped, still takes the Do* calls and a DoDestroy.</summary>
    [Fact]
    public void Entity_cleaned_still_updates_and_destroys()
    {
        var run = new GameRun().Start();
        run.PlayStage(1);
        BaseBlock block = GameRun.Block(1, 6);
        block.DoClean();
        block.DoUpdate();
        block.DoFixedUpdate();
        block.DoLateUpdate();
        block.DoDestroy();
        Assert.True(block.isDestroyed);
    }

    /// <summary>Sheet lookups: the first row wins on a repeated id, key 0 is null without a warning, vectors parse.</summary>
    [Fact]
    public void Sheet_lookups_and_vector_parsing()
    {
        var run = new GameRun();
        var sheet = ScriptableObject.CreateInstance<SceneSheetData>();
        JsonUtility.FromJsonOverwrite("{\"_rows\":[{\"key\":5,\"ballsCount\":1},{\"key\":5,\"ballsCount\":2},{\"key\":6,\"ballsCount\":3}]}", sheet);
        Assert.Equal(1, sheet.GetRowData(5).ballsCount);
        Assert.Equal(3, sheet.GetRowData(6u).ballsCount);
        Assert.Single(run.Errors());
        Assert.Null(sheet.GetRowData(0));
        Assert.Null(sheet.GetRowData(0u));
        Assert.DoesNotContain("[Warning]", run.log);
        Assert.Null(sheet.GetRowData(7));
        Assert.Contains("[Warning]", run.log);

        Assert.Equal(new Vector2(1.5f, -2f), sheet.GetVector2("1.5,-2", ","));
        Assert.Equal(Vector2.zero, sheet.GetVector2("1,2,3", ","));
        Assert.Equal(Vector2.zero, sheet.GetVector2("0", ","));
        Assert.Equal(new Vector3(1f, 2f, 3.5f), sheet.GetVector3("1_2_3.5", "_"));
        Assert.Equal(Vector3.zero, sheet.GetVector3("1_2", "_"));
    }

    /// <summary>Pools: an object taken back is handed out again; an object the pool didn't make is destroyed.</summary>
    [Fact]
    public void Pool_hands_back_an_object_it_took_back()
    {
        var run = new GameRun().Start();
        var pool = WEntry.instance.GetLogic<WComponentPool>();
        string shortPath = run.ui.GetUIAssetShortPath("item_icon_component", UIAssetType.Component);
        GameObject first = null, second = null;
        pool.GetObjectNoSync(shortPath, (p, asset, args) => first = asset as GameObject);
        Assert.NotNull(first);
        pool.RetrieveObject(first);
        Assert.False(first.activeSelf);
        pool.GetObjectNoSync(shortPath, (p, asset, args) => second = asset as GameObject);
        Assert.Same(first, second);
        Assert.True(second.activeSelf);

        var stranger = new GameObject("stranger");
        pool.RetrieveObject(stranger);
        run.Frames(1);
        Assert.True(stranger == null);
    }

    /// <summary>Panels: one opened over home is on top; closing it brings home back on top.</summary>
    [Fact]
    public void Panel_opened_over_home_and_closed_gives_home_the_top_again()
    {
        var run = new GameRun().Start();
        run.ui.ClosePanel<DailyGiftPanel>(true);
        HomePanel home = run.Panel<HomePanel>();
        Assert.True(run.OnTop<HomePanel>());

        run.Click(home, "Button_rate_home");
        RatePanel rate = run.Panel<RatePanel>();
        Assert.True(run.OnTop<RatePanel>());
        Assert.Equal(WDefine.Opened, home.state);

        run.Click(rate, "Button_close_rate");
        Assert.True(run.OnTop<HomePanel>());
        Assert.Equal(WDefine.Closed, rate.state);
        Assert.False(rate.gameObject.activeSelf);
        Assert.Empty(run.Errors());
    }

    /// <summary>ClosePanel(except) closes every open panel but the given type.</summary>
    [Fact]
    public void Close_panels_except_leaves_only_that_type_open()
    {
        var run = new GameRun().Start();
        run.ui.OpenPanel<RatePanel>();
        Assert.Equal(WDefine.Opened, run.Panel<DailyGiftPanel>().state);
        Assert.True(run.OnTop<RatePanel>());

        run.ui.ClosePanel(new[] { typeof(HomePanel) });
        Assert.True(run.OnTop<HomePanel>());
        Assert.Equal(WDefine.Closed, run.Panel<RatePanel>().state);
        Assert.Equal(WDefine.Closed, run.Panel<DailyGiftPanel>().state);
        run.ui.ClosePanel<HomePanel>();
        Assert.False(run.ui.IsPanelOnTop<WPanel>());
    }

    /// <summary>A start whose pack file at this short path holds content (null: the file is missing) until the log shows
    /// that the verify state read it; the file is then restored (bytes and timestamp).</summary>
    private static GameRun StartWithPackFile(string shortPath, string content, string readLog)
    {
        string path = ClientConfig.PACK_ASSET_ROOT_PATH + shortPath;
        byte[] original = File.ReadAllBytes(path);
        DateTime written = File.GetLastWriteTimeUtc(path);
        var run = new GameRun();
        try
        {
            if (content == null)
                File.Delete(path);
            else
                File.WriteAllText(path, content);
            new GameObject("WEntry").AddComponent<WEntry>();
            run.Until(() => run.log.Contains(readLog), 60);
        }
        finally
        {
            File.WriteAllBytes(path, original);
            File.SetLastWriteTimeUtc(path, written);
        }
        return run;
    }
}
