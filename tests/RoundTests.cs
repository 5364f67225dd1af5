/*
 * Tests for a round, from PressStart through scoring, game over and its offers, continues,
 * interstitials and the end screen, and back to the menu. They drive GameManager calls directly
 * and fake a sausage pass by sending OnTriggerEnter2D to the score object. gameStatus reads 0 in
 * the menu, 1 while playing and 2 at game over. gameOverElements[0] is the ad continue offer, [1]
 * the subscriber's free continue and [2] the end screen.
 */
using System.IO;
using System.Linq;
using NUnit.Framework;
using UnityEngine;

public class RoundTests : GameTest
{
    Score score => gm.score.GetComponent<Score>();
    Generator generator => gm.GetComponent<Generator>();

    /// <summary>A start past the files and the first ad loads.</summary>
    void Ready() { Start(); Run(4.1); }

    /// <summary>
    /// Stands in for a physics contact by handing the sausage's collider straight to the score's
    /// trigger handler.
    /// </summary>
    void Enter(GameObject sausage) => gm.score.SendMessage("OnTriggerEnter2D", sausage.GetComponent<CapsuleCollider2D>());

    void Die() { gm.GameOver(); Run(0.1); }

    /// <summary>Game over, the end screen, back to the menu and play again.</summary>
    void NextRound()
    {
        // Goes on to the end screen if it is not already shown. Refresh brings the menu back about
        // a second later, so PressStart waits for that.
        if (!gm.gameOverElements[2].activeSelf) gm.PressGameOverAds(1);
        gm.Refresh();
        Run(1.1);
        gm.PressStart();
    }

    [Test]
    public void PressStartPlaysAndTheGeneratorPlacesOneStream()
    {
        Ready();
        // A second PressStart still yields one stream: two sausages after 3.1 seconds.
        gm.PressStart();
        gm.PressStart();
        Run(3.1);
        Assert.IsFalse(Shown("Menu"));
        Assert.AreEqual(1, gm.gameStatus);
        Assert.AreEqual(2, generator.sausages.Count);
        Assert.IsTrue(generator.sausages.All(s => s.tag == "Sausage" && s.GetComponent<CapsuleCollider2D>().enabled));
        var body = gm.player.GetComponent<Rigidbody2D>();
        Assert.IsTrue(body.simulated);
        Assert.IsFalse(gm.player.GetComponent<PolygonCollider2D>().isTrigger);
    }

    [Test]
    public void SausagesCountOnceAndTheTotalsComeBackAtTheNextStart()
    {
        Ready();
        gm.PressStart();
        Run(3.1);
        Enter(generator.sausages[0]);
        Enter(generator.sausages[1]);
        // A sausage that already counted is not counted again, so the score is 2.
        Enter(generator.sausages[0]);
        Assert.AreEqual(2, score.currentScore);
        Die();
        Assert.AreEqual("2", score.txtBestScore.text);

        // The next start reads the best score of 2 and the sausage total back.
        Start();
        Run(0.1);
        Assert.AreEqual(2, score.bestScore);
        Assert.AreEqual("2", score.txtBestScore.text);
        Assert.AreEqual(2, gm.GetComponent<Probability>().sausageCount);
    }

    [Test]
    public void BestScoreIsKeptWhenNotBeaten()
    {
        PlayerPrefs.SetInt("score", 5);
        Ready();
        gm.PressStart();
        Run(1.6);
        Enter(generator.sausages[0]);
        Die();
        Assert.AreEqual(5, PlayerPrefs.GetInt("score"));
        Assert.AreEqual("5", score.txtBestScore.text);
        // The saved best of 5 beats this round's 1, so it stays and only the finish text shows 1.
        Assert.AreEqual("1", score.txtFinishScore.text);
    }

    [Test]
    public void GameOverOffersAContinueOnlyOnlineWithAnAd()
    {
        Ready();
        gm.PressStart();
        Die();
        // Online, game over shows the continue offer; offline in the next round, it goes straight
        // to the end screen.
        Assert.AreEqual(2, gm.gameStatus);
        Assert.IsTrue(gm.gameOverElements[0].activeSelf);
        Assert.IsFalse(gm.gameOverElements[2].activeSelf);

        NextRound();
        Online(false);
        Die();
        Assert.IsFalse(gm.gameOverElements[0].activeSelf);
        Assert.IsTrue(gm.gameOverElements[2].activeSelf);
    }

