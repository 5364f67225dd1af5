/*
 * Tests for the menu screens, skin choice and unlocking, sound, premium, leaderboard, banner and
 * layout, each driving GameManager calls and checking shown objects, saved PlayerPrefs and printed
 * ad lines. A skin's SkinsSimple value reads 0 for locked, 1 for unlocked and 2 for the selected
 * one, and the same numbers are saved under SkinsSimple keys. Calling Start a second time in a
 * test checks what a later start reads back from the saved prefs. Printed lines pile up over the
 * whole test, so counts span every start within it.
 */
using System;
using System.Linq;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.UI;

public class MenuTests : GameTest
{
    /// <summary>
    /// Runs 4.1 seconds after the start so the startup delays have passed before the test acts.
    /// </summary>
    void Ready() { Start(); Run(4.1); }

    /// <summary>
    /// A skin counts as locked if the third child of its element is active in either the settings
    /// list or the home list; Highlighted instead needs the element's Image enabled in both lists.
    /// </summary>
    bool Locked(int id) => gm.SkinsElements[id].transform.GetChild(2).gameObject.activeSelf
        || gm.SkinsElementsHome[id].transform.GetChild(2).gameObject.activeSelf;

    bool Highlighted(int id) => gm.SkinsElements[id].GetComponent<Image>().enabled && gm.SkinsElementsHome[id].GetComponent<Image>().enabled;

    [Test]
    public void ChoosingAnUnlockedSkinSelectsAndSavesIt()
    {
        // Set before Start, so the game loads skin 3 as unlocked.
        PlayerPrefs.SetInt("SkinsSimple3", 1);
        Ready();
        gm.SkinAction(3);
        // Selecting skin 3 moves the 2 from skin 0 to skin 3 and drops skin 0 to 1, which gives
        // {1, 0, 0, 2}.
        Assert.AreEqual(new[] { 1, 0, 0, 2 }, gm.SkinsSimple.Take(4).ToArray());
        Assert.AreEqual(2, PlayerPrefs.GetInt("SkinsSimple3"));
        Assert.AreEqual(1, PlayerPrefs.GetInt("SkinsSimple0"));
        Assert.IsTrue(Highlighted(3));
        Assert.IsFalse(Highlighted(0));
        Assert.AreSame(gm.Skins[3], gm.player);
        Assert.IsTrue(gm.Skins[3].activeSelf && !gm.Skins[0].activeSelf);

        // The next start reads the saved 2 back and makes skin 3 the player again.
        Start();
        Run(0.1);
        Assert.AreSame(gm.Skins[3], gm.player);
    }

    [Test]
    public void SkinActionOnLockedSkinsAsksForAnAdOrPremium()
    {
        Ready();
        gm.SkinAction(3);
        Run(0.1);
        // A locked skin opens the Open Skin dialog and keeps its value of 0.
        Assert.IsTrue(Shown("Open Skin"));
        Assert.AreEqual(0, gm.SkinsSimple[3]);
        gm.CloseSettingsAction();

        // Offline, a locked skin shows the No Ads notice in place of the dialog, and the notice is
        // gone within the next second.
        Online(false);
        gm.SkinAction(4);
        Run(0.1);
        Assert.IsFalse(Shown("Open Skin"));
        Assert.IsTrue(Shown("No Ads"));
        Run(1);
        Assert.IsFalse(Shown("No Ads"));

        // Skin 2 and index GameScene.SimpleSkins both open Premium, and the player stays skin 0.
        gm.SkinAction(2);
        Assert.IsTrue(Shown("Premium"));
        gm.ClosePremiumAction();
        gm.SkinAction(GameScene.SimpleSkins);
        Assert.IsTrue(Shown("Premium"));
        Assert.AreSame(gm.Skins[0], gm.player);
    }

    [Test]
    public void ASubscriberSelectsAnySkin()
    {
        PlayerPrefs.SetInt("subscribe", 1);
        Ready();
        // With a subscription, skin 23 is selected without unlocking and is saved under its own
        // SkinsSubscribe key.
        gm.SkinAction(23);
        Assert.AreSame(gm.Skins[23], gm.player);
        Assert.AreEqual(2, PlayerPrefs.GetInt("SkinsSubscribe23"));
    }

    [Test]
    public void WatchingTheRewardedVideoUnlocksTheSkin()
    {
        Ready();
        gm.SkinAction(3);
        Run(0.1);
        // Choice 0 in the dialog asks for an ad; the dialog closes at once and the video plays on
        // the next run.
        gm.SkinAfterAction(0);
        Assert.IsFalse(Shown("Open Skin"));
        Run(0.1);
        Assert.AreEqual(1, Count("AdMob rewarded video shown"));
        Assert.AreEqual(1, gm.SkinsSimple[3]);
        Assert.AreEqual(1, PlayerPrefs.GetInt("SkinsSimple3"));
        Assert.IsFalse(Locked(3));

        // The rewarded video reloads a second later; meanwhile AppLovin's interstitial unlocks.
        gm.SkinAction(4);
        Run(0.1);
        gm.SkinAfterAction(0);
        Run(0.1);
        // Exactly one AppLovin line, because the AdMob video shown a moment earlier is not back
        // yet.
        Assert.AreEqual(1, Count("AppLovin interstitial shown"));
        Assert.AreEqual(1, gm.SkinsSimple[4]);
        Assert.IsFalse(Locked(4));
    }

