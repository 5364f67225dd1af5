/*
 * Uses the GameTest helpers to check that startup shows the Premium and Menu screens, fills the
 * premium texts and shows one AdMob banner, and that offline none of it loads until the device
 * comes online.
 */
using NUnit.Framework;
using UnityEngine;

public class StartupTests : GameTest
{
    [Test]
    public void StartupOpensPremiumAndLoadsTextsAndAds()
    {
        Start();
        Run(4);
        Assert.IsTrue(Shown("Premium"));
        Assert.IsTrue(Shown("Menu"));
        Assert.AreEqual("GET PREMIUM", gm.txtStrokes2[0].text);
        Assert.AreEqual("CONTINUE", gm.txtStrokes2[3].text);
        Assert.AreEqual("TRY FREE", gm.onButtonSubscribe[0].text);
        Assert.AreEqual(1, Count("AdMob banner shown"));
        Assert.IsTrue(gm.bannerShow);
    }

    [Test]
    public void OfflineAtStartNothingLoadsUntilTheDeviceIsOnline()
    {
        Start();
        Online(false);
        Run(7);
        // Empty text means the premium texts did not load while offline.
        Assert.AreEqual("", gm.txtStrokes2[0].text);
        Assert.AreEqual(0, Count("AdMob banner shown"));
        Online(true);
        Run(7);
        Assert.AreEqual("GET PREMIUM", gm.txtStrokes2[0].text);
        Assert.AreEqual(1, Count("AdMob banner shown"));
    }
}
