/*
 * Plays a Unity Ads placement by zone id and passes its show result to the caller's callback.
 */
using System;
using UnityEngine.Advertisements;

public static class AdsZone
{
    public const string rewardedVideo = "rewardedVideo";
}

public static class Ads
{
    public static void ShowVideo(string zone, Action<ShowResult> callback)
    {
        Advertisement.Show(zone, new ShowOptions { resultCallback = callback });
    }
}
