// Plain stand-ins for the two services that are not rebuilt: AdManager (ads: nothing to load, so a rewarded ad
// can always be offered and an interstitial is only announced) and SocialPlatformsManager (leaderboards: keeps
// the best value sent to each board).
using System;
using System.Collections.Generic;

public class AdManager
{
    public enum AdStatus { READY, NOT_READY }
    public enum RewardedVideoResult { CLOSE_FINISHED, CLOSE_SKIPPED, FAILED }

    public delegate void RewardedAdResultHandler(string placementId, AdStatus status, RewardedVideoResult result);
    public delegate void RewardedAdRemovedHandler();
    public static event RewardedAdResultHandler OnRewardedAdResult;
    public static event RewardedAdRemovedHandler OnRewardedAdRemoved;

    public static AdManager Instance = new AdManager();
    public float InterstitialMinPlayTime = 30f;

    public bool CanShowRewardedAd() { return true; }
    public bool CanShowInterstitialAd(float playTime) { return true; }
    public void ShowInterstitialAd() { Console.WriteLine("AdManager: an interstitial ad would show here"); }
}

public class SocialPlatformsManager
{
    public static SocialPlatformsManager instance = new SocialPlatformsManager();
    public readonly Dictionary<string, int> boards = new Dictionary<string, int>();

    public void SendHighscore(int score) { Send("Highscore", score); }
    public void SendKillCount(int kills) { Send("Kills", kills); }
    public void SendBestSurviveTime(int seconds) { Send("Survive time", seconds); }

    void Send(string board, int value)
    {
        int best;
        if (!boards.TryGetValue(board, out best) || value > best) boards[board] = value;
    }

    public void ShowLeaderboard()
    {
        Console.WriteLine("Leaderboards:");
        foreach (KeyValuePair<string, int> b in boards) Console.WriteLine("  " + b.Key + ": " + b.Value);
    }
}
