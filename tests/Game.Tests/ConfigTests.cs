using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Settings and what is kept in PlayerPrefs; ClientConfig statics are restored after each test.</summary>
public class ConfigTests : IDisposable
{
    private readonly string _configPath = ClientConfig.CONFIG_FILE_PATH;
    private readonly SystemLanguage _language = ClientConfig.LANGUAGE;
    private readonly EAssetsUpdateMode _updateMode = ClientConfig.UPDATE_MODE;
    private readonly float _timeScale = ClientConfig.TIME_SCALE;
    private readonly bool _showLog = ClientConfig.SHOW_LOG;
    private readonly int _wwwSyncNum = ClientConfig.WWW_SYNC_NUM;
    private readonly string _cdn = ClientConfig.CDN_URL;
    private readonly string _serverIp = ClientConfig.GAME_SERVER_IP;

    public void Dispose()
    {
        ClientConfig.CONFIG_FILE_PATH = _configPath;
        ClientConfig.LANGUAGE = _language;
        ClientConfig.UPDATE_MODE = _updateMode;
        ClientConfig.TIME_SCALE = _timeScale;
        Time.timeScale = _timeScale;
        ClientConfig.SHOW_LOG = _showLog;
        Debug.unityLogger.logEnabled = _showLog;
        ClientConfig.WWW_SYNC_NUM = _wwwSyncNum;
        ClientConfig.CDN_URL = _cdn;
        ClientConfig.GAME_SERVER_IP = _serverIp;
    }

    /// <summary>A config.ini of its own is applied at the start: time scale, language, cache wipe, no server step.</summary>
    [Fact]
    public void Start_applies_the_settings_of_config_ini()
    {
        var run = new GameRun();
        DataRecord.Coins = 1234;
        DataRecord.UnlockStageCount = 3;
        UseConfig("UPDATE_MODE=Off", "TIME_SCALE=2", "FORCE_LANGUAGE=chinese", "CLEAN_CACHE=true");
        run.Start();
        Assert.Equal(2f, Time.timeScale);
        Assert.Equal("开始", GameRun.Node(run.Panel<HomePanel>().gameObject.transform, "Button_play_home").GetComponentInChildren<Text>().text);
        Assert.Equal(1, DataRecord.UnlockStageCount);
        Assert.Equal(500 + 10, DataRecord.Coins);
        Assert.DoesNotContain("开始加载服务器资源版本信息", run.log);
        Assert.Empty(run.Errors());
    }

    /// <summary>Init skips comments, lines without exactly one '=', unknown keys and empty values, and goes on with the next line.</summary>
    [Fact]
    public void Init_skips_comments_bad_lines_and_unknown_keys()
    {
        var run = new GameRun();
        ClientConfig.WWW_SYNC_NUM = 10;
        ClientConfig.GAME_SERVER_IP = "127.0.0.1";
        ClientConfig.Init(Lines("//WWW_SYNC_NUM=1", "CDN=http://a=b", "GAME_SERVER_IP", "NO_SUCH_KEY=1", "GAME_SERVER_IP=", "WWW_SYNC_NUM=7"));
        Assert.Equal(7, ClientConfig.WWW_SYNC_NUM);
        Assert.Equal(_cdn, ClientConfig.CDN_URL);
        Assert.Equal("127.0.0.1", ClientConfig.GAME_SERVER_IP);
        Assert.DoesNotContain("//WWW_SYNC_NUM", run.log);
        Assert.Contains("NO_SUCH_KEY=1", run.log);
    }