    [Test]
    public void GameOverStateKeepsTheOffersAndMenuAsItSays()
    {
        Ready();
        gm.PressStart();
        Die();
        gm.PressGameOverAds(1);
        Run(0.1);
        // Once the end screen is open, a tap no longer brings the offer back, and closing Premium
        // does not bring the menu back either.
        EngineHost.Tap();
        Run(0.1);
        Assert.IsTrue(gm.gameOverElements[2].activeSelf);
        Assert.IsFalse(gm.gameOverElements[0].activeSelf);
        gm.PremiumAction();
        gm.ClosePremiumAction();
        Run(0.1);
        Assert.IsFalse(gm.menu.activeSelf);
    }

    [Test]
    public void ATapAtGameOverReopensTheOffer()
    {
        Ready();
        gm.PressStart();
        Die();
        // Before the end screen, a tap puts a hidden offer back.
        gm.gameOverElements[0].SetActive(false);
        EngineHost.Tap();
        Run(0.1);
        Assert.IsTrue(gm.gameOverElements[0].activeSelf);
    }

    [Test]
    public void ASecondGameOverWithinTwoSecondsChangesNothingMore()
    {
        Ready();
        gm.PressStart();
        Die();
        // The second call within two seconds is ignored; a call after two seconds goes on to the
        // end screen.
        Die();
        Assert.IsTrue(gm.gameOverElements[0].activeSelf);
        Assert.IsFalse(gm.gameOverElements[2].activeSelf);
        Run(2);
        Die();
        Assert.IsTrue(gm.gameOverElements[2].activeSelf);
    }

    [Test]
    public void ASubscriberGetsTheFreeContinueAndResumesAtOnce()
    {
        PlayerPrefs.SetInt("subscribe", 1);
        Ready();
        gm.PressStart();
        Die();
        // A subscriber gets the free continue in place of the ad offer, and choosing it resumes
        // play within 0.6 seconds.
        Assert.IsTrue(gm.gameOverElements[1].activeSelf);
        Assert.IsFalse(gm.gameOverElements[0].activeSelf);
        gm.PressGameOverAds(0);
        Run(0.6);
        Assert.AreEqual(1, gm.gameStatus);
        Assert.IsFalse(gm.gameOverElements[1].activeSelf);
    }

    [Test]
    public void InterstitialsShowAtTheFirstTwoGameOversThenEveryThird()
    {
        Ready();
        gm.PressStart();
        var shown = new int[5];
        // For each round, counts the interstitials shown between its game over and 1.1 seconds
        // later.
        for (int round = 0; round < 5; round++)
        {
            if (round > 0) NextRound();
            int before = Count("AdMob interstitial shown") + Count("StartApp interstitial shown");
            Die();
            Run(1.1);
            shown[round] = Count("AdMob interstitial shown") + Count("StartApp interstitial shown") - before;
        }
        // Game overs 1, 2 and 5 show one each: {1, 1, 0, 0, 1}. The first comes from AdMob and the
        // other two from StartApp.
        Assert.AreEqual(new[] { 1, 1, 0, 0, 1 }, shown);
        Assert.AreEqual(1, Count("AdMob interstitial shown"));
        Assert.AreEqual(2, Count("StartApp interstitial shown"));
    }

    [Test]
    public void ContinueShowsAppLovinThenAdMobAndResumesTheRound()
    {
        Ready();
        gm.PressStart();
        Run(1.6);
        var near = generator.sausages[0];
        // Puts the sausage at x = 1, then counts it, so the continue has one near the player to
        // act on.
        near.transform.position = new Vector3(1, 0, 0);
        Enter(near);
        Die();
        gm.PressGameOverAds(0);
        Run(0.1);
        Assert.AreEqual(1, Count("AppLovin interstitial shown"));
        // After the continue the sausage is at x = -10 with its collider back on, and the player
        // waits static at y = 30.
        Assert.AreEqual(new Vector3(-10, 0, 0), near.transform.position);
        Assert.IsTrue(near.GetComponent<CapsuleCollider2D>().enabled);
        Assert.AreEqual(30, gm.player.transform.localPosition.y);
        Assert.AreEqual(RigidbodyType2D.Static, gm.player.GetComponent<Rigidbody2D>().bodyType);
        Assert.IsFalse(gm.gameOverElements[0].activeSelf);
        // Play resumes after half a second, and the player body turns dynamic a second after that.
        Run(0.5);
        Assert.AreEqual(1, gm.gameStatus);
        Assert.IsFalse(Shown("Menu"));
        Run(1);
        Assert.AreEqual(RigidbodyType2D.Dynamic, gm.player.GetComponent<Rigidbody2D>().bodyType);

        Die();
        NextRound();
        Run(2);
        Die();
        // The next round's continue plays the AdMob rewarded video.
        gm.PressGameOverAds(0);
        Run(0.6);
        Assert.AreEqual(1, Count("AdMob rewarded video shown"));
        Assert.AreEqual(1, gm.gameStatus);
    }

