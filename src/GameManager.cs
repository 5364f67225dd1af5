/*
 * Runs the game's whole life cycle: start screen, play, game over with an offer to continue, and
 * restart. It also restores and saves skin unlock state in PlayerPrefs, toggles sound, and drives
 * three ad networks (Google Mobile Ads, StartApp and AppLovin). Awake starts a connectivity poll,
 * and the first successful check reads two StreamingAssets text files. The second file supplies
 * the ad and leaderboard ids, and for non-subscribers it also sets up the banners and the
 * CheckInetConnection loop. The shared fields gameStatus (0 menu, 1 play, 2 game over) and
 * subscribe (0 free, 1 subscribed) steer Update and most handlers. The flags isGameOver,
 * continueGoogle, skinAfterAction, skinAfterActionInt, showInterstitial and isSaveCreatingSkin
 * tell the ad-closed callbacks what a finished ad should grant.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using GoogleMobileAds.Api;
using System;
using System.IO;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.Android;
using System.Security.Cryptography;

/// <summary>
/// Sits on one object together with CreateSkin, Generator, Probability, Share and an AudioSource,
/// which it reaches through GetComponent. Ad callbacks come back to it as plain methods.
/// </summary>
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Start replaces whatever was set here with the CreateSkin component on this same object.
    /// </summary>
    public CreateSkin createSkin;
    /// <summary>
    /// Covers the screen while SkinAction waits for a connectivity check before it offers an ad for
    /// a locked skin.
    /// </summary>
    public GameObject loadingPage;

    [Header("Purchaser")]
    [Tooltip("Subscribe status")]
    public int subscribe;
    [Space(10)]
    [Tooltip("Text on button buy in subscription 'TRY FREE'")]
    public Text[] onButtonSubscribe;

    /// <summary>
    /// Created only in AndroidLoadStreamAssets when subscribe is 0, so it stays null for
    /// subscribers and until id.txt has been read.
    /// </summary>
    private InterstitialAd interstitial;
    /// <summary>
    /// Points at the shared RewardBasedVideoAd instance. HandleRewardBasedVideoClosed assigns it
    /// again and requests a new ad after each close.
    /// </summary>
    private RewardBasedVideoAd rewardVideo;
    /// <summary>
    /// Google banner. While it exists, CheckInetConnection shows it in preference to the StartApp
    /// banner.
    /// </summary>
    private BannerView bannerView;
    private string appId, adUnitId, rewardUnitId, bannerUnitId, SDKKey;

    /// <summary>
    /// StartApp fallback banner, created only after a successful connectivity check during ad
    /// setup. It is shown when the Google banner fails or is missing.
    /// </summary>
    private StartApp.BannerAd bannerStartapp;
    private StartApp.InterstitialAdAndroid interstitialAdAndroid;

    [Space(10)]
    [Header("Scenes")]
    public GameObject play;
    public GameObject menu, settings, premium;
    [Tooltip("0 - ads, 1 - subs, 2 - gameover")]
    public GameObject[] gameOverElements;
    [Space(10)]
    [Tooltip("0 - menu, 1 - play, 2 - gameover")]
    public int gameStatus;
    /// <summary>
    /// Counts game overs since the last restart. At 0 a continue is offered, at 1 the run ends
    /// directly, and IsRefresh puts it back to 0.
    /// </summary>
    private int gameOverCount;
    [Space(10)]
    [Header("Player")]
    public GameObject player;
    [Header("Sausage")]
    [Tooltip("Sausage prefab at end game")]
    public GameObject sausage;
    [Space(10)]
    [Header("Sound")]
    private AudioSource source;
    public AudioSource playerSource;
    /// <summary>
    /// 1 means muted and 0 means sound on. It is saved under "soundStatus", and Update reapplies it
    /// to the player and this object's AudioSource every frame.
    /// </summary>
    public int soundStatus;
    public Image soundImage;
    public GameObject backgroundMusic;

    [Space(10)]
    [Header("All buttons")]
    public Button btnWatch;
    public Button btnNo, btnVip, btn2Cont, btn2No;
    [Tooltip("Go to menu at end")]
    public Button btnRefresh;

    [Space(10)]
    [Header("Score")]
    [Tooltip("Panel with collider for add to score")]
    public GameObject score;

    [Space(10)]
    [Header("Skins")]
    public int[] SkinsSimple;
    /// <summary>
    /// Skin state for subscribers: 1 available and 2 selected. All entries are set to 1 the first
    /// time a subscribed LoadData runs.
    /// </summary>
    public int[] SkinsSubscribe;
    /// <summary>
    /// These arrays are indexed in parallel with the skin ids. An enabled Image on an element marks
    /// the selected skin, and child 2 of an element is its lock overlay. Skins holds the playable
    /// objects, one of which becomes player.
    /// </summary>
    public GameObject[] SkinsElements, Skins, SkinsElementsHome;
    /// <summary>
    /// Real time of the last continue. Update ignores game-over taps within 0.5 seconds of it, so
    /// the tap that started the continue does not reopen a panel.
    /// </summary>
    private float lastTime;

    [Space(10)]
    [Header("Down/video from premium")]
    public GameObject down;
    public GameObject videoOnStart;
    public GameObject bottomPanel, bottomPanel2;
    /// <summary>
    /// Toggled nowhere in the code shown here. The bottom panels' banner spacing is driven through
    /// their ConstraintDevice in Update.
    /// </summary>
    private int bottomPanelStatus;
    /// <summary>
    /// Hold the lines of id.txt and NamesButton.txt, split on newline characters.
    /// </summary>
    private string[] strokes, strokes2;

    [Space(10)]
    [Header("Strokes")]
    [Header("GetPremiumBtn, free continue, watch video from OpenSkin?, watch video from gameover")]
    public Text[] txtStrokes2;

    [Space(10)]
    [Header("Select faces")]
    public GameObject[] forSelectFaces, forSelectFacesOther;
    [HideInInspector]
    public bool forSelectFacesBool;
    [HideInInspector]
    public int oldId, oldIdMy, skinType;
    public GameObject[] skinTypeObjs, noSkinsFound;
    public GameObject skinStoreDelete;
    public Image[] buttonSwitchImages;
    public GameObject pressPlay;
    /// <summary>
    /// Set by banner load, fail and show events. Update copies it to five ConstraintDevice
    /// components once every 60 frames, and forces it false for subscribers.
    /// </summary>
    public bool bannerShow;
    public Transform buttonSettings;
    /// <summary>
    /// Lets Listener stop its own coroutine once the files are loading.
    /// </summary>
    private Coroutine listenerCoroutine;

    [Space(10)]
    [Header("Screenshot")]
    [Tooltip("Screenshot text")]
    public Text ssTxtScore;
    public GameObject finallyShot, borderFinallyShot, blurPanel, homeBtn;
    public Transform bottom;
    /// <summary>
    /// overCount counts first game overs of a run, and every third one shows an interstitial.
    /// countAd alternates the continue ad between AppLovin (at 0) and the reward video (at 1).
    /// </summary>
    private int overCount, countAd;
    /// <summary>
    /// Set when a continue ad is shown or rewarded. An ad-closed handler that finds it true resumes
    /// play through LoadAfterAds.
    /// </summary>
    private bool continueGoogle;
    public GameObject buttonClosePremium, afterPremiumClose;
    [HideInInspector]
    public int doneId, doneIdMy;
    public GameObject openSkin;
    /// <summary>
    /// Skin picked in SkinAction that still needs an ad. SkinAfterAction reads it when the user
    /// answers the unlock popup.
    /// </summary>
    private int skinId;
    /// <summary>
    /// True while an AppLovin interstitial is playing to unlock a skin, so the HIDDENINTER event
    /// unlocks skinAfterActionInt.
    /// </summary>
    public bool showInterstitial;

    [Header("Skins type")]
    public GameObject standartSkins;
    public GameObject mySkins;
    public Button btnWatch2;
    public GameObject noAdsMore;
    /// <summary>
    /// Set by the reward callback and cleared 0.5 seconds after the video closes. It tells the
    /// close handler that the skin was earned.
    /// </summary>
    private bool skinAfterAction;
    /// <summary>
    /// Index of the skin waiting on an unlock ad, with -1 meaning none. Game-over continue handling
    /// runs only when this is -1.
    /// </summary>
    private int skinAfterActionInt = -1;
    /// <summary>
    /// True while an ad is playing to pay for saving a custom skin. The first callback that sees it
    /// clears it and saves.
    /// </summary>
    private bool isSaveCreatingSkin;

    /// <summary>
    /// Cleared when the Google banner loads, which cancels the delayed StartApp fallback in
    /// HandleLoadStartapp.
    /// </summary>
    private bool handleLoadStartapp = true;
    private bool handleIsLoadStartapp;

    /// <summary>
    /// Asks for external storage read and write permission on Android when missing, caps the frame
    /// rate, and starts the connectivity poll.
    /// </summary>
    private void Awake()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (!Permission.HasUserAuthorizedPermission("android.permission.READ_EXTERNAL_STORAGE"))
            {
                Permission.RequestUserPermission("android.permission.READ_EXTERNAL_STORAGE");
            }
            if (!Permission.HasUserAuthorizedPermission("android.permission.WRITE_EXTERNAL_STORAGE"))
            {
                Permission.RequestUserPermission("android.permission.WRITE_EXTERNAL_STORAGE");
            }
        }
        Application.targetFrameRate = 60;
        listenerCoroutine = StartCoroutine(Listener());
        // The premium page is shown at launch. LoadData hides it again for subscribers.
        premium.SetActive(true);
    }
    private IEnumerator Listener()
    {
        bool isConnected = false;
        // Polls every three seconds until a check succeeds. Each check runs in its own coroutine,
        // so a slow reply can set isConnected during a later wait, and several checks may be in
        // flight at once.
        while (isConnected is false)
        {
            StartCoroutine(InternetConnection(isConnection =>
            {
                if (isConnection)
                {
                    isConnected = true;
                }
                else
                {
                    isConnected = false;
                }
            }));
            Debug.Log("VOT TAK VOT");
            yield return new WaitForSeconds(3);
        }
        // Runs only once a check has passed, so the ad ids in id.txt are read and used while the
        // device is online.
        LoadFilesTxt();
        StopCoroutine(listenerCoroutine);
    }

    /// <summary>
    /// Endless three-second loop, started only after ads are set up, that keeps the banner in step
    /// with connectivity. When online for a free player it shows the Google banner, or else the
    /// StartApp banner if it is not already at the bottom. When offline it hides both and clears
    /// bannerShow.
    /// </summary>
    private IEnumerator CheckInetConnection()
    {
        while (true)
        {
            StartCoroutine(InternetConnection(isConnection =>
            {
                if (isConnection)
                {
                    if (subscribe == 0)
                    {
                        if (bannerView != null)
                        {
                            bannerView.Show();
                            bannerShow = true;
                        }
                        else if (bannerStartapp != null && bannerStartapp.IsShownInPosition(StartApp.BannerAd.BannerPosition.Bottom) == false)
                        {
                            bannerStartapp.ShowInPosition(StartApp.BannerAd.BannerPosition.Bottom);
                            bannerShow = true;
                        }
                    }
                }
                else
                {
                    if (bannerView != null)
                    {
                        bannerView.Hide();
                    }
                    if (bannerStartapp != null && bannerStartapp.IsShownInPosition(StartApp.BannerAd.BannerPosition.Bottom))
                    {
                        bannerStartapp.Hide();
                    }
                    bannerShow = false;
                }
            }));
            yield return new WaitForSeconds(3);
        }
    }

    /// <summary>
    /// Sends a request to a public site and reports true when the request finishes without an
    /// error, and false for any network or HTTP error. The callback runs after at least one frame,
    /// so code after StartCoroutine always runs before it.
    /// </summary>
    private IEnumerator InternetConnection(Action<bool> action)
    {
        UnityWebRequest www = new UnityWebRequest("https://google.com");
        yield return www.SendWebRequest();
        if (www.error != null)
        {
            action(false);
        }
        else
        {
            action(true);
        }
        // The request is disposed after the callback so its native resources are released even
        // when no reply came.
        www.Dispose();
    }

    // Start is called before the first frame update
    void Start()
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so a first launch starts with standard
        // skins, sound on and no subscription.
        createSkin = GetComponent<CreateSkin>();

        skinType = PlayerPrefs.GetInt("skinType");

        overCount = 0;

        // Must run before the AudioSource lookup below, because LoadData points player at the
        // active skin object.
        LoadData();

        playerSource = player.GetComponent<AudioSource>();
        source = GetComponent<AudioSource>();
        soundStatus = PlayerPrefs.GetInt("soundStatus");

        // Example: a saved soundStatus of 1 sets all three sources to volume 0 and shows the
        // MusicOff sprite. Any other value turns them to full volume.
        if (soundStatus == 1)
        {
            source.volume = 0;
            playerSource.volume = 0;
            backgroundMusic.GetComponent<AudioSource>().volume = 0;
            soundImage.sprite = Resources.Load<Sprite>("Images/MusicOff");
        }
        else
        {
            source.volume = 1;
            playerSource.volume = 1;
            backgroundMusic.GetComponent<AudioSource>().volume = 1;
            soundImage.sprite = Resources.Load<Sprite>("Images/MusicOn");
        }

        // Syncs oldId and doneId with the stored selections one second after start, by calling
        // OpenCloseSelectFacesAction with 0.
        Invoke("InvokeOpenCloseSelectFacesAction", 1);
    }
    private void InvokeOpenCloseSelectFacesAction()
    {
        OpenCloseSelectFacesAction(0);
    }

    void Update()
    {
        // Pins the settings button's RectTransform offsets every frame, which overrides any other
        // layout change to that button.
        buttonSettings.GetComponent<RectTransform>().offsetMin = new Vector2(-191, -246);
        buttonSettings.GetComponent<RectTransform>().offsetMax = new Vector2(-48, -105);
        if (gameStatus.Equals(2))
        {
            // During game over, a tap at least 0.5 seconds after the last continue restores normal
            // time. It then reopens the continue panel that fits the player's subscription.
            if (Input.GetMouseButtonDown(0) && Time.realtimeSinceStartup - lastTime > 0.5f)
            {
                if (Time.timeScale != 1)
                {
                    Time.timeScale = 1;
                }
                if (subscribe == 0)
                {
                    gameOverElements[0].SetActive(true);
                    gameOverElements[1].SetActive(false);
                }
                if (subscribe == 1)
                {
                    gameOverElements[0].SetActive(false);
                    gameOverElements[1].SetActive(true);
                }
            }
            // Once the final score screen is up, both continue panels and the menu are hidden,
            // even if a tap just reopened one.
            if (gameOverElements[2].activeSelf == true)
            {
                gameOverElements[0].SetActive(false);
                gameOverElements[1].SetActive(false);
                if (menu.activeSelf == true)
                {
                    menu.SetActive(false);
                }
            }
            menu.SetActive(false);
        }
        // Reapplies the mute setting every frame to the current player and to this object's
        // source, because SkinAction swaps player and playerSource. Background music is set only
        // in Start and Sound.
        if (playerSource != null)
        {
            if (soundStatus == 1)
            {
                if (playerSource.volume != 0)
                {
                    playerSource.volume = 0;
                }
                if (source.volume != 0)
                {
                    source.volume = 0;
                }
            }
            else
            {
                if (playerSource.volume != 1)
                {
                    playerSource.volume = 1;
                }
                if (source.volume != 1)
                {
                    source.volume = 1;
                }
            }
        }
        // At the 60 fps target this runs about once per second. It tells each layout whether to
        // leave room for a banner.
        if (Time.frameCount % 60 == 0)
        {
            down.GetComponent<ConstraintDevice>().banner = bannerShow;
            bottom.GetComponent<ConstraintDevice>().banner = bannerShow;
            borderFinallyShot.GetComponent<ConstraintDevice>().banner = bannerShow;
            bottomPanel.GetComponent<ConstraintDevice>().banner = bannerShow;
            bottomPanel2.GetComponent<ConstraintDevice>().banner = bannerShow;
        }

        // Subscribers never reserve banner space, even if a banner event set the flag.
        if (subscribe.Equals(1))
        {
            bannerShow = false;
        }
    }

    /// <summary>
    /// Restores skin state from PlayerPrefs and activates the selected skin as player. Free players
    /// get SkinsSimple with its lock overlays, and subscribers get SkinsSubscribe. It runs from
    /// Start and from IsRefresh when a standard skin is in use.
    /// </summary>
    public void LoadData()
    {
        subscribe = PlayerPrefs.GetInt("subscribe");
        for (int i = 0; i < SkinsSimple.Length; i++)
        {
            SkinsSimple[i] = PlayerPrefs.GetInt("SkinsSimple" + i);
        }

        if (subscribe == 0)
        {
            // On a first launch slot 0 reads back as 0, so skin 0 becomes selected, every slot is
            // saved and only element 0 is highlighted.
            if (SkinsSimple[0] == 0)
            {
                SkinsSimple[0] = 2;
                for (int i = 0; i < SkinsSimple.Length; i++)
                {
                    PlayerPrefs.SetInt("SkinsSimple" + i, SkinsSimple[i]);
                }
                for (int i = 0; i < SkinsElements.Length; i++)
                {
                    SkinsElements[i].GetComponent<Image>().enabled = false;
                    SkinsElementsHome[i].GetComponent<Image>().enabled = false;
                }
                SkinsElements[0].GetComponent<Image>().enabled = true;
                SkinsElementsHome[0].GetComponent<Image>().enabled = true;
            }

            // Clears all highlights and hides all skins, then reactivates every slot saved as 2.
            // If several slots are 2, player ends on the highest such index.
            for (int i = 0; i < SkinsElements.Length; i++)
            {
                SkinsElements[i].GetComponent<Image>().enabled = false;
                SkinsElementsHome[i].GetComponent<Image>().enabled = false;
            }
            bool active = false;
            for (int j = 0; j < Skins.Length; j++)
            {
                Skins[j].SetActive(false);
            }
            for (int i = 0; i < SkinsSimple.Length; i++)
            {
                SkinsSimple[i] = PlayerPrefs.GetInt("SkinsSimple" + i);
                if (SkinsSimple[i] == 2)
                {
                    SkinsElements[i].GetComponent<Image>().enabled = true;
                    SkinsElementsHome[i].GetComponent<Image>().enabled = true;
                    active = true;
                    Skins[i].SetActive(true);
                    player = Skins[i];
                }
            }
            // With no selected slot in storage, skin 0 is selected, saved and activated.
            if (!active)
            {
                SkinsSimple[0] = 2;
                SkinsElements[0].GetComponent<Image>().enabled = true;
                SkinsElementsHome[0].GetComponent<Image>().enabled = true;
                PlayerPrefs.SetInt("SkinsSimple" + 0, 2);
                Skins[0].SetActive(true);
                player = Skins[0];
            }
            // Elements past the end of SkinsSimple are subscription-only, so their lock overlay is
            // always shown to free players.
            for (int i = SkinsSimple.Length; i < SkinsElements.Length; i++)
            {
                SkinsElements[i].transform.GetChild(2).gameObject.SetActive(true);
                SkinsElementsHome[i].GetComponent<Image>().enabled = true;
            }
            // Lock overlays follow the state: 0 shows the lock and 1 or 2 hides it. Index 0 is
            // skipped when unlocked. Example: states {2,0,1} show the lock only on element 1.
            for (int i = 0; i < SkinsSimple.Length; i++)
            {
                if (SkinsSimple[i] == 0)
                {
                    SkinsElements[i].transform.GetChild(2).gameObject.SetActive(true);
                    SkinsElementsHome[i].transform.GetChild(2).gameObject.SetActive(true);
                }
                else if (i != 0)
                {
                    SkinsElements[i].transform.GetChild(2).gameObject.SetActive(false);
                    SkinsElementsHome[i].transform.GetChild(2).gameObject.SetActive(false);
                }
            }
        }

        // Subscriber path. It hides any banner once a check confirms the device is online, closes
        // the premium page and shows the play screen and menu.
        if (subscribe.Equals(1))
        {
            afterPremiumClose.SetActive(false);
            StartCoroutine(InternetConnection(isConnection =>
            {
                if (isConnection)
                {
                    if (bannerView != null)
                    {
                        bannerView.Hide();
                    }
                    if (bannerStartapp != null && bannerStartapp.IsShownInPosition(StartApp.BannerAd.BannerPosition.Bottom))
                    {
                        bannerStartapp.Hide();
                    }
                    bannerShow = false;
                }
            }));

            buttonClosePremium.SetActive(false);
            premium.SetActive(false);
            play.SetActive(true);
            menu.SetActive(true);
            // If the free player's ad panel is on screen, for example because the subscription
            // started at game over, it is swapped for the subscriber panel with its buttons
            // enabled.
            if (gameOverElements[0].activeSelf.Equals(true))
            {
                gameOverElements[0].SetActive(false);
                gameOverElements[1].SetActive(true);
                btn2Cont.interactable = true;
                btn2No.interactable = true;
            }

            // Checks slot 0 of the array as it is before loading. When it is 0, every subscriber
            // slot is set to 1, saved, and the highlight moves to element 0.
            if (SkinsSubscribe[0] == 0)
            {
                for (int i = 0; i < SkinsSubscribe.Length; i++)
                {
                    SkinsSubscribe[i] = 1;
                }
                for (int i = 0; i < SkinsSubscribe.Length; i++)
                {
                    PlayerPrefs.SetInt("SkinsSubscribe" + i, SkinsSubscribe[i]);
                }
                for (int i = 0; i < SkinsElements.Length; i++)
                {
                    SkinsElements[i].GetComponent<Image>().enabled = false;
                    SkinsElementsHome[i].GetComponent<Image>().enabled = false;
                }
                SkinsElements[0].GetComponent<Image>().enabled = true;
                SkinsElementsHome[0].GetComponent<Image>().enabled = true;
            }

            // Reloads the subscriber states from storage. If none is selected, the selection from
            // the free skins carries over. Example: SkinsSimple {1,2} marks SkinsSubscribe[1] as
            // 2.
            for (int i = 0; i < SkinsSubscribe.Length; i++)
            {
                SkinsSubscribe[i] = PlayerPrefs.GetInt("SkinsSubscribe" + i);
            }
            int count = 0;
            for (int i = 0; i < SkinsSubscribe.Length; i++)
            {
                if (SkinsSubscribe[i] == 2)
                {
                    count++;
                }
            }
            if (count == 0)
            {
                for (int i = 0; i < SkinsSimple.Length; i++)
                {
                    SkinsSimple[i] = PlayerPrefs.GetInt("SkinsSimple" + i);
                    if (SkinsSimple[i] == 2)
                    {
                        SkinsSubscribe[i] = 2;
                        PlayerPrefs.SetInt("SkinsSubscribe" + i, 2);
                    }
                }
            }

            // Subscribers see no lock overlay on any element except index 0, which keeps whatever
            // state it had.
            for (int i = 0; i < SkinsElements.Length; i++)
            {
                if (i != 0)
                {
                    SkinsElements[i].transform.GetChild(2).gameObject.SetActive(false);
                    SkinsElementsHome[i].transform.GetChild(2).gameObject.SetActive(false);
                }
            }
            for (int i = 0; i < SkinsElements.Length; i++)
            {
                SkinsElements[i].GetComponent<Image>().enabled = false;
                SkinsElementsHome[i].GetComponent<Image>().enabled = false;
            }
            for (int j = 0; j < Skins.Length; j++)
            {
                Skins[j].SetActive(false);
            }
            bool active = false;
            // Outside game over the selected subscriber skin becomes player, with skin 0 as the
            // fallback. During game over player is not reassigned, and only skins selected in
            // SkinsSimple are switched back on.
            if (gameStatus != 2)
            {
                for (int i = 0; i < SkinsSubscribe.Length; i++)
                {
                    if (SkinsSubscribe[i] == 2)
                    {
                        SkinsElements[i].GetComponent<Image>().enabled = true;
                        SkinsElementsHome[i].GetComponent<Image>().enabled = true;
                        active = true;
                        Skins[i].SetActive(true);
                        player = Skins[i];
                    }
                }
                if (!active)
                {
                    SkinsElements[0].GetComponent<Image>().enabled = true;
                    SkinsElementsHome[0].GetComponent<Image>().enabled = true;
                    SkinsSubscribe[0] = 2;
                    PlayerPrefs.SetInt("SkinsSubscribe" + 0, 2);
                    Skins[0].SetActive(true);
                    player = Skins[0];
                }
            }
            else
            {
                for (int i = 0; i < SkinsSubscribe.Length; i++)
                {
                    SkinsSubscribe[i] = PlayerPrefs.GetInt("SkinsSubscribe" + i);
                    if (i < SkinsSimple.Length && SkinsSimple[i] == 2)
                    {
                        Skins[i].SetActive(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Starts a run. It closes the unlock popup, plays a click, hides the menu, sets gameStatus to
    /// 1 and starts the Generator.
    /// </summary>
    public void PressStart()
    {
        if (openSkin.activeSelf)
        {
            openSkin.SetActive(false);
        }
        if (source != GetComponent<AudioSource>())
        {
            source = GetComponent<AudioSource>();
        }
        source.clip = Resources.Load<AudioClip>("Sound/click");
        source.Play();
        menu.SetActive(false);
        gameStatus = 1;
        GetComponent<Generator>().Play();
        // The idle Animator is switched off so that physics alone moves the skin. IsRefresh turns
        // it back on.
        if (player.GetComponent<Animator>() != null)
        {
            player.GetComponent<Animator>().enabled = false;
        }
        // Freezing rotation and then adding the X freeze with a bitwise OR leaves the body free to
        // move only vertically.
        Rigidbody2D rb = player.GetComponent<Rigidbody2D>();
        rb.simulated = true;
        rb.constraints = RigidbodyConstraints2D.FreezeRotation;
        rb.constraints |= RigidbodyConstraints2D.FreezePositionX;
        player.transform.rotation = Quaternion.Euler(Vector3.zero);
        PolygonCollider2D[] collider2Ds = player.GetComponents<PolygonCollider2D>();
        for (int i = 0; i < collider2Ds.Length; i++)
        {
            collider2Ds[i].isTrigger = false;
        }
    }
    

    /// <summary>
    /// Builds the share image of the final screen. It hides the stom object, writes the score,
    /// shows the share frame and waits for the end of the frame so the UI has been drawn before it
    /// is read.
    /// </summary>
    public IEnumerator ScreenshotAction()
    {
        GetComponent<Probability>().stom.SetActive(false);
        ssTxtScore.text = score.GetComponent<Score>().currentScore + " SAUSAGES";
        finallyShot.SetActive(true);
        blurPanel.SetActive(true);
        borderFinallyShot.SetActive(true);
        homeBtn.SetActive(true);
        float shareSize = 0;
        yield return new WaitForEndOfFrame();
        // Tall screens crop half of ConstraintDevice.shareSize from the bottom, and others crop a
        // quarter. Example: at 2340x1080 the ratio is about 2.17, so a shareSize of 400 gives a
        // 200-pixel crop.
        if ((float)Screen.height / Screen.width > 2)
        {
            shareSize = borderFinallyShot.GetComponent<ConstraintDevice>().shareSize / 2;
        }
        else
        {
            shareSize = borderFinallyShot.GetComponent<ConstraintDevice>().shareSize / 4;
        }
        RenderTexture renderTexture = new RenderTexture(Screen.width, Screen.height - (int)shareSize, 24);

        // A camera drawing to the screen has a null targetTexture, so ReadPixels then reads the
        // screen's back buffer.
        RenderTexture.active = Camera.main.targetTexture;
        Texture2D texture = new Texture2D(Screen.width, Screen.height - (int)shareSize);
        // Reading starts at y = shareSize from the bottom-left origin, so the cropped strip is the
        // bottom of the screen.
        texture.ReadPixels(new Rect(0, (int)shareSize, Screen.width, Screen.height - (int)shareSize), 0, 0, false);
        texture.Apply();
        // Share receives the texture before it is written to disk and destroyed below.
        GetComponent<Share>().texture = texture;
        yield return new WaitForEndOfFrame();

        // The date part is "yyyyMMdd"; the time part "HHmmss" follows so shots on one day get
        // different file names unless they fall in the same second.
        screenshotDate = "";
        screenshotDate += System.DateTime.Today.ToString("yyyyMMdd");
        screenshotDate += System.DateTime.Now.ToString("HHmmss");
        // The file goes to the temporary cache folder as a full-quality JPEG, named Screenshot
        // plus the date and time.
        String screenshotPath = Path.Combine(Application.temporaryCachePath, "Screenshot" + screenshotDate + ".jpg");
        Debug.Log(screenshotPath);
        System.IO.File.WriteAllBytes(screenshotPath, texture.EncodeToJPG(100));
        DestroyImmediate(renderTexture);
        DestroyImmediate(texture);
    }

    /// <summary>
    /// Removes the share overlay and brings back the stom object that ScreenshotAction hid. homeBtn
    /// stays as it is.
    /// </summary>
    private void ResetAnimateFinallyShow()
    {
        blurPanel.SetActive(false);
        finallyShot.SetActive(false);
        borderFinallyShot.SetActive(false);
        GetComponent<Probability>().stom.SetActive(true);
    }
    /// <summary>
    /// Gate that lets GameOver run its offer logic once per two seconds. CoroutineGameOver reopens
    /// it after that delay, and PressGameOverAds reopens it at once.
    /// </summary>
    bool permission = true;
    void CoroutineGameOver()
    {
        permission = true;
    }

    /// <summary>
    /// Ends a run. It stores a new best score and adds the run's score to the saved sausage total.
    /// Example: 40 stored plus a run of 7 saves 47.
    /// </summary>
    public void GameOver()
    {
        isGameOver = true;
        gameStatus = 2;
        Score sc = score.GetComponent<Score>();

        if (sc.currentScore > sc.bestScore)
        {
            sc.bestScore = sc.currentScore;
            sc.txtBestScore.text = sc.bestScore.ToString();
            PlayerPrefs.SetInt("score", sc.bestScore);
        }
        Probability p = GetComponent<Probability>();
        PlayerPrefs.SetInt("sausageCount", p.sausageCount + sc.currentScore);
        sc.txtFinishScore.text = sc.currentScore.ToString();

        // Frees unused assets and forces a garbage collection at every game over, before the gate
        // is checked.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        // A second call within two seconds returns here, after the scores are saved but before any
        // ad or panel logic.
        if (permission == true)
        {
            permission = false;
            Invoke("CoroutineGameOver", 2);
        }
        else
        {
            return;
        }
        // Once per session a free, online player sees an interstitial, from Google if one is
        // loaded and otherwise from StartApp. The callback runs after the overCount increment
        // below, so overCount becomes -1; the next run's first game over brings it to 0 and shows
        // another.
        if (subscribe == 0)
        {
            StartCoroutine(InternetConnection(isConnection =>
            {
                if (isConnection)
                {
                    if (showFirstAd == true)
                    {

                        if (interstitial.IsLoaded())
                        {
                            interstitial.Show();
                        }
                        else
                        {
                            interstitialAdAndroid.LoadAd(StartApp.InterstitialAd.AdType.FullScreen);
                            interstitialAdAndroid.ShowAd("true");
                        }
                        showFirstAd = false;
                        overCount = -1;
                    }
                }
            }));
        }

        // The first death in a run offers a continue. A free player gets the ad panel only when
        // online with an ad ready, and otherwise the run ends through PressGameOverAds(1).
        if (gameOverCount == 0)
        {
            if (subscribe == 0)
            {
                StartCoroutine(InternetConnection(isConnection =>
                {
                    if (isConnection)
                    {
                        if (rewardVideo.IsLoaded() == true || AppLovin.IsPreloadedInterstitialVideo())
                        {
                            gameOverElements[0].SetActive(true);
                            gameOverElements[1].SetActive(false);
                        }
                        else
                        {
                            PressGameOverAds(1);
                        }
                    }
                    else
                    {
                        PressGameOverAds(1);
                    }
                }));
            }
            source.clip = Resources.Load<AudioClip>("Sound/connect");
            source.PlayDelayed(0.5f);
            // Free players get the ad panel buttons, and the subscriber panel's buttons are
            // disabled.
            if (subscribe == 0)
            {
                btnWatch.interactable = true;
                btnNo.interactable = true;
                btnVip.interactable = true;
                btn2Cont.interactable = false;
                btn2No.interactable = false;
                // Example: counts of 3, 6 and 9 show an interstitial, while 1, 2, 4 and 5 do not.
                overCount++;
                if (overCount % 3 == 0)
                {
                    if (interstitial.IsLoaded())
                    {
                        interstitial.Show();
                    }
                    else
                    {
                        interstitialAdAndroid.LoadAd(StartApp.InterstitialAd.AdType.FullScreen);
                        interstitialAdAndroid.ShowAd("true");
                    }
                }
            }
            else
            {
                gameOverElements[0].SetActive(false);
                gameOverElements[1].SetActive(true);
                btnWatch.interactable = false;
                btnNo.interactable = false;
                btnVip.interactable = false;
                btn2Cont.interactable = true;
                btn2No.interactable = true;
            }
        }
        else if (gameOverCount == 1)
        {
            gameOverElements[0].transform.GetChild(5).GetComponent<Animator>().SetTrigger("enable");
            PressGameOverAds(1);
        }
        gameOverCount++;
    }

    /// <summary>
    /// Handles the continue panel. An id of 0 asks to continue and 1 declines. Buttons are disabled
    /// first so a double tap cannot start two ads.
    /// </summary>
    public void PressGameOverAds(int id)
    {
        permission = true;
        source.clip = Resources.Load<AudioClip>("Sound/click");
        source.Play();
        btnWatch.interactable = false;
        btnNo.interactable = false;
        btnVip.interactable = false;
        if (gameOverElements[0].activeSelf)
        {
            gameOverElements[0].SetActive(false);
        }
        if (gameOverElements[1].activeSelf)
        {
            gameOverElements[1].SetActive(false);
        }
        switch (id)
        {
            // A free player with no ad ready sees the no-ads notice for one second and can still
            // decline or go premium. Otherwise sausage colliders are re-enabled and an ad plays.
            case 0:
                if (subscribe == 0)
                {
                    if (rewardVideo.IsLoaded() == false && AppLovin.IsPreloadedInterstitialVideo() == false)
                    {
                        if (noAdsMore.activeSelf == false)
                        {
                            noAdsMore.SetActive(true);
                            Invoke("NoAdsMore", 1);
                            btnNo.interactable = true;
                            btnVip.interactable = true;
                        }
                    }
                    else
                    {
                        print("Applovin preload interstitial: " + AppLovin.IsPreloadedInterstitialVideo().ToString());
                        GameObject[] sausages = GameObject.FindGameObjectsWithTag("Sausage");

                        foreach (GameObject sausage in sausages)
                        {
                            sausage.GetComponent<CapsuleCollider2D>().enabled = true;
                        }
                        // Continue ads alternate. The first uses AppLovin, and the next uses the
                        // reward video if one is loaded, with AppLovin otherwise. continueGoogle
                        // is set here for AppLovin, while the reward callback sets it for the
                        // video.
                        if (countAd == 0)
                        {
                            countAd = 1;
                            AppLovin.ShowInterstitial();
                            continueGoogle = true;
                        }
                        else
                        {
                            if (rewardVideo.IsLoaded())
                            {
                                rewardVideo.Show();
                                
                            }
                            else
                            {
                                AppLovin.ShowInterstitial();
                                continueGoogle = true;
                            }
                            countAd = 0;
                            
                        }
                    }
                }
                else
                {
                    // Subscribers continue at once without an ad. lastTime stops Update from
                    // treating this tap as a game-over tap.
                    StartCoroutine(LoadAfterAds());
                    lastTime = Time.realtimeSinceStartup;
                }
                break;
            // The decline path plays the panel animation, then ends the run through an Invoke with
            // no delay.
            case 1:
                gameOverElements[0].transform.GetChild(5).GetComponent<Animator>().SetTrigger("enable");
                Invoke("PressGameOverAdsNo", 0);
                break;
        }
    }

    /// <summary>
    /// Resumes a run after a continue: gameStatus returns to 1 and, after waiting one frame, the
    /// run is restarted.
    /// </summary>
    private IEnumerator LoadAfterAds()
    {
        gameStatus = 1;
        yield return new WaitForSeconds(0);
        GameObject[] sausages = GameObject.FindGameObjectsWithTag("Sausage");

        foreach (GameObject sausage in sausages)
        {
            // Sausages left of x = 3 are moved off-screen to (-10, 0), which clears the area
            // around the player.
            if (sausage.transform.position.x < 3)
            {
                sausage.transform.position = new Vector2(-10, 0);
            }
        }
        if (gameOverElements[0].activeSelf)
        {
            gameOverElements[0].SetActive(false);
        }
        if (gameOverElements[1].activeSelf)
        {
            gameOverElements[1].SetActive(false);
        }

        // The player is lifted to local y = 30 and made Static so it hangs there.
        // IsPressedGameOverAdss runs 0.5 seconds later and EnableBodyType one second after that.
        player.transform.localPosition = new Vector3(player.transform.localPosition.x, 30, player.transform.localPosition.z);
        player.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;

        Invoke("IsPressedGameOverAdss", 0.5f);
    }

    /// <summary>
    /// Restarts play after a continue. PressStart re-enables simulation, but the body stays Static
    /// until EnableBodyType runs one second later.
    /// </summary>
    [ContextMenu("CallMethod")]
    void IsPressedGameOverAdss()
    {
        Invoke("EnableBodyType", 1);
        player.GetComponent<Player>().updateCount = 0;
        // Only standard skins whose object has children play the Jump trigger on child 1.
        if (PlayerPrefs.GetInt("skinType") == 0 && player.transform.childCount > 0)
        {
            player.transform.GetChild(1).GetComponent<Animator>().SetTrigger("Jump");
        }
        gameOverElements[0].SetActive(false);
        PressStart();
    }
    /// <summary>
    /// Lets gravity act on the player again and makes its colliders solid. A CancelInvoke before
    /// this runs leaves the player Static.
    /// </summary>
    private void EnableBodyType()
    {
        player.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
        PolygonCollider2D[] collider2Ds = player.GetComponents<PolygonCollider2D>();
        for (int i = 0; i < collider2Ds.Length; i++)
        {
            collider2Ds[i].isTrigger = false;
        }
    }

    /// <summary>
    /// Ends the run: it shows the final score screen and starts the share screenshot.
    /// </summary>
    void PressGameOverAdsNo()
    {
        if (gameOverElements[0].activeSelf)
        {
            gameOverElements[0].SetActive(false);
        }
        if (gameOverElements[1].activeSelf)
        {
            gameOverElements[1].SetActive(false);
        }
        gameOverElements[2].SetActive(true);

        StartCoroutine(ScreenshotAction());
    }

    /// <summary>
    /// Opens the premium page from game over. Its close button appears one second later through
    /// OnButtonClosePremium.
    /// </summary>
    public void IsPressedGameOverGoToPremium()
    {
        premium.SetActive(true);
        buttonClosePremium.SetActive(false);
        Invoke("OnButtonClosePremium", 1);
    }

    /// <summary>
    /// Restart button. The button stays disabled until IsRefresh runs one second later. The sausage
    /// count is reloaded because GameOver saved the updated total.
    /// </summary>
    public void Refresh()
    {
        source.clip = Resources.Load<AudioClip>("Sound/click");
        source.Play();
        btnRefresh.interactable = false;
        Invoke("IsRefresh", 1);
        GetComponent<Probability>().sausageCount = PlayerPrefs.GetInt("sausageCount");
    }

    /// <summary>
    /// Puts the game back to the menu state: it clears the game-over flags, reloads skins for
    /// standard skin users and resets the player, sausages, buttons, Generator and score.
    /// </summary>
    void IsRefresh()
    {
        isGameOver = false;
        ResetAnimateFinallyShow();
        gameStatus = 0;
        gameOverCount = 0;
        if (PlayerPrefs.GetInt("skinType") == 0)
        {
            LoadData();
        }
        menu.SetActive(true);
        player.transform.rotation = Quaternion.Euler(Vector3.zero);
        for (int i = 0; i < gameOverElements.Length; i++)
        {
            if (gameOverElements[i].activeSelf)
            {
                gameOverElements[i].SetActive(false);
            }
        }
        // Turning the player off and on resets its components. Physics is then disabled so the
        // player stays still on the menu until PressStart.
        player.SetActive(false);
        player.SetActive(true);
        player.GetComponent<Player>().updateCount = 0;
        player.GetComponent<Rigidbody2D>().simulated = false;
        if (player.GetComponent<Animator>() != null)
        {
            player.GetComponent<Animator>().enabled = true;
        }

        // Sausages left of x = 5 are moved off-screen, and the rest get their colliders back.
        GameObject[] sausages = GameObject.FindGameObjectsWithTag("Sausage");

        foreach (GameObject sausage in sausages)
        {
            if (sausage.transform.position.x < 5)
            {
                sausage.transform.position = new Vector2(-10, 0);
            }
            else
            {
                sausage.GetComponent<CapsuleCollider2D>().enabled = true;
            }
        }

        player.transform.localPosition = new Vector3(player.transform.localPosition.x, 30, player.transform.localPosition.z);

        List<Button> buttons = new List<Button>();
        buttons.Add(btnNo);
        buttons.Add(btn2No);
        buttons.Add(btnWatch);
        buttons.Add(btnWatch2);
        buttons.Add(btnRefresh);
        buttons.Add(btnVip);
        buttons.Add(btn2Cont);

        // Toggling each Animator resets the buttons' animations, and every listed button becomes
        // clickable again.
        for (int i = 0; i < buttons.Count; i++)
        {
            buttons[i].GetComponent<Animator>().enabled = false;
            buttons[i].GetComponent<Animator>().enabled = true;
            buttons[i].interactable = true;
        }

        GetComponent<Generator>().Stop();
        score.GetComponent<Score>().currentScore = 0;

        // Cancels every pending Invoke on this component, including OnButtonClosePremium,
        // NoAdsMore and onbtn.
        CancelInvoke();

        Generator generator = GetComponent<Generator>();
        for (int i = 0; i < generator.sausages.Count; i++)
        {
            if (!generator.sausages[i].GetComponent<CapsuleCollider2D>().enabled)
            {
                generator.sausages[i].GetComponent<CapsuleCollider2D>().enabled = true;
            }
        }
        if (!bottomPanel.activeSelf)
        {
            bottomPanel.SetActive(true);
        }
    }

    /// <summary>
    /// Toggles mute, updates the icon and all three audio sources, and saves the new state. Update
    /// keeps the player and this object's source in line afterwards.
    /// </summary>
    public void Sound()
    {
        if (soundStatus == 0)
        {
            soundStatus = 1;
            GetComponent<AudioSource>().volume = 0;
            soundImage.sprite = Resources.Load<Sprite>("Images/MusicOff");
            player.GetComponent<AudioSource>().volume = 0;
            backgroundMusic.GetComponent<AudioSource>().volume = 0;
        }
        else
        {
            soundStatus = 0;
            GetComponent<AudioSource>().volume = 1;
            soundImage.sprite = Resources.Load<Sprite>("Images/MusicOn");
            player.GetComponent<AudioSource>().volume = 1;
            backgroundMusic.GetComponent<AudioSource>().volume = 1;
        }
        PlayerPrefs.SetInt("soundStatus", soundStatus);
    }

    /// <summary>
    /// Opens the platform leaderboard through Unity's Social API.
    /// </summary>
    public void ShowLeaderboard()
    {
        Social.ShowLeaderboardUI();
    }

    public void SettingsAction()
    {
        settings.SetActive(true);
        bottomPanel.SetActive(false);
    }

    public void CloseSettingsAction()
    {
        settings.SetActive(false);
        premium.SetActive(false);
        openSkin.SetActive(false);
        bottomPanel.SetActive(true);
    }

    /// <summary>
    /// Opens the premium page over a hidden play screen and menu. Its close button appears one
    /// second later.
    /// </summary>
    public void PremiumAction()
    {
        buttonClosePremium.SetActive(false);
        premium.SetActive(true);
        play.SetActive(false);
        menu.SetActive(false);
        Invoke("OnButtonClosePremium", 1);
    }
    private void OnButtonClosePremium()
    {
        buttonClosePremium.SetActive(true);
    }
    /// <summary>
    /// The menu returns only when CreateSkin's save panel is closed and the game is not over. Free
    /// players then see afterPremiumClose.
    /// </summary>
    public void ClosePremiumAction()
    {
        if (createSkin.savePanel.activeSelf == false && gameStatus != 2)
        {
            menu.SetActive(true);
            play.SetActive(true);
        }
        premium.SetActive(false);
        if (subscribe == 0)
        {
            afterPremiumClose.SetActive(true);
        }
    }

    public void CloseAfterPremiumClose()
    {
        afterPremiumClose.SetActive(false);
    }

    /// <summary>
    /// Commits the picker's choice. A custom skin is chosen only when the custom tab is showing and
    /// at least one custom skin exists. The choice is saved as skinType and skinTypeRemember.
    /// </summary>
    public void DoneSkinAction()
    {
        if (mySkins.activeSelf == true && createSkin.skins.Count > 0)
        {
            PlayerPrefs.SetInt("skinType", 1);
        }
        else
        {
            PlayerPrefs.SetInt("skinType", 0);
        }

        // A standard choice puts the custom preview back to createSkin.oldId and applies doneId. A
        // custom choice restores standard skin oldId and selects createSkin.doneId.
        skinType = PlayerPrefs.GetInt("skinType");
        if (skinType == 0)
        {
            if (createSkin.skins.Count > 0)
            {
                createSkin.SelectSkin(createSkin.oldId);
            }
            SkinAction(doneId);
        }
        else
        {
            SkinAction(oldId);
            if (createSkin.skins.Count > 0)
            {
                createSkin.SelectSkin(createSkin.doneId);
            }
        }
        PlayerPrefs.SetInt("skinTypeRemember", skinType);
        OpenCloseAddon();
    }

    /// <summary>
    /// Shows the tab, store controls and switch images that match the stored skinType.
    /// </summary>
    private void OpenCloseAddon()
    {
        if (PlayerPrefs.GetInt("skinType") == 0)
        {
            mySkins.SetActive(false);
            standartSkins.SetActive(true);
            skinTypeObjs[0].SetActive(true);
            skinTypeObjs[1].SetActive(true);
            skinTypeObjs[2].SetActive(false);
            skinStoreDelete.SetActive(false);
            buttonSwitchImages[0].enabled = false;
            buttonSwitchImages[1].enabled = true;
        }
        else
        {
            mySkins.SetActive(true);
            standartSkins.SetActive(false);
            skinTypeObjs[0].SetActive(false);
            skinTypeObjs[1].SetActive(false);
            skinTypeObjs[2].SetActive(true);
            skinStoreDelete.SetActive(true);
            buttonSwitchImages[0].enabled = true;
            buttonSwitchImages[1].enabled = false;
        }
    }

    /// <summary>
    /// With id 0 it syncs the tab and the remembered ids with storage. With any other id it
    /// abandons the picker, putting back the previous standard and custom selections.
    /// </summary>
    public void OpenCloseSelectFacesAction(int id)
    {
        if (id == 0)
        {
            skinType = PlayerPrefs.GetInt("skinType");
            OpenCloseAddon();

            if (PlayerPrefs.GetInt("skinType") != 0)
            {
                if (createSkin.skins.Count < 1)
                {
                    for (int i = 0; i < noSkinsFound.Length; i++)
                    {
                        noSkinsFound[i].SetActive(true);
                    }
                }
                else
                {
                    for (int i = 0; i < noSkinsFound.Length; i++)
                    {
                        noSkinsFound[i].SetActive(false);
                    }
                }
            }
            // oldId and doneId become the last index whose state is 2, in the set that matches the
            // subscription.
            if (PlayerPrefs.GetInt("skinType") == 0)
            {
                if (subscribe == 0)
                {
                    for (int i = 0; i < SkinsSimple.Length; i++)
                    {
                        if (SkinsSimple[i] == 2)
                        {
                            oldId = i;
                            doneId = i;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < SkinsSubscribe.Length; i++)
                    {
                        if (SkinsSubscribe[i] == 2)
                        {
                            oldId = i;
                            doneId = i;
                        }
                    }
                }
            }
            else
            {
                // For custom skins, the last entry with status 1 becomes both createSkin.oldId and
                // createSkin.doneId.
                for (int i = 0; i < createSkin.skinsStatus.Count; i++)
                {
                    if (createSkin.skinsStatus[i] == 1)
                    {
                        createSkin.oldId = i;
                        createSkin.doneId = i;
                    }
                }
            }
            return;
        }
        SkinAction(oldId);
        if (createSkin.skins.Count > 0)
        {
            createSkin.SelectSkin(createSkin.oldId);
        }
        // skinTypeRemember, saved by DoneSkinAction, decides which selection is restored last.
        if (PlayerPrefs.GetInt("skinTypeRemember") == 0)
        {
            SkinAction(oldId);
        }
        else
        {
            if (createSkin.skins.Count > 0)
            {
                createSkin.SelectSkin(createSkin.oldId);
            }
        }
        OpenCloseAddon();
        for (int i = 0; i < noSkinsFound.Length; i++)
        {
            noSkinsFound[i].SetActive(false);
        }
    }

    /// <summary>
    /// Applies a standard skin by id and saves both state arrays. With settings open it first
    /// switches to the standard tab, and SwitchSkins skips calling back here while settings are
    /// open.
    /// </summary>
    public void SkinAction(int id)
    {
        if (settings.activeSelf)
        {
            SwitchSkins(1);
        }
        isGameOver = false;
        if (subscribe == 0)
        {
            switch (id)
            {
                case 0:
                case 1:
                case 3:
                case 4:
                case 5:
                case 6:
                case 9:
                case 12:
                case 13:
                case 15:
                case 16:
                case 18:
                case 20:
                case 21:
                    // The listed ids can be unlocked with an ad. A locked one shows the unlock
                    // popup only when online with an ad ready, and otherwise shows the no-ads
                    // notice.
                    if (SkinsSimple[id] == 0)
                    {
                        skinId = id;
                        loadingPage.SetActive(true);
                        StartCoroutine(InternetConnection(isConnection =>
                        {
                            if (isConnection)
                            {
                                loadingPage.SetActive(false);
                                if (rewardVideo.IsLoaded().Equals(true) || AppLovin.IsPreloadedInterstitialVideo().Equals(true))
                                {
                                    openSkin.SetActive(true);
                                }
                                else
                                {
                                    if (noAdsMore.activeSelf == false)
                                    {
                                        noAdsMore.SetActive(true);
                                        Invoke("NoAdsMore", 1);
                                    }
                                }
                            }
                            else
                            {
                                loadingPage.SetActive(false);
                                if (noAdsMore.activeSelf == false)
                                {
                                    noAdsMore.SetActive(true);
                                    Invoke("NoAdsMore", 1);
                                }
                            }
                        }));                        
                    }
                    else
                    {
                        // Selection step. Example: states {1,2,0,1} with id 3 become {1,1,0,2}.
                        // Locked entries stay 0.
                        for (int i = 0; i < SkinsSimple.Length; i++)
                        {
                            if (SkinsSimple[i] != 0)
                            {
                                SkinsSimple[i] = 1;
                            }
                        }
                        SkinsSimple[id] = 2;
                        doneId = id;
                        PlayerPrefs.SetInt("skinType", 0);
                        for (int i = 0; i < SkinsElements.Length; i++)
                        {
                            SkinsElements[i].GetComponent<Image>().enabled = false;
                            SkinsElementsHome[i].GetComponent<Image>().enabled = false;
                        }
                        SkinsElements[id].GetComponent<Image>().enabled = true;
                        SkinsElementsHome[id].GetComponent<Image>().enabled = true;
                        for (int i = 0; i < Skins.Length; i++)
                        {
                            Skins[i].SetActive(false);
                        }
                        Skins[id].SetActive(true);
                        player = Skins[id];
                        playerSource = player.GetComponent<AudioSource>();
                    }
                    break;
                default:
                    // Ids past the end of SkinsSimple are subscription-only skins, so they open premium.
                    if (id < SkinsSimple.Length && SkinsSimple[id] == 1)
                    {
                        for (int i = 0; i < SkinsSimple.Length; i++)
                        {
                            if (SkinsSimple[i] != 0)
                            {
                                SkinsSimple[i] = 1;
                            }
                        }
                        SkinsSimple[id] = 2;
                        doneId = id;
                        PlayerPrefs.SetInt("skinType", 0);
                        for (int i = 0; i < SkinsElements.Length; i++)
                        {
                            SkinsElements[i].GetComponent<Image>().enabled = false;
                            SkinsElementsHome[i].GetComponent<Image>().enabled = false;
                        }
                        SkinsElements[id].GetComponent<Image>().enabled = true;
                        SkinsElementsHome[id].GetComponent<Image>().enabled = true;
                        for (int i = 0; i < Skins.Length; i++)
                        {
                            Skins[i].SetActive(false);
                        }
                        Skins[id].SetActive(true);
                        player = Skins[id];
                        playerSource = player.GetComponent<AudioSource>();
                    }
                    else
                    {
                        // A locked or subscription-only skin opens the premium page instead of
                        // being applied.
                        premium.SetActive(true);
                        buttonClosePremium.SetActive(false);
                        Invoke("OnButtonClosePremium", 1);
                    }
                    break;
            }
        }
        else
        {
            // Subscribers may apply any id, which must fall within SkinsSubscribe and the element
            // arrays.
            for (int i = 0; i < SkinsSubscribe.Length; i++)
            {
                SkinsSubscribe[i] = 1;
            }
            SkinsSubscribe[id] = 2;
            doneId = id;
            PlayerPrefs.SetInt("skinType", 0);
            for (int i = 0; i < SkinsElements.Length; i++)
            {
                SkinsElements[i].GetComponent<Image>().enabled = false;
                SkinsElementsHome[i].GetComponent<Image>().enabled = false;
            }

            SkinsElements[id].GetComponent<Image>().enabled = true;
            SkinsElementsHome[id].GetComponent<Image>().enabled = true;
            for (int i = 0; i < Skins.Length; i++)
            {
                Skins[i].SetActive(false);
            }
            Skins[id].SetActive(true);
            player = Skins[id];
            playerSource = player.GetComponent<AudioSource>();
        }

        for (int i = 0; i < SkinsSimple.Length; i++)
        {
            PlayerPrefs.SetInt("SkinsSimple" + i, SkinsSimple[i]);
        }

        for (int i = 0; i < SkinsSubscribe.Length; i++)
        {
            PlayerPrefs.SetInt("SkinsSubscribe" + i, SkinsSubscribe[i]);
        }
    }

    /// <summary>
    /// Answers the unlock popup for skinId. A buttonId of 0 plays an ad, and 1 opens premium.
    /// btnWatch2 is disabled until onbtn runs one second later.
    /// </summary>
    public void SkinAfterAction(int buttonId)
    {
        int id = skinId;
        if (buttonId == 0)
        {
            btnWatch2.interactable = false;
            if (subscribe == 0)
            {
                if (id < SkinsSimple.Length)
                {
                    // With no ad ready it shows the no-ads notice and returns before anything is
                    // saved.
                    if (rewardVideo.IsLoaded() == false && AppLovin.IsPreloadedInterstitialVideo() == false)
                    {
                        if (noAdsMore.activeSelf == false)
                        {
                            noAdsMore.SetActive(true);
                            Invoke("NoAdsMore", 1);
                        }
                        return;
                    }
                    else
                    {
                        if (SkinsSimple[id] == 0)
                        {
                            // A reward video defers the unlock to HandleRewardBasedVideoClosed,
                            // which grants it only if the reward callback fired.
                            if (rewardVideo.IsLoaded())
                            {
                                skinAfterActionInt = id;
                                rewardVideo.Show();
                            }
                            else
                            {
                                // An AppLovin interstitial defers the unlock to its HIDDENINTER
                                // event through showInterstitial.
                                showInterstitial = true;
                                skinAfterActionInt = id;
                                AppLovin.ShowInterstitial();
                            }
                        }
                        else if (SkinsSimple[id] == 1)
                        {
                            // A skin already unlocked (state 1) is selected straight away, and the
                            // standard tab is shown.
                            for (int i = 0; i < SkinsSimple.Length; i++)
                            {
                                if (SkinsSimple[i] != 0)
                                {
                                    SkinsSimple[i] = 1;
                                }
                            }
                            SkinsSimple[id] = 2;
                            doneId = id;
                            PlayerPrefs.SetInt("skinType", 0);
                            skinType = 0;
                            skinTypeObjs[0].SetActive(true);
                            skinTypeObjs[1].SetActive(true);
                            skinTypeObjs[2].SetActive(false);
                            PlayerPrefs.SetInt("skinType", 0);
                            for (int i = 0; i < SkinsElements.Length; i++)
                            {
                                SkinsElements[i].GetComponent<Image>().enabled = false;
                                SkinsElementsHome[i].GetComponent<Image>().enabled = false;
                            }
                            SkinsElements[id].GetComponent<Image>().enabled = true;
                            SkinsElementsHome[id].GetComponent<Image>().enabled = true;
                            for (int i = 0; i < Skins.Length; i++)
                            {
                                Skins[i].SetActive(false);
                            }
                            Skins[id].SetActive(true);
                            player = Skins[id];
                        }
                    }
                }
                else
                {
                    // Ids past the end of SkinsSimple are subscription-only, so free players are
                    // sent to premium.
                    premium.SetActive(true);
                    buttonClosePremium.SetActive(false);
                    Invoke("OnButtonClosePremium", 1);
                }
            }
            else
            {
                // Subscribers get the skin applied directly with no ad.
                for (int i = 0; i < SkinsSubscribe.Length; i++)
                {
                    SkinsSubscribe[i] = 1;
                }
                SkinsSubscribe[id] = 2;
                doneId = id;
                PlayerPrefs.SetInt("skinType", 0);
                skinTypeObjs[0].SetActive(true);
                skinTypeObjs[1].SetActive(true);
                skinTypeObjs[2].SetActive(false);
                for (int i = 0; i < SkinsElements.Length; i++)
                {
                    SkinsElements[i].GetComponent<Image>().enabled = false;
                    SkinsElementsHome[i].GetComponent<Image>().enabled = false;
                }
                SkinsElements[id].GetComponent<Image>().enabled = true;
                SkinsElementsHome[id].GetComponent<Image>().enabled = true;
                for (int i = 0; i < Skins.Length; i++)
                {
                    Skins[i].SetActive(false);
                }
                Skins[id].SetActive(true);
                player = Skins[id];
            }
        }
        else if (buttonId == 1)
        {
            premium.SetActive(true);
            buttonClosePremium.SetActive(false);
            Invoke("OnButtonClosePremium", 1);
        }
        openSkin.SetActive(false);
        Invoke("onbtn", 1);

        for (int i = 0; i < SkinsSimple.Length; i++)
        {
            PlayerPrefs.SetInt("SkinsSimple" + i, SkinsSimple[i]);
        }

        for (int i = 0; i < SkinsSubscribe.Length; i++)
        {
            PlayerPrefs.SetInt("SkinsSubscribe" + i, SkinsSubscribe[i]);
        }
    }

    /// <summary>
    /// Switches the picker tab. An id of 0 shows custom skins and any other id shows standard
    /// skins. pressPlay is hidden until SwitchSkinsHelp runs 0.1 seconds later.
    /// </summary>
    public void SwitchSkins(int id)
    {
        pressPlay.SetActive(false);
        if (id == 0)
        {
            standartSkins.SetActive(false);
            mySkins.SetActive(true);
            // With no custom skins the "no skins" notices show instead of the store controls.
            if (createSkin.skins.Count > 0)
            {
                skinTypeObjs[0].SetActive(false);
                skinTypeObjs[1].SetActive(false);
                skinTypeObjs[2].SetActive(true);
            }
            buttonSwitchImages[0].enabled = true;
            buttonSwitchImages[1].enabled = false;
            if (createSkin.skins.Count > 0)
            {
                // CancelInvoke drops every pending Invoke on this component, for example
                // EnableBodyType during a continue, before it schedules SwitchSkinsHelp.
                CancelInvoke();
                Invoke("SwitchSkinsHelp", 0.1f);
                skinStoreDelete.SetActive(true);
                for (int i = 0; i < noSkinsFound.Length; i++)
                {
                    noSkinsFound[i].SetActive(false);
                }
                createSkin.SelectSkin(createSkin.doneId);
            }
            else
            {
                for (int i = 0; i < noSkinsFound.Length; i++)
                {
                    noSkinsFound[i].SetActive(true);
                }
                skinStoreDelete.SetActive(false);
            }
        }
        else
        {
            CancelInvoke();
            Invoke("SwitchSkinsHelp", 0.1f);
            standartSkins.SetActive(true);
            mySkins.SetActive(false);
            skinTypeObjs[0].SetActive(true);
            skinTypeObjs[1].SetActive(true);
            skinTypeObjs[2].SetActive(false);
            skinStoreDelete.SetActive(false);
            buttonSwitchImages[0].enabled = false;
            buttonSwitchImages[1].enabled = true;
            for (int i = 0; i < noSkinsFound.Length; i++)
            {
                noSkinsFound[i].SetActive(false);
            }
            // With settings open this step is skipped, which keeps SkinAction and SwitchSkins from
            // calling each other again.
            if (settings.activeSelf == false)
            {
                SkinAction(doneId);
            }
        }
    }

    private void SwitchSkinsHelp()
    {
        pressPlay.SetActive(true);
    }

    void onbtn()
    {
        btnWatch2.interactable = true;
    }

    /// <summary>
    /// Ends the one-second no-ads notice and makes the continue and unlock buttons clickable again.
    /// </summary>
    public void NoAdsMore()
    {
        noAdsMore.SetActive(false);
        btnWatch.interactable = true;
        btnNo.interactable = true;
        btnVip.interactable = true;
        btnWatch2.interactable = true;
    }

    /// <summary>
    /// After a successful platform login, the best score is sent to the leaderboard id read from
    /// id.txt.
    /// </summary>
    private void ProcessAuthentication(bool success)
    {
        if (success)
        {
            ReportScore(score.GetComponent<Score>().bestScore, leaderbordId);
        }
    }

    /// <summary>
    /// The result of the score report is ignored.
    /// </summary>
    private void ReportScore(long score, string leaderboardID)
    {
        Social.ReportScore(score, leaderboardID, success => { });
    }

    /// <summary>
    /// When the Google banner loads, the StartApp banner is hidden and the delayed fallback is
    /// cancelled.
    /// </summary>
    public void HandleOnAdLoaded(object sender, EventArgs args)
    {
        print("HandleOnAdLoaded");
        bannerShow = true;

        if (bannerStartapp != null && bannerStartapp.IsShownInPosition(StartApp.BannerAd.BannerPosition.Bottom))
        {
            bannerStartapp.Hide();
        }
        handleLoadStartapp = false;
    }

    /// <summary>
    /// When the Google banner fails, the StartApp banner is tried 60 seconds later, unless a Google
    /// banner loads first.
    /// </summary>
    public void HandleOnAdFailedToLoad(object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args)
    {
        print("HandleOnAdFailedToLoad");
        bannerShow = false;

        if (bannerStartapp != null && bannerStartapp.IsShownInPosition(StartApp.BannerAd.BannerPosition.Bottom))
        {
            bannerStartapp.Hide();
        }
        Invoke("HandleLoadStartapp", 60);
    }

    /// <summary>
    /// Shows the StartApp banner unless a Google banner has loaded since the failure was scheduled.
    /// </summary>
    private void HandleLoadStartapp()
    {
        if (handleLoadStartapp.Equals(false))
        {
            return;
        }
        bannerStartapp.ShowInPosition(StartApp.BannerAd.BannerPosition.Bottom);
        bannerShow = true;
        handleIsLoadStartapp = true;
    }

    /// <summary>
    /// Runs after a reward video closes. It completes a skin unlock or a continue, depending on the
    /// flags that were set before the video.
    /// </summary>
    [ContextMenu("VideoClosed")]
    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        print("HandleRewardBasedVideoClosed event received");
        // A close while saving a custom skin only clears the flag and returns, so the code below
        // does not run.
        if (isSaveCreatingSkin)
        {
            isSaveCreatingSkin = false;
            return;
        }
        else
        {
            // Unlocks a skin only if the reward callback fired for it. It leaves the skin at state
            // 1 (unlocked but not selected) and saves both arrays.
            if (skinAfterAction && skinAfterActionInt != -1)
            {
                SkinsSimple[skinAfterActionInt] = 1;
                if (SkinsElements[skinAfterActionInt].transform.GetChild(2) != null)
                {
                    SkinsElements[skinAfterActionInt].transform.GetChild(2).gameObject.SetActive(false);
                    SkinsElementsHome[skinAfterActionInt].transform.GetChild(2).gameObject.SetActive(false);
                }
                skinAfterAction = false;
                for (int i = 0; i < SkinsSimple.Length; i++)
                {
                    PlayerPrefs.SetInt("SkinsSimple" + i, SkinsSimple[i]);
                }

                for (int i = 0; i < SkinsSubscribe.Length; i++)
                {
                    PlayerPrefs.SetInt("SkinsSubscribe" + i, SkinsSubscribe[i]);
                }
                skinAfterActionInt = -1;
            }
            // A close during game over with no skin pending either resumes play, when
            // continueGoogle shows an ad was granted, or restores the continue panel.
            if (isGameOver == true)
            {
                isGameOver = false;
                if (skinAfterActionInt == -1)
                {
                    if (continueGoogle == true)
                    {
                        btnWatch.interactable = true;
                        btnNo.interactable = true;
                        btnVip.interactable = true;
                        btn2No.interactable = true;
                        btnWatch2.interactable = true;
                        StartCoroutine(LoadAfterAds());
                        lastTime = Time.realtimeSinceStartup;
                        continueGoogle = false;

                        btnWatch.interactable = false;
                        btnNo.interactable = false;
                        btnVip.interactable = false;
                        if (gameOverElements[0].activeSelf)
                        {
                            gameOverElements[0].SetActive(false);
                        }
                        if (gameOverElements[1].activeSelf)
                        {
                            gameOverElements[1].SetActive(false);
                        }
                    }
                    else
                    {
                        // The panel comes back only when no reward was earned.
                        if (skinAfterAction == false)
                        {
                            gameOverElements[0].SetActive(true);
                        }
                        btnWatch.interactable = true;
                        btnNo.interactable = true;
                        btnVip.interactable = true;
                        btn2No.interactable = true;
                        btnWatch2.interactable = true;
                    }
                }   
            }
        }
        // Clears the reward flags half a second later, so a later close is not taken as rewarded.
        // A new reward ad is requested right away.
        Invoke("RewardHandle", 0.5f);
        rewardVideo = RewardBasedVideoAd.Instance;
        AdRequest request = new AdRequest.Builder().Build();
        rewardVideo.LoadAd(request, rewardUnitId);
    }

    /// <summary>
    /// Clears the reward flags so the next ad close does not grant an unlock or a continue.
    /// </summary>
    void RewardHandle()
    {
        skinAfterAction = false;
        continueGoogle = false;
    }

    /// <summary>
    /// Marks the ad as earned for both skin unlocks and continues. A pending custom skin is saved
    /// here, so the close handler then follows its ordinary path.
    /// </summary>
    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        skinAfterAction = true;
        continueGoogle = true;
        if (isSaveCreatingSkin)
        {
            isSaveCreatingSkin = false;
            createSkin.SaveSkin("new");
            createSkin.savePanel.SetActive(false);
        }
    }

    /// <summary>
    /// Receives AppLovin event names as strings. Only HIDDENINTER, which fires when an interstitial
    /// closes, has an effect, and LOADINTERFAILED is only logged.
    /// </summary>
    void onAppLovinEventReceived(string ev)
    {
        if (ev.Contains("DISPLAYEDINTER"))
        {
            return;
        }
        if (ev.Contains("HIDDENINTER"))
        {
            print("Entered in applovin interstitial");
            // An interstitial shown for a custom skin saves it on close with no reward check, then
            // returns before the next ad is preloaded.
            if (isSaveCreatingSkin)
            {
                isSaveCreatingSkin = false;
                createSkin.SaveSkin("new");
                createSkin.savePanel.SetActive(false);
                return;
            }
            else
            {
                // The skin unlock requested through SkinAfterAction becomes state 1 and is saved,
                // and the ad panel is hidden.
                if (showInterstitial)
                {
                    SkinsSimple[skinAfterActionInt] = 1;
                    if (SkinsElements[skinAfterActionInt].transform.GetChild(2) != null)
                    {
                        SkinsElements[skinAfterActionInt].transform.GetChild(2).gameObject.SetActive(false);
                        SkinsElementsHome[skinAfterActionInt].transform.GetChild(2).gameObject.SetActive(false);
                    }
                    for (int i = 0; i < SkinsSimple.Length; i++)
                    {
                        PlayerPrefs.SetInt("SkinsSimple" + i, SkinsSimple[i]);
                    }

                    for (int i = 0; i < SkinsSubscribe.Length; i++)
                    {
                        PlayerPrefs.SetInt("SkinsSubscribe" + i, SkinsSubscribe[i]);
                    }

                    gameOverElements[0].SetActive(false);
                    showInterstitial = false;
                }
                // Continue handling mirrors HandleRewardBasedVideoClosed. PressGameOverAds sets
                // continueGoogle before it shows AppLovin, so play resumes.
                if (isGameOver == true)
                {
                    isGameOver = false;
                    if (skinAfterActionInt == -1)
                    {
                        if (continueGoogle == true)
                        {
                            btnWatch.interactable = true;
                            btnNo.interactable = true;
                            btnVip.interactable = true;
                            btn2No.interactable = true;
                            btnWatch2.interactable = true;
                            StartCoroutine(LoadAfterAds());
                            lastTime = Time.realtimeSinceStartup;
                            continueGoogle = false;

                            btnWatch.interactable = false;
                            btnNo.interactable = false;
                            btnVip.interactable = false;
                            if (gameOverElements[0].activeSelf)
                            {
                                gameOverElements[0].SetActive(false);
                            }
                            if (gameOverElements[1].activeSelf)
                            {
                                gameOverElements[1].SetActive(false);
                            }
                        }
                        else
                        {
                            if (skinAfterAction == false)
                            {
                                gameOverElements[0].SetActive(true);
                            }
                            btnWatch.interactable = true;
                            btnNo.interactable = true;
                            btnVip.interactable = true;
                            btn2No.interactable = true;
                            btnWatch2.interactable = true;
                        }
                    }
                }
            }
            // Preloads the next interstitial after each close that was not a custom skin save.
            AppLovin.PreloadInterstitial();
        }
        else if (ev.Equals("LOADINTERFAILED"))
        {
            print("Applovin interstitial load failed");
        }
    }

    /// <summary>
    /// Banner display and failure callbacks that only update bannerShow.
    /// </summary>
    private void didDisplayBannerAd()
    {
        bannerShow = true;
    }

    private void failedLoadBannerAd(string Error)
    {
        bannerShow = false;
    }

    /// <summary>
    /// Reads a StreamingAssets text file. On platforms where the path is a URL containing "://",
    /// such as Android, it is fetched with WWW, and otherwise read directly. The id chooses the
    /// parser.
    /// </summary>
    private IEnumerator AndroidLoadStreamAssets(String name, int id)
    {
        String FilePath = System.IO.Path.Combine(Application.streamingAssetsPath, name);
        string result;
        if (FilePath.Contains("://") || FilePath.Contains(":///"))
        {
            WWW www = new WWW(FilePath);
            yield return www;
            result = www.text;
        }
        else
        {
            result = System.IO.File.ReadAllText(FilePath);
        }
        if (id == 0)
        {
            // NamesButton.txt lines go to the four stroke labels. The file needs at least three
            // lines.
            strokes2 = result.Split("\n"[0]);
            txtStrokes2[0].text = strokes2[0];
            txtStrokes2[1].text = strokes2[0];
            txtStrokes2[2].text = strokes2[1];
            txtStrokes2[3].text = strokes2[2];
        }
        if (id == 1)
        {
            // id.txt needs at least eight lines: SDK key, leaderboard id, Google app id,
            // interstitial unit, reward unit, banner unit and two button labels.
            strokes = result.Split("\n"[0]);
            SDKKey = strokes[0];
            leaderbordId = strokes[1];
            // The login reports the best score to this board, so it is asked for once the id is read.
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                Social.localUser.Authenticate(ProcessAuthentication);
            }
            appId = strokes[2];
            adUnitId = strokes[3];
            rewardUnitId = strokes[4];
            bannerUnitId = strokes[5];
            onButtonSubscribe[0].text = strokes[6];
            onButtonSubscribe[1].text = strokes[7];
            // Ad setup happens only for free players. The Google banner is requested and shown at
            // once, and its load and fail handlers pick the StartApp fallback.
            if (subscribe == 0)
            {
                MobileAds.Initialize(appId);
                bannerView = new BannerView(bannerUnitId, AdSize.Banner, AdPosition.Bottom);

                AdRequest request = new AdRequest.Builder().Build();
                // Load the banner with the request.
                bannerView.LoadAd(request);
                bannerView.OnAdLoaded += HandleOnAdLoaded;
                bannerView.OnAdFailedToLoad += HandleOnAdFailedToLoad;
                bannerView.Show();

                rewardVideo = RewardBasedVideoAd.Instance;
                AdRequest request2 = new AdRequest.Builder().Build();
                interstitial = new InterstitialAd(adUnitId);
                interstitialAdAndroid = new StartApp.InterstitialAdAndroid();
                AdRequest request3 = new AdRequest.Builder().Build();

                // AppLovin gets the key from id.txt, and its listener string names the object
                // meant to receive onAppLovinEventReceived.
                AppLovin.SetSdkKey(SDKKey);
                AppLovin.InitializeSdk();
                AppLovin.SetTestAdsEnabled("true");
                AppLovin.SetUnityAdListener("GameManager");

                // Reward and interstitial loads, the reward handlers, the StartApp banner and the
                // banner loop start only if this single check passes. They are not retried here
                // when it fails.
                StartCoroutine(InternetConnection(isConnection =>
                {
                    if (isConnection)
                    {
                        rewardVideo.LoadAd(request2, rewardUnitId);
                        rewardVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
                        rewardVideo.OnAdClosed += HandleRewardBasedVideoClosed;
                        interstitial.LoadAd(request3);
                        bannerStartapp = StartApp.AdSdk.Instance.CreateBanner();
                        StartCoroutine(CheckInetConnection());
                    }
                }));
            }
        }
    }

    private string leaderbordId = "";
    /// <summary>
    /// Rebuilt for each screenshot to name the saved file.
    /// </summary>
    public string screenshotDate = "";

    /// <summary>
    /// Both files load in parallel, and either may finish first.
    /// </summary>
    void LoadFilesTxt()
    {
        StartCoroutine(AndroidLoadStreamAssets("NamesButton.txt", 0));
        StartCoroutine(AndroidLoadStreamAssets("id.txt", 1));
    }

    void onVideoOnStart()
    {
        videoOnStart.SetActive(true);
    }

    Color32[] colors = { new Color32(117, 112, 110, 255),
                                 new Color32(0, 142, 119, 255),
                                 new Color32(11, 96, 147, 255),
                                 new Color32(159, 100, 179, 255),
                                 new Color32(191, 71, 77, 255),
                                 new Color32(74, 174, 109, 255)};

    /// <summary>
    /// True from GameOver until SkinAction, IsRefresh or an ad close clears it. The ad-closed
    /// handlers run continue logic only while it is set.
    /// </summary>
    private bool isGameOver;

    /// <summary>
    /// Allows the single per-session interstitial at the first online game over.
    /// </summary>
    private bool showFirstAd = true;

    /// <summary>
    /// Pays for saving a custom skin. An id of 0 plays a reward video, or an AppLovin interstitial
    /// if no video is loaded, and the save happens in the callbacks. An id of 1 opens premium with
    /// its close button visible at once.
    /// </summary>
    public void SaveCreatingSkin(int id)
    {
        isSaveCreatingSkin = true;
        switch (id)
        {
            //reward
            case 0:
                if (rewardVideo.IsLoaded())
                {
                    rewardVideo.Show();
                }
                else if (AppLovin.IsPreloadedInterstitialVideo())
                {
                    AppLovin.ShowInterstitial();
                }
                else
                {
                    // With no ad ready the flag is cleared, so a later ad close is not taken as a save.
                    isSaveCreatingSkin = false;
                    noAdsMore.SetActive(true);
                    Invoke("NoAdsMore", 1);
                }
                break;
            //premium
            case 1:
                isSaveCreatingSkin = false;
                premium.SetActive(true);
                buttonClosePremium.SetActive(true);
                break;
        }
    }
}