    /// <summary>TIME_SCALE sets Time.timeScale and falls back to 1 on a bad value; SHOW_LOG switches logging.</summary>
    [Fact]
    public void Init_time_scale_falls_back_to_1_and_show_log_switches_logging()
    {
        var run = new GameRun();
        ClientConfig.Init(Lines("TIME_SCALE=0.5"));
        Assert.Equal(0.5f, Time.timeScale);
        ClientConfig.Init(Lines("TIME_SCALE=fast", "SHOW_LOG=false"));
        Assert.Equal(1f, ClientConfig.TIME_SCALE);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Debug.unityLogger.logEnabled);
        Debug.Log("hidden line");
        ClientConfig.Init(Lines("SHOW_LOG=true"));
        Debug.Log("shown line");
        Assert.DoesNotContain("hidden line", run.log);
        Assert.Contains("shown line", run.log);
    }

    /// <summary>UPDATE_MODE takes each mode in any case; an unknown mode keeps the current one.</summary>
    [Fact]
    public void Init_reads_each_update_mode_and_keeps_the_mode_on_a_bad_value()
    {
        new GameRun();
        foreach (var (text, mode) in new[] { ("request", EAssetsUpdateMode.Request), ("AUTO", EAssetsUpdateMode.Auto), ("Wifi", EAssetsUpdateMode.Wifi), ("off", EAssetsUpdateMode.Off) })
        {
            ClientConfig.Init(Lines("UPDATE_MODE=" + text));
            Assert.Equal(mode, ClientConfig.UPDATE_MODE);
        }
        ClientConfig.Init(Lines("UPDATE_MODE=Always"));
        Assert.Equal(EAssetsUpdateMode.Off, ClientConfig.UPDATE_MODE);
    }

    /// <summary>FORCE_LANGUAGE sets a valid language, falls back to the system language on a bad one, and never overrides a saved choice.</summary>
    [Fact]
    public void Init_force_language_valid_invalid_and_a_saved_choice_wins()
    {
        new GameRun();
        ClientConfig.Init(Lines("FORCE_LANGUAGE=Chinese"));
        Assert.Equal(SystemLanguage.Chinese, ClientConfig.LANGUAGE);
        ClientConfig.Init(Lines("FORCE_LANGUAGE=klingon"));
        Assert.Equal(Application.systemLanguage, ClientConfig.LANGUAGE);
        ClientConfig.ChangeLanguage(SystemLanguage.Chinese);
        ClientConfig.Init(Lines("FORCE_LANGUAGE=english"));
        Assert.Equal(SystemLanguage.Chinese, ClientConfig.LANGUAGE);
    }

    /// <summary>CLEAN_CACHE=true wipes PlayerPrefs; false keeps them.</summary>
    [Fact]
    public void Init_clean_cache_wipes_player_prefs_only_when_true()
    {
        new GameRun();
        DataRecord.Coins = 77;
        ClientConfig.Init(Lines("CLEAN_CACHE=false"));
        Assert.Equal(77, DataRecord.Coins);
        ClientConfig.Init(Lines("CLEAN_CACHE=true"));
        Assert.False(PlayerPrefs.HasKey(PlayerPrefsKey.CoinsNumber.ToString()));
    }

    /// <summary>The verify state asks the server only when UPDATE_MODE allows: Request without a CDN keeps retrying, Auto without a network completes.</summary>
    [Fact]
    public void Verify_state_asks_the_server_only_when_update_mode_allows_it()
    {
        var run = new GameRun();
        UseConfig("UPDATE_MODE=Request");
        new GameObject("WEntry").AddComponent<WEntry>();
        run.Frames(120);
        Assert.True(WEntry.instance.gameMachine.isInState<WVerifyCacheState>());
        Assert.True(run.OnTop<WVerifyCachePanel>());
        Assert.Contains("开始加载服务器资源版本信息", run.log);
        Assert.Contains("无法更新服务器资源，无法进行游戏", run.log);

        run = new GameRun();
        UseConfig("UPDATE_MODE=Auto");
        run.Start();
        Assert.DoesNotContain("开始加载服务器资源版本信息", run.log);
    }

    /// <summary>Stage score and stars keep the best value and, with the unlocked balls, survive a reload of PlayerPrefs.</summary>
    [Fact]
    public void Stage_records_and_unlocked_balls_are_kept_across_a_reload()
    {
        var run = new GameRun();
        Assert.Equal(new[] { 10001 }, DataRecord.UnLockedBalls);
        DataRecord.SetStageScoreByIndex(2, 120);
        DataRecord.SetStageScoreByIndex(2, 90);
        DataRecord.SetStageStarsByIndex(2, 2);
        DataRecord.SetStageStarsByIndex(2, 1);
        Assert.True(DataRecord.UnLockedBall(10002));
        Assert.False(DataRecord.UnLockedBall(10002));
        new GameRun(run.dataPath);
        Assert.Equal(120, DataRecord.GetStageScoreByIndex(2, 0));
        Assert.Equal(2, DataRecord.GetStageStarsByIndex(2));
        Assert.Equal(new[] { 10001, 10002 }, DataRecord.UnLockedBalls);
        Assert.False(DataRecord.IsUnLockBall(10003));
    }

    private static string Lines(params string[] lines)
    {
        return string.Join(Environment.NewLine, lines);
    }

    private static void UseConfig(params string[] lines)
    {
        string path = Path.Combine(Directory.CreateTempSubdirectory("game-config-").FullName, "config.ini");
        File.WriteAllText(path, Lines(lines));
        ClientConfig.CONFIG_FILE_PATH = path;
    }
}
