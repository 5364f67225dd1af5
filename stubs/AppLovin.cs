// Stand-in for the AppLovin SDK's Unity plugin: no ad network is contacted. A preload finishes a second
// later and succeeds only if the device is online then; a shown interstitial sends its events by
// SendMessage("onAppLovinEventReceived") to the listener object on later frames, and is printed.
using System;
using UnityEngine;

public static class AppLovin
{
    static bool preloaded;
    static string listener;

    internal static void Reset() { preloaded = false; listener = null; }

    public static void SetSdkKey(string sdkKey) { }
    public static void SetTestAdsEnabled(string enabled) { }
    public static void SetUnityAdListener(string gameObjectName) => listener = gameObjectName;

    public static void InitializeSdk()
    {
        if (Application.online) PreloadInterstitial();
    }

    public static void PreloadInterstitial() => EngineHost.Later(1, () =>
    {
        if (Application.online) preloaded = true;
        else Send("LOADINTERFAILED");
    });

    public static bool IsPreloadedInterstitialVideo() => preloaded;

    public static void ShowInterstitial()
    {
        if (!preloaded) return;
        preloaded = false;
        EngineHost.Later(0, () =>
        {
            Console.WriteLine("AppLovin interstitial shown");
            Send("DISPLAYEDINTER");
            EngineHost.Later(0, () => Send("HIDDENINTER"));
        });
    }

    static void Send(string ev)
    {
        GameObject target = listener == null ? null : GameObject.Find(listener);
        if (target) target.SendMessage("onAppLovinEventReceived", ev);
    }
}
