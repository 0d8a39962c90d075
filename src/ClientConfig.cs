/*
 * Holds the client's process-wide settings as static fields with built-in defaults, which Init
 * overwrites from the text of a key=value config file whose path the static constructor builds
 * from the streaming assets folder. The static constructor runs before Init or any field read; it
 * counts launches in PlayerPrefs, fills the language-name lookup and restores a stored language.
 * Init turns each line into a ConfigKey, converts the value for that key, applies some settings at
 * once (time scale, cache wipe, logging) and then sets IS_INITIALIZED. The asset root paths and
 * canGetRemoteAssets derive from CDN_URL and UPDATE_MODE. ChangeLanguage updates, announces and
 * persists the language.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Names Init accepts on the left of the separator; Enum.Parse matches them case-sensitively, and
/// NONE has no case in the switch, so it is accepted but ignored.
/// </summary>
public enum ConfigKey
{
    NONE, GAME_SERVER_IP, GAME_SERVER_PORT, CDN, UPDATE_MODE, ASSETS_ENCRYPT, WWW_SYNC_NUM, SHOW_LOG, SHOW_GUI, TIME_SCALE, CLEAN_CACHE,FORCE_LANGUAGE, STATS_SERVER
}

public static class ClientConfig
{
    /// <summary>
    /// Filled on first read and never reset, so a later change to CDN_URL does not reach it.
    /// </summary>
    private static string _REMOTE_ASSET_ROOT_PATH;
    public static string REOMTE_ASSET_ROOT_PATH
    {
        get
        {
            if (string.IsNullOrEmpty(_REMOTE_ASSET_ROOT_PATH))
            {
                // Ensures one slash before the platform folder: CDN_URL "cdn/root" and "cdn/root/"
                // both give "cdn/root/android/". An empty CDN_URL, as before Init sets one, yields
                // "/android/", which is non-empty and so stays cached.
                if (CDN_URL.EndsWith("/"))
                {
                    _REMOTE_ASSET_ROOT_PATH = CDN_URL;
                }
                else
                {
                    _REMOTE_ASSET_ROOT_PATH = CDN_URL + "/";
                }

                _REMOTE_ASSET_ROOT_PATH += "android/";
                Debug.Log("CDN资源目录:" + _REMOTE_ASSET_ROOT_PATH);
            }

            return _REMOTE_ASSET_ROOT_PATH;
        }
    }
    private static string _FOLLOW_PACK_ASSET_ROOT_PATH;
    public static string PACK_ASSET_ROOT_PATH
    {
        get
        {
            // Built once from the streaming assets folder, e.g. a streamingAssetsPath of "X" gives
            // "X/android/".
            if (string.IsNullOrEmpty(_FOLLOW_PACK_ASSET_ROOT_PATH))
            {
                _FOLLOW_PACK_ASSET_ROOT_PATH = Application.streamingAssetsPath;
                _FOLLOW_PACK_ASSET_ROOT_PATH += "/android/";
                Debug.Log("安装包自带资源目录:" + _FOLLOW_PACK_ASSET_ROOT_PATH);
            }


            return _FOLLOW_PACK_ASSET_ROOT_PATH;
        }
    }
    
    public static string CONFIG_FILE_PATH;

    /// <summary>
    /// A value containing this token splits into more than two parts, and Init then skips the whole
    /// line.
    /// </summary>
    private static string SEPARATPR = "=";

    public static bool IS_INITIALIZED = false;
    public static bool canGetRemoteAssets
    {
        get
        {
            // Request allows remote assets with no network check, Auto with any reachable network,
            // and Wifi only over a local area network; Off matches no branch and gives false.
            return UPDATE_MODE == EAssetsUpdateMode.Request
                || (Application.internetReachability != NetworkReachability.NotReachable && UPDATE_MODE == EAssetsUpdateMode.Auto)
                || (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork && UPDATE_MODE == EAssetsUpdateMode.Wifi);
        }
    }
    public static string GAME_SERVER_IP = "127.0.0.1";
    public static int GAME_SERVER_PORT = 20013;
    public static string CDN_URL = string.Empty;
    public static int PUBLIC_CHANNEL = 100;
    public static EAssetsUpdateMode UPDATE_MODE = EAssetsUpdateMode.Wifi;
    public static int WWW_SYNC_NUM = 10;
    public static bool ASSETS_ENCRYPT = false;
    public static bool SHOW_LOG = true;
    public static bool SHOW_GUI = true;
    public static int START_UP_TIMES = 0;
    public static float TIME_SCALE = 1;
    public static string STATS_SERVER = "203.0.113.10:9993";
    /// <summary>
    /// Static field initializers run before the static constructor body, so this device-language
    /// default is in place before a stored choice replaces it.
    /// </summary>
    public static SystemLanguage LANGUAGE = Application.systemLanguage ;

    public static void Init(string configs)
    {
        // Both CRLF and LF files split into their lines, whatever the platform's newline.
        string[] lines = configs.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
        string[] arr = null;
        ConfigKey key = ConfigKey.NONE;
        foreach (string line in lines)
        {
            // Only lines with // at their very start are skipped; an indented comment is trimmed
            // and parsed like any other line.
            if (line.StartsWith("//"))//注释
                continue;

            arr = line.Trim().Split(new[] { SEPARATPR }, StringSplitOptions.None);
            // Blank lines and lines without exactly one separator give a length other than 2 and
            // are dropped without a log.
            if (arr != null && arr.Length == 2)
            {
                arr[0] = arr[0].Trim();
                arr[1] = arr[1].Trim();

                try
                {
                    // An unknown name throws, and the catch below logs the whole line and moves on
                    // to the next one.
                    key = (ConfigKey)Enum.Parse(typeof(ConfigKey), arr[0]);

                    // An empty value leaves the field as it is and logs a warning with the key
                    // text.
                    if (!string.IsNullOrEmpty(arr[1]))
                    {
                        Debug.Log("读取游戏配置 key: " + key + " value: " + arr[1]);
                        switch (key)
                        {
                            case ConfigKey.GAME_SERVER_IP:
                                GAME_SERVER_IP = arr[1];
                                break;
                            case ConfigKey.GAME_SERVER_PORT:
                                // A value that fails to parse keeps the previous one. The bool and
                                // int cases below do the same.
                                GAME_SERVER_PORT = int.TryParse(arr[1], out int port) ? port : GAME_SERVER_PORT;
                                break;
                            case ConfigKey.CDN:
                                CDN_URL = arr[1];
                                break;
                            case ConfigKey.UPDATE_MODE:
                                var sVal = arr[1];
                                // Compared against lowercased enum names, so "WIFI" and "wifi"
                                // both select Wifi; an unknown mode keeps the previous one.
                                if (sVal.ToLower() == EAssetsUpdateMode.Request.ToString().ToLower())
                                {
                                    UPDATE_MODE = EAssetsUpdateMode.Request;
                                }
                                else if (sVal.ToLower() == EAssetsUpdateMode.Auto.ToString().ToLower())
                                {
                                    UPDATE_MODE = EAssetsUpdateMode.Auto;
                                }
                                else if (sVal.ToLower() == EAssetsUpdateMode.Wifi.ToString().ToLower())
                                {
                                    UPDATE_MODE = EAssetsUpdateMode.Wifi;
                                }
                                else if (sVal.ToLower() == EAssetsUpdateMode.Off.ToString().ToLower())
                                {
                                    UPDATE_MODE = EAssetsUpdateMode.Off;
                                }
                                else
                                {
                                    Debug.LogWarning("无效的资源更新模式配置 "+sVal);
                                }
                                break;
                            case ConfigKey.ASSETS_ENCRYPT:
                                ASSETS_ENCRYPT = bool.TryParse(arr[1], out bool encrypt) ? encrypt : ASSETS_ENCRYPT;
                                break;
                            case ConfigKey.WWW_SYNC_NUM:
                                WWW_SYNC_NUM = int.TryParse(arr[1], out int syncNum) ? syncNum : WWW_SYNC_NUM;
                                break;
                            case ConfigKey.SHOW_LOG:
                                SHOW_LOG = bool.TryParse(arr[1], out bool showLog) ? showLog : SHOW_LOG;
                                break;
                            case ConfigKey.SHOW_GUI:
                                SHOW_GUI = bool.TryParse(arr[1], out bool showGui) ? showGui : SHOW_GUI;
                                break;
                            case ConfigKey.TIME_SCALE:
                                // Unlike the int and bool keys, a bad number resets to 1 rather
                                // than keeping the old value, because TryParse writes 0 into the
                                // field when it fails.
                                if (!float.TryParse(arr[1], out TIME_SCALE))
                                {
                                    TIME_SCALE = 1;
                                }

                                // Applied to the engine right away, so the scale is live as soon
                                // as this line is read.
                                Time.timeScale = TIME_SCALE;
                                break;
                            case ConfigKey.CLEAN_CACHE:
                                bool isCleanCache = false;
                                // bool.TryParse ignores case, so "True" also triggers the wipe.
                                // DeleteAll also removes the stored launch count and language, so
                                // a FORCE_LANGUAGE line later in the file then takes effect.
                                if (bool.TryParse(arr[1],out isCleanCache) && isCleanCache)
                                {
                                    PlayerPrefs.DeleteAll();
                                    Caching.ClearCache();
                                }
                                break;
                            case ConfigKey.FORCE_LANGUAGE:
                                // A language stored by ChangeLanguage wins over the config;
                                // forcing applies only when none is stored.
                                if (!PlayerPrefs.HasKey(WPlayerPrefsKey.Pre_language.ToString()))
                                {
                                    // Matched against the lowercased enum names: "English" becomes
                                    // "english", and the loop picks the SystemLanguage.English key
                                    // that maps to it.
                                    if (systemLanguage2String.ContainsValue(arr[1].ToLower()))
                                    {
                                        string sVal1 = arr[1].ToLower();
                                        foreach (KeyValuePair<SystemLanguage, string> val in systemLanguage2String)
                                        {
                                            if (val.Value == sVal1)
                                            {
                                                LANGUAGE = val.Key;
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // An unknown name falls back to the device language.
                                        LANGUAGE = Application.systemLanguage;

                                        Debug.LogError("配置的语言 " + arr[1] + " 无效");
                                    }
                                }

                                Debug.Log("系统语言 " + Application.systemLanguage);
                                Debug.Log("游戏语言 " + LANGUAGE);
                                break;
                            case ConfigKey.STATS_SERVER:
                                STATS_SERVER = arr[1];
                                break;
                            default:
                                break;
                        }

                    }
                    else
                    {
                        Debug.LogWarning("无效配置," + arr[0]);
                    }
                }
                catch (Exception)
                {
                    Debug.LogWarning("解析配置失败," + line);
                }
                
            }
        }

        // Applied only after parsing, so the loop's own logs follow the logger's earlier setting.
        Debug.unityLogger.logEnabled = SHOW_LOG;
        // Set even when no line was valid; it records only that Init ran.
        IS_INITIALIZED = true;
    }

    public static void ChangeLanguage(SystemLanguage  targetLanguage)
    {
        // Does nothing when the language is unchanged; otherwise subscribers are notified before
        // the choice is saved, and they already see the new LANGUAGE.
        if(LANGUAGE != targetLanguage)
        {
            LANGUAGE = targetLanguage;

            if (onLanguageChange != null)
            {
                onLanguageChange(LANGUAGE);
            }

            // Stored as the enum's int value, which the static constructor reads back on the next
            // launch.
            PlayerPrefs.SetInt(WPlayerPrefsKey.Pre_language.ToString(), (int)targetLanguage);
        }
    }

    public static event Action<SystemLanguage> onLanguageChange;

    static ClientConfig()
    {
        foreach (object language in Enum.GetValues(typeof(SystemLanguage)))
        {
            // Guards against duplicate values from Enum.GetValues, which Dictionary.Add would
            // reject with an exception.
            if(!systemLanguage2String.ContainsKey((SystemLanguage)language))
            {
                systemLanguage2String.Add((SystemLanguage)language, ((SystemLanguage)language).ToString().ToLower());
            }
        }

        CONFIG_FILE_PATH = UnityEngine.Application.streamingAssetsPath + "/" + WDefine.config_file;

        Debug.Log("配置文件地址 ：" + CONFIG_FILE_PATH);

        // Reads the stored count (0 if absent), adds one and writes it back, so each process that
        // touches ClientConfig counts as one launch.
        START_UP_TIMES = PlayerPrefs.GetInt(WPlayerPrefsKey.StartUpTimes.ToString(), START_UP_TIMES);
        START_UP_TIMES++;

        Debug.Log("游戏启动次数:"+START_UP_TIMES);

        PlayerPrefs.SetInt(WPlayerPrefsKey.StartUpTimes.ToString(), START_UP_TIMES);

        if(PlayerPrefs.HasKey(WPlayerPrefsKey.Pre_language.ToString()))
        {
            LANGUAGE = (SystemLanguage)PlayerPrefs.GetInt(WPlayerPrefsKey.Pre_language.ToString(), (int)SystemLanguage.Chinese);
        }
    }
    /// <summary>
    /// Declared after the constructor but initialized before its body runs, like every static field
    /// initializer.
    /// </summary>
    private static Dictionary<SystemLanguage, string> systemLanguage2String = new Dictionary<SystemLanguage, string>();
}
