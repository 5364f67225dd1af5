// Stand-in for the StartApp ad SDK: no ad network is contacted. The banner shows and hides at once; an
// interstitial load finishes a second later and succeeds only if the device is online then, and a
// show asked for during the load comes once it is loaded. Each change of what is shown is printed.
using System;
using UnityEngine;

namespace StartApp
{
    public class AdSdk
    {
        static AdSdk instance;
        public static AdSdk Instance => instance ?? (instance = new AdSdk());
        internal static void Reset() => instance = null;

        public BannerAd CreateBanner() => new BannerAd();
    }

    public class BannerAd
    {
        public enum BannerPosition { Bottom }
        bool shown;

        public bool IsShownInPosition(BannerPosition position) => shown;

        public void ShowInPosition(BannerPosition position)
        {
            if (!shown) Console.WriteLine("StartApp banner shown");
            shown = true;
        }

        public void Hide()
        {
            if (shown) Console.WriteLine("StartApp banner hidden");
            shown = false;
        }
    }

    public class InterstitialAd
    {
        public enum AdType { FullScreen }
    }

    public class InterstitialAdAndroid
    {
        bool loaded, loading, showAsked;

        public void LoadAd(InterstitialAd.AdType type)
        {
            loading = true;
            EngineHost.Later(1, () =>
            {
                loading = false;
                loaded |= Application.online;
                if (loaded && showAsked) Show();
                showAsked = false;
            });
        }

        public void ShowAd(string tag)
        {
            if (loaded) Show();
            else showAsked = loading;
        }

        void Show()
        {
            loaded = false;
            EngineHost.Later(0, () => Console.WriteLine("StartApp interstitial shown"));
        }
    }
}