    [Test]
    public void AVideoClosedBeforeItsRewardUnlocksNothing()
    {
        Ready();
        gm.SkinAction(3);
        Run(0.1);
        gm.SkinAfterAction(0);
        // Raises the close event by hand before any reward arrives; the skin must stay at 0 and
        // locked.
        gm.HandleRewardBasedVideoClosed(null, EventArgs.Empty);
        Assert.AreEqual(0, gm.SkinsSimple[3]);
        Assert.IsTrue(Locked(3));
        // The last run lets the work still pending go on, so TearDown's exception check covers it
        // too.
        Run(0.1);
    }

    [Test]
    public void TheUnlockDialogCanGoToPremium()
    {
        Ready();
        gm.SkinAction(3);
        Run(0.1);
        // Choice 1 swaps the dialog for Premium.
        gm.SkinAfterAction(1);
        Assert.IsTrue(Shown("Premium"));
        Assert.IsFalse(Shown("Open Skin"));
    }

    [Test]
    public void SkinTabsSwitchAndTheChoiceIsKeptOrRestored()
    {
        PlayerPrefs.SetInt("SkinsSimple3", 1);
        Ready();
        gm.SettingsAction();
        // Tab 0 shows My Skins with its No Skins Found notice, and Standard Skins is hidden.
        gm.SwitchSkins(0);
        Assert.IsTrue(Shown("My Skins") && Shown("No Skins Found"));
        Assert.IsFalse(Shown("Standard Skins"));
        // Done saves skinType 0 and goes back to Standard Skins.
        gm.DoneSkinAction();
        Assert.AreEqual(0, PlayerPrefs.GetInt("skinType"));
        Assert.IsTrue(Shown("Standard Skins"));

        // Skin 3 chosen while the faces picker is open is dropped when the picker closes with 1,
        // and skin 0 comes back as the selected one.
        gm.OpenCloseSelectFacesAction(0);
        gm.SkinAction(3);
        Assert.AreSame(gm.Skins[3], gm.player);
        gm.OpenCloseSelectFacesAction(1);
        Assert.AreSame(gm.Skins[0], gm.player);
        Assert.AreEqual(2, gm.SkinsSimple[0]);
    }

    [Test]
    public void SoundMutesUnmutesAndComesBackAtTheNextStart()
    {
        PlayerPrefs.SetInt("SkinsSimple3", 1);
        Ready();
        // A toggle from the start state sets soundStatus 1: MusicOff sprite, background music at
        // volume 0, and a skin chosen later also gets volume 0.
        gm.Sound();
        Assert.AreEqual(1, gm.soundStatus);
        Assert.AreEqual("MusicOff", gm.soundImage.sprite.name);
        Assert.AreEqual(0, gm.backgroundMusic.GetComponent<AudioSource>().volume);
        gm.SkinAction(3);
        Run(0.1);
        Assert.AreEqual(0, gm.Skins[3].GetComponent<AudioSource>().volume);

        // The next start reads back the muted state; toggling once more gives MusicOn, volume 1 on
        // the player and a saved 0.
        Start();
        Run(0.1);
        Assert.AreEqual(1, gm.soundStatus);
        Assert.AreEqual(0, gm.GetComponent<AudioSource>().volume);
        gm.Sound();
        Run(0.1);
        Assert.AreEqual("MusicOn", gm.soundImage.sprite.name);
        Assert.AreEqual(1, gm.player.GetComponent<AudioSource>().volume);
        Assert.AreEqual(0, PlayerPrefs.GetInt("soundStatus"));
    }

    [Test]
    public void SettingsOpenAndClose()
    {
        Ready();
        // Settings hides the bottom panel; closing it leaves none of Settings, Premium or Open
        // Skin shown.
        gm.SettingsAction();
        Assert.IsTrue(Shown("Settings"));
        Assert.IsFalse(Shown("Bottom Panel"));
        gm.CloseSettingsAction();
        Assert.IsFalse(Shown("Settings") || Shown("Premium") || Shown("Open Skin"));
        Assert.IsTrue(Shown("Bottom Panel"));
    }

