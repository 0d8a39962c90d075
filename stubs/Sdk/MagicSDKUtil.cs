// Stand-in for the Magic ad / analytics SDK (its Unity bridge MagicSDKUtil): no ads, no analytics,
// no online parameters. Calls are logged.
using System;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Ad, analytics and store calls of the game. Nothing is shown: each call is logged. The game
/// grants video rewards itself when it asks for a video, so MagicShowVideo reports nothing back.
/// </summary>
public static class MagicSDKUtil
{
    /// <summary>
    /// Store id the store URL opens.
    /// </summary>
    public const string BundleId = "com.example.bounce";

    public static void MagicOnEvent(string eventId)
    {
        Debug.Log("[MagicSDK] event " + eventId);
    }

    public static void MagicStartLevel(string level)
    {
        Debug.Log("[MagicSDK] start level " + level);
    }

    public static void MagicFinishLevel(string level)
    {
        Debug.Log("[MagicSDK] finish level " + level);
    }

    public static void MagicFailLevel(string level)
    {
        Debug.Log("[MagicSDK] fail level " + level);
    }

    public static void ShowBannerAD(bool rated, int playStageTrack)
    {
        Debug.Log("[MagicSDK] show banner");
    }

    public static void MagicHideBanner()
    {
        Debug.Log("[MagicSDK] hide banner");
    }

    public static void ShowInterstialAD(int playStageTrack, bool rated)
    {
        Debug.Log("[MagicSDK] show interstitial");
    }

    public static void MagicShowVideo()
    {
        Debug.Log("[MagicSDK] show video");
    }

    /// <summary>
    /// No online parameters: always "".
    /// </summary>
    public static string MagicGetOnlineParam(string key)
    {
        return "";
    }

    /// <summary>
    /// The value of key in the JSON object json ("" when json is empty or holds no such key).
    /// </summary>
    public static string ParseUMengOnlineConfig(string json, string key)
    {
        if (string.IsNullOrEmpty(json))
            return "";
        using (JsonDocument doc = JsonDocument.Parse(json))
        {
            JsonElement value;
            if (doc.RootElement.ValueKind != JsonValueKind.Object || !doc.RootElement.TryGetProperty(key, out value))
                return "";
            return value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText();
        }
    }

    public static bool MagicGetCheckCtrl()
    {
        return false;
    }

    public static int GetInfo2OverIcon()
    {
        return 0;
    }

    /// <summary>
    /// Asks to show the rate board: onShow runs when it was neither shown before nor rated.
    /// </summary>
    public static void ShowRateBoard(bool rated, int playStageTrack, Action onShow)
    {
        Debug.Log("[MagicSDK] rate board, rated " + rated);
        if (!rated && onShow != null)
            onShow();
    }

    public static void OpenAppStoreURL()
    {
        Application.OpenURL("market://details?id=" + BundleId);
    }
}
