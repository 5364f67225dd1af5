// Stand-in for the Google Mobile Ads (AdMob) SDK: no ad network is contacted. A load finishes a second
// later and succeeds only if the device is online then; shows and events come on a later frame, and
// each change of what is shown is printed.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        /// <summary>
        /// Ignores the app ID and does nothing, where the SDK starts its initialization.
        /// </summary>
        public static void Initialize(string appId) { }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdSize
    {
        /// <summary>
        /// An AdSize with no dimensions, unlike the SDK's 320 by 50 banner.
        /// </summary>
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition { Bottom }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message;
    }

    public class Reward : EventArgs { }

    public class BannerView
    {
        bool loaded, shown, visible;
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        /// <summary>
        /// Ignores the ad unit, size and position: no banner is placed on screen, it is only
        /// printed.
        /// </summary>
        public BannerView(string adUnitId, AdSize size, AdPosition position) { }

        public void LoadAd(AdRequest request) => EngineHost.Later(1, () =>
        {
            if (!Application.online)
            {
                OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No network" });
                return;
            }
            loaded = true;
            Refresh();
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        });

        public void Show() { shown = true; Refresh(); }
        public void Hide() { shown = false; Refresh(); }

        void Refresh()
        {
            if (visible == (loaded && shown)) return;
            visible = !visible;
            Console.WriteLine(visible ? "AdMob banner shown" : "AdMob banner hidden");
        }
    }

    public class InterstitialAd
    {
        bool loaded;

        /// <summary>
        /// This stub has no load-failure or close events, unlike the SDK; a failed load only leaves
        /// IsLoaded false.
        /// </summary>
        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request) =>
            EngineHost.Later(1, () => loaded |= Application.online);

        public bool IsLoaded() => loaded;

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            EngineHost.Later(0, () => Console.WriteLine("AdMob interstitial shown"));
        }
    }

    public class RewardBasedVideoAd
    {
        static RewardBasedVideoAd instance;
        bool loaded;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;

        public static RewardBasedVideoAd Instance => instance ?? (instance = new RewardBasedVideoAd());
        internal static void Reset() => instance = null;

        public void LoadAd(AdRequest request, string adUnitId) =>
            EngineHost.Later(1, () => loaded |= Application.online);

        public bool IsLoaded() => loaded;

        /// <summary>The video plays to its end: the reward, then the close.</summary>
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            EngineHost.Later(0, () =>
            {
                Console.WriteLine("AdMob rewarded video shown");
                OnAdRewarded?.Invoke(this, new Reward());
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }
    }
}
