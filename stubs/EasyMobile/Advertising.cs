// Stand-in of EasyMobile's advertising service for running the game headless: loading an ad makes it
// ready at once, showing a ready ad completes it at once, and no ad network is contacted.
using System;

namespace EasyMobile
{
    public enum AutoAdLoadingMode
    {
        None,
        LoadDefaultAds
    }

    public enum InterstitialAdNetwork
    {
        None,
        AdMob
    }

    public enum RewardedAdNetwork
    {
        None,
        AdMob
    }

    public sealed class AdPlacement
    {
        public static readonly AdPlacement Default = new AdPlacement("Default");

        readonly string name;

        AdPlacement(string name) { this.name = name; }

        public override string ToString() { return name; }
    }

    public static class Advertising
    {
        public static event Action<InterstitialAdNetwork, AdPlacement> InterstitialAdCompleted;
        public static event Action<RewardedAdNetwork, AdPlacement> RewardedAdCompleted;
        // Never raised: a shown ad always plays to its end here.
#pragma warning disable CS0067
        public static event Action<RewardedAdNetwork, AdPlacement> RewardedAdSkipped;
#pragma warning restore CS0067

        // Only remembered; the stand-in never loads ads by itself, whatever the mode.
        public static AutoAdLoadingMode AutoAdLoadingMode { get; set; } = AutoAdLoadingMode.LoadDefaultAds;

        internal static void RaiseInterstitialAdCompleted()
        {
            InterstitialAdCompleted?.Invoke(InterstitialAdNetwork.AdMob, AdPlacement.Default);
        }

        internal static void RaiseRewardedAdCompleted()
        {
            RewardedAdCompleted?.Invoke(RewardedAdNetwork.AdMob, AdPlacement.Default);
        }
    }

    public static class AdMobClient
    {
        static bool interstitialReady;
        static bool rewardedReady;

        public static void Init() { }

        public static void LoadInterstitialAd() { interstitialReady = true; }

        public static void LoadRewardedAd() { rewardedReady = true; }

        public static bool IsInterstitialAdReady() { return interstitialReady; }

        public static bool IsRewardedAdReady() { return rewardedReady; }

        // The ad is used up before the completion handlers run, so a handler may load the next one.
        public static void ShowInterstitialAd()
        {
            if (!interstitialReady) return;
            interstitialReady = false;
            Advertising.RaiseInterstitialAdCompleted();
        }

        public static void ShowRewardedAd()
        {
            if (!rewardedReady) return;
            rewardedReady = false;
            Advertising.RaiseRewardedAdCompleted();
        }
    }
}