    [Test]
    public void PremiumOpensOverTheMenuAndClosesToTheFollowUp()
    {
        Ready();
        // Both close calls run first, so neither premium screen is open before PremiumAction.
        gm.ClosePremiumAction();
        gm.CloseAfterPremiumClose();
        gm.PremiumAction();
        Assert.IsTrue(Shown("Premium"));
        Assert.IsFalse(Shown("Menu") || Shown("Close Premium"));
        // The close button appears only after about a second.
        Run(1.1);
        Assert.IsTrue(Shown("Close Premium"));
        gm.ClosePremiumAction();
        Assert.IsTrue(Shown("Menu") && Shown("After Premium"));
        Assert.IsFalse(Shown("Premium"));
        gm.CloseAfterPremiumClose();
        Assert.IsFalse(Shown("After Premium"));

        // While the editor's save panel is active, closing Premium does not bring the menu back.
        editor.savePanel.SetActive(true);
        gm.PremiumAction();
        gm.ClosePremiumAction();
        Assert.IsFalse(Shown("Menu"));
    }

    [Test]
    public void LeaderboardOpensAndAnIPhoneReportsTheBestScoreToItsBoard()
    {
        // A saved best of 7 on the iPhone platform must be reported exactly once, to the board id
        // in the printed line.
        PlayerPrefs.SetInt("score", 7);
        Start(RuntimePlatform.IPhonePlayer);
        Run(4.1);
        gm.ShowLeaderboard();
        Assert.AreEqual(1, Count("Leaderboard shown"));
        Assert.AreEqual(1, Printed.Count(l => l.StartsWith("Leaderboard: score")));
        Assert.AreEqual(1, Count("Leaderboard: score 7 reported to \"leaderboard-id-placeholder\""));
    }

    [Test]
    public void TheWatchdogKeepsTheBannerAndItsSpaceInStepWithTheNetwork()
    {
        Start();
        // Each of the five objects carries a ConstraintDevice whose banner flag follows the
        // banner.
        var devices = new[] { gm.down, gm.bottom.gameObject, gm.borderFinallyShot, gm.bottomPanel, gm.bottomPanel2 }
            .Select(o => o.GetComponent<ConstraintDevice>()).ToArray();
        float placed = gm.down.transform.localPosition.y;
        Run(5.1);
        Assert.IsTrue(gm.bannerShow);
        Assert.IsTrue(devices.All(d => d.banner));
        // With the banner shown, down sits higher by exactly the device's bannerHeight.
        Assert.AreEqual(placed + devices[0].bannerHeight, gm.down.transform.localPosition.y);

        // Four seconds offline hide the banner once, clear every flag and put down back where it
        // was; coming back online shows the banner a second time.
        Online(false);
        Run(4);
        Assert.AreEqual(1, Count("AdMob banner hidden"));
        Assert.IsFalse(gm.bannerShow || devices.Any(d => d.banner));
        Assert.AreEqual(placed, gm.down.transform.localPosition.y);
        Online(true);
        Run(3);
        Assert.AreEqual(2, Count("AdMob banner shown"));
    }

    [Test]
    public void StartAppsBannerFollowsAFailedAdMobBannerUnlessOneLoads()
    {
        // Going offline just before the banner load makes it fail, so the StartApp banner follows
        // within the next 60 seconds.
        Start();
        Run(3.5);
        Online(false);
        Run(1);
        Online(true);
        Run(60);
        Assert.AreEqual(1, Count("StartApp banner shown"));

        // Output spans both starts, so the count staying at 1 means the second start, where
        // HandleOnAdLoaded is raised by hand, adds no StartApp banner.
        Start();
        Run(3.5);
        Online(false);
        Run(1);
        Online(true);
        gm.HandleOnAdLoaded(null, EventArgs.Empty);
        Run(60);
        Assert.AreEqual(1, Count("StartApp banner shown"));
    }

    [Test]
    public void ASubscriberNeverReservesBannerSpace()
    {
        PlayerPrefs.SetInt("subscribe", 1);
        Ready();
        Run(2);
        Assert.IsFalse(gm.bannerShow);
        // A subscriber gets no banner, and no space is kept for one.
        Assert.IsFalse(gm.down.GetComponent<ConstraintDevice>().banner);
        Assert.AreEqual(0, Count("AdMob banner shown"));
    }

    [Test]
    public void LayoutLiftsTheButtonByTheScreensShape()
    {
        // Each pair is a screen height and its expected lift. For 1620 the button sits at 100, the
        // scroll at 100 - 125 = -25, and the scroll's height is 100 minus the bottom's y minus
        // 200.
        foreach (var (height, lift) in new[] { (2340, 125f), (1620, 100f), (1200, 0f) })
        {
            Start();
            // Set after Start and before the run, so the fitter picks up this height on the next
            // frame.
            Screen.height = height;
            Run(0.1);
            var fitter = GameObject.Find("Background").GetComponent<MeshSizeFitter>();
            Assert.AreEqual(lift, fitter.btn.transform.localPosition.y);
            Assert.AreEqual(lift - 125, fitter.scroll.transform.localPosition.y);
            Assert.AreEqual(lift - fitter.bottom.transform.localPosition.y - 200, fitter.scroll.GetComponent<RectTransform>().sizeDelta.y);
            Assert.AreEqual(1060, fitter.transform.localScale.x);
        }
    }
}