    [Test]
    public void ContinueWithNoAdReadyShowsTheNoAdsNotice()
    {
        Start();
        // The offline second around 3.5 to 4.5 seconds makes the ad loads fail, so a continue
        // shows only the No Ads notice, which is gone within 0.6 more seconds.
        Run(3.5);
        Online(false);
        Run(1);
        Online(true);
        gm.PressStart();
        gm.GameOver();
        gm.PressGameOverAds(0);
        Run(0.5);
        Assert.IsTrue(Shown("No Ads"));
        Run(0.6);
        Assert.IsFalse(Shown("No Ads"));
        Assert.AreEqual(0, Count("AppLovin interstitial shown") + Count("AdMob rewarded video shown"));
    }

    [Test]
    public void EndScreenShowsTheScoreAndSharesAScreenshot()
    {
        Ready();
        gm.PressStart();
        Die();
        gm.PressGameOverAds(1);
        Run(0.05);
        Assert.IsTrue(gm.gameOverElements[2].activeSelf);
        Assert.AreEqual("0 SAUSAGES", gm.ssTxtScore.text);
        Assert.IsFalse(gm.GetComponent<Probability>().stom.activeSelf);
        // Exactly one screenshot file is written; 0xFF 0xD8 is the JPEG start marker.
        var shot = Directory.GetFiles(Application.temporaryCachePath, "Screenshot*.jpg").Single();
        var bytes = File.ReadAllBytes(shot);
        Assert.AreEqual(new byte[] { 0xFF, 0xD8 }, bytes.Take(2).ToArray());
        Assert.IsNotNull((object)gm.GetComponent<Share>().texture);
    }

    [Test]
    public void GameOverGoesToPremiumWithItsCloseButtonASecondLater()
    {
        Ready();
        gm.PressStart();
        Die();
        // Premium opens about half a second later, and its close button shows only after a further
        // second.
        gm.IsPressedGameOverGoToPremium();
        Run(0.5);
        Assert.IsTrue(Shown("Premium"));
        Assert.IsFalse(Shown("Close Premium"));
        Run(0.6);
        Assert.IsTrue(Shown("Close Premium"));

        // A subscription taken there: the free continue replaces the offer and the player stays shown.
        PlayerPrefs.SetInt("subscribe", 1);
        // LoadData rereads the prefs while game over is still up.
        gm.LoadData();
        Assert.IsTrue(gm.gameOverElements[1].activeSelf);
        Assert.IsFalse(gm.gameOverElements[0].activeSelf);
        Assert.IsTrue(gm.player.activeSelf);
    }

    [Test]
    public void RefreshGoesBackToTheMenuASecondLater()
    {
        Ready();
        gm.PressStart();
        Run(1.6);
        Enter(generator.sausages[0]);
        Die();
        gm.PressGameOverAds(1);
        gm.Refresh();
        // Refresh disables its button at once; the menu returns between 0.5 and 1.1 seconds later
        // with the round reset.
        Assert.IsFalse(gm.btnRefresh.interactable);
        Run(0.5);
        Assert.IsFalse(Shown("Menu"));
        Run(0.6);
        Assert.IsTrue(Shown("Menu"));
        Assert.AreEqual(0, gm.gameStatus);
        Assert.AreEqual(0, score.currentScore);
        Assert.IsTrue(gm.btnRefresh.interactable && gm.btnWatch.interactable);
        Assert.IsFalse(gm.player.GetComponent<Rigidbody2D>().simulated);
        Assert.AreEqual(30, gm.player.transform.localPosition.y);
        Assert.IsTrue(generator.sausages[0].GetComponent<CapsuleCollider2D>().enabled);
        Assert.IsFalse(gm.gameOverElements.Any(e => e.activeSelf));
        int made = generator.sausages.Count;
        // Three seconds in the menu place no new sausages.
        Run(3);
        Assert.AreEqual(made, generator.sausages.Count);
    }
}
