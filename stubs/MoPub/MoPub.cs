/*
 * Stands in for the MoPub ads SDK. No ad fills unless a test sets HasFill; a rewarded video that
 * is shown is counted and reported closed, watched to the end, through OnRewardedVideoClosedEvent.
 */
using System;
using System.Collections.Generic;

public static class MoPub
{
    private static readonly HashSet<string> s_requested = new HashSet<string>();

    public static bool HasFill { get; set; }
    public static int RewardedVideosShown { get; private set; }

    public static event Action<string, bool> OnRewardedVideoClosedEvent;

    public static void InitializeSdk(string adUnitId)
    {
        s_requested.Clear();
    }

    public static void RequestRewardedVideo(string adUnitId)
    {
        s_requested.Add(adUnitId ?? string.Empty);
    }

    public static bool HasRewardedVideo(string adUnitId)
    {
        return HasFill && s_requested.Contains(adUnitId ?? string.Empty);
    }

    public static void ShowRewardedVideo(string adUnitId)
    {
        if (HasRewardedVideo(adUnitId))
        {
            s_requested.Remove(adUnitId ?? string.Empty);
            RewardedVideosShown++;
            OnRewardedVideoClosedEvent?.Invoke(adUnitId, true);
        }
    }
}
