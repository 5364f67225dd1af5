// The game's scene, built in code as Unity would load it: the camera, the canvas with its panels, the
// GameManager object and the prefabs, each inspector field set as the scripts use it. The start and
// the tests both build it here. The art is blank.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GameScene
{
    /// <summary>
    /// Lengths of the scene's arrays: Skins, SkinsSubscribe and both tile rows (home and store) get
    /// AllSkins entries, and SkinsSimple gets SimpleSkins.
    /// </summary>
    public const int SimpleSkins = 22, AllSkins = 24;

    /// <summary>
    /// Handles kept for the host: Program prints the tree under Canvas for its screen command, and
    /// Game and Editor are the GameManager and CreateSkin scripts on Manager.
    /// </summary>
    public GameObject Canvas, Manager;
    public GameManager Game;
    public CreateSkin Editor;

    /// <summary>Resets the engine on these folders and loads the scene; Awake runs, the frames are the caller's.</summary>
    public static GameScene Start(string dataPath, string persistentDataPath, RuntimePlatform platform = RuntimePlatform.LinuxPlayer)
    {
        // Reset empties the engine's object list, so objects of an earlier scene can no longer be
        // found, and reloads the saved preferences from persistentDataPath; the cache folder is
        // placed inside that folder.
        EngineHost.Reset(dataPath, persistentDataPath, Path.Combine(persistentDataPath, "cache"));
        // Must come after Reset, which sets the platform back to LinuxPlayer.
        Application.platform = platform;
        // Set before the constructor runs, because the constructor sizes the canvas from
        // Screen.width and Screen.height, 1080 by 2340.
        Screen.width = 1080;
        Screen.height = 2340;
        return new GameScene();
    }

    /// <summary>
    /// Every object gets a RectTransform, so Size can cast any of them. The active state is set
    /// before parenting and before the components are added, because AddComponent sends Awake only
    /// when the object is active in the hierarchy. Scripts on an inactive object, or under an
    /// inactive parent, therefore wait until it is shown. Parenting with false keeps the local
    /// position at zero.
    /// </summary>
    static GameObject Make(string name, Transform parent, bool active, params Type[] components)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.SetActive(active);
        if (parent != null) go.transform.SetParent(parent, false);
        foreach (var type in components) go.AddComponent(type);
        return go;
    }

    static GameObject Make(string name, Transform parent, params Type[] components) => Make(name, parent, true, components);
    static Text Label(string name, Transform parent) => Make(name, parent, typeof(Text)).GetComponent<Text>();
    static Button Btn(string name, Transform parent) => Make(name, parent, typeof(Button), typeof(Animator)).GetComponent<Button>();
    static Image Img(string name, Transform parent) => Make(name, parent, typeof(Image)).GetComponent<Image>();
    /// <summary>
    /// The cast holds because Make gives every object a RectTransform; sizeDelta is what rect is
    /// built from, for example 600 by 600 for the editor's skins parent.
    /// </summary>
    static void Size(GameObject go, float w, float h) => ((RectTransform)go.transform).sizeDelta = new Vector2(w, h);

    /// <summary>
    /// A skin tile: an Image with the children Icon, Frame and Lock in that order, so GetChild(0),
    /// GetChild(1) and GetChild(2) reach them in turn; Lock starts hidden.
    /// </summary>
    static GameObject Tile(string name, Transform parent)
    {
        var tile = Make(name, parent, typeof(Image));
        Make("Icon", tile.transform);
        Make("Frame", tile.transform);
        Make("Lock", tile.transform, false);
        return tile;
    }

    /// <summary>
    /// A skin body with sound, animation, physics body, polygon collider and Player, plus any extra
    /// types; the face prefabs below are given the same five types.
    /// </summary>
    static GameObject PlayerBody(string name, Transform parent, params Type[] more)
    {
        var types = new[] { typeof(AudioSource), typeof(Animator), typeof(Rigidbody2D), typeof(PolygonCollider2D), typeof(Player) };
        return Make(name, parent, types.Concat(more).ToArray());
    }

    /// <summary>
    /// Used on Manager while it is inactive, so none of these scripts gets Awake until Manager is
    /// switched on at the end of the constructor.
    /// </summary>
    static T Add<T>(GameObject go) where T : Component => go.AddComponent<T>();

    GameScene()
    {
        // Tagged so that Camera.main finds it.
        var camera = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        var music = new GameObject("Background Music", typeof(AudioSource));
        // Prefabs live under this inactive holder, so their scripts get no Awake or Update, and
        // GameObject.Find and FindGameObjectsWithTag skip them because both need
        // activeInHierarchy. An Instantiate copy has no parent and keeps its own active state, so
        // copies of these active prefabs do run.
        var prefabs = new GameObject("Prefabs").transform;
        prefabs.gameObject.SetActive(false);

        // Kept inactive while every field below is wired, so that the scripts' Awake sees a
        // complete scene.
        Manager = new GameObject("GameManager");
        Manager.SetActive(false);
        Game = Add<GameManager>(Manager);
        Editor = Add<CreateSkin>(Manager);
        var generator = Add<Generator>(Manager);
        var probability = Add<Probability>(Manager);
        Add<Share>(Manager);
        Add<AudioSource>(Manager);
        // Only the spawn point is set; the interval keeps its default.
        generator.spawnPoint = new Vector3(10, 0, 0);

        Canvas = Make("Canvas", null);
        Size(Canvas, Screen.width, Screen.height);
        var ui = Canvas.transform;
        var gm = Game;

        // Play: the standard skins, the custom skins' holder and the score panel.
        gm.play = Make("Play", ui);
        var skins = Make("Skins", gm.play.transform).transform;
        gm.Skins = new GameObject[AllSkins];
        // Skin i is named "Skin i" and gets the children Body and Legs, in that order, with the
        // Legs carrying their own Animator; each body is active under Play.
        for (int i = 0; i < AllSkins; i++)
        {
            gm.Skins[i] = PlayerBody("Skin " + i, skins);
            Make("Body", gm.Skins[i].transform);
            Make("Legs", gm.Skins[i].transform, typeof(Animator));
        }
        // Skin 0 starts as the player.
        gm.player = gm.Skins[0];
        Editor.skinsParentPlay = Make("My Skins Play", gm.play.transform).transform;
        gm.score = Make("Score", gm.play.transform, typeof(PolygonCollider2D), typeof(Score));
        gm.score.GetComponent<PolygonCollider2D>().isTrigger = true;
        var score = gm.score.GetComponent<Score>();
        probability.stom = Make("Stom", gm.play.transform);

        // Menu.
        gm.menu = Make("Menu", ui);
        var menu = gm.menu.transform;
        // Four labels, filled across the sections: 0 is Get Premium here, 1 the free-continue
        // text, 2 the watch-video text in the unlock dialog and 3 the offer's watch text. All four
        // are set before Manager wakes.
        gm.txtStrokes2 = new Text[4];
        gm.txtStrokes2[0] = Label("Get Premium", menu);
        score.txtBestScore = Label("Best Score", menu);
        gm.pressPlay = Make("Press Play", menu);
        gm.soundImage = Img("Sound", menu);
        gm.buttonSettings = Make("Settings Button", menu).transform;
        Make("Leaderboard Button", menu);
        var homeSkins = Make("Home Skins", menu).transform;
        // One home tile per entry of Skins, named Home Tile 0 to Home Tile 23.
        gm.SkinsElementsHome = Enumerable.Range(0, AllSkins).Select(i => Tile("Home Tile " + i, homeSkins)).ToArray();
        gm.bottom = Make("Bottom", menu, typeof(ConstraintDevice)).transform;

        gm.bottomPanel = Make("Bottom Panel", ui, typeof(ConstraintDevice));
        gm.bottomPanel2 = Make("Bottom Panel 2", ui, typeof(ConstraintDevice));
        gm.down = Make("Down", ui, typeof(ConstraintDevice));

        // Settings with the skins store: standard skins and my skins.
        gm.settings = Make("Settings", ui, false);
        var settings = gm.settings.transform;
        gm.standartSkins = Make("Standard Skins", settings);
        gm.SkinsElements = Enumerable.Range(0, AllSkins).Select(i => Tile("Tile " + i, gm.standartSkins.transform)).ToArray();
        gm.mySkins = Make("My Skins", settings, false);
        Editor.skinsStoreParent = Make("Skins Store", gm.mySkins.transform).transform;
        // Starts hidden and sits in the store holder under My Skins.
        Editor.lastSibling = Make("New Skin Button", Editor.skinsStoreParent, false).transform;
        gm.noSkinsFound = new[] { Make("No Skins Found", gm.mySkins.transform, false) };
        // The order is 0 Unlock Hint, 1 Standard Done and 2 My Done; only the third starts hidden.
        gm.skinTypeObjs = new[] { Make("Unlock Hint", settings), Make("Standard Done", settings), Make("My Done", settings, false) };
        gm.skinStoreDelete = Make("Delete Skin", settings, false);
        // Index 0 is the My Skins tab and 1 the Standard Skins tab; only the first image starts
        // disabled.
        gm.buttonSwitchImages = new[] { Img("My Skins Tab", settings), Img("Standard Skins Tab", settings) };
        gm.buttonSwitchImages[0].enabled = false;
        // The Background object is active and has no parent, so any Awake of MeshSizeFitter runs
        // inside Add, before obj, btn, scroll and bottom are set below; only its Start, in the
        // first frame, sees them.
        var fitter = Add<MeshSizeFitter>(new GameObject("Background"));
        fitter.obj = Canvas;
        fitter.btn = Make("Done Button", settings);
        fitter.scroll = Make("Scroll View", settings);
        fitter.bottom = gm.bottom.gameObject;
        Size(fitter.scroll, 1000, 1200);

        // The custom-skin editor.
        var editor = Make("Skin Editor", ui, false);
        Editor.disableObjs = new[] { gm.settings };
        Editor.enableObjs = new[] { editor };
        var skinsParent = Make("Skins Parent", editor.transform);
        Size(skinsParent, 600, 600);
        Editor.skinsParent = skinsParent.transform;
        var scroll = Make("Parts", editor.transform, typeof(ScrollRect));
        Editor.scrollViewContent = scroll.GetComponent<ScrollRect>();
        // The contents and the tab images follow this order, from index 0 for Faces to 4 for
        // Accessories, and each content starts hidden inside the Parts scroll view.
        var categories = new[] { "Faces", "Hairs", "Eyes", "Brows", "Accessories" };
        Editor.contents = categories.Select(c => Make(c, scroll.transform, false)).ToArray();
        Editor.navBtns = categories.Select(c => Img(c + " Tab", editor.transform)).ToArray();
        // Two sprites made in code with no image behind them: 0 is Tab Selected and 1 is Tab.
        Editor.navBtnsSprites = new[] { new Sprite { name = "Tab Selected" }, new Sprite { name = "Tab" } };
        // Index 0 holds the eyes slider and 1 the brows slider; both start hidden.
        Editor.rightNav = new[] { Make("Eyes Size", editor.transform, false), Make("Brows Size", editor.transform, false) };
        Editor.eyesSlider = Make("Eyes Slider", Editor.rightNav[0].transform, typeof(Slider)).GetComponent<Slider>();
        Editor.eyesbrowSlider = Make("Brows Slider", Editor.rightNav[1].transform, typeof(Slider)).GetComponent<Slider>();
        // Set before the listeners are added, so the change from 0 to 0.85 calls none of them.
        Editor.eyesSlider.value = Editor.eyesbrowSlider.value = 0.85f;
        // Each listener ignores the new value and passes only which slider moved: 0 for eyes, 1
        // for brows.
        Editor.eyesSlider.onValueChanged.AddListener(v => Editor.SliderOnValueChanged(0));
        Editor.eyesbrowSlider.onValueChanged.AddListener(v => Editor.SliderOnValueChanged(1));
        Editor.saveBtn = Btn("Save Skin", editor.transform);
        Editor.failMessage = Make("Fail Message", editor.transform, false);
        Editor.savePanel = Make("Save Panel", ui, false);
        Editor.saveBlackPanel = Make("Save Black Panel", ui, false);

        // Premium, the unlock dialog and the notices.
        gm.premium = Make("Premium", ui, false);
        gm.buttonClosePremium = Make("Close Premium", gm.premium.transform);
        gm.onButtonSubscribe = new[] { Label("Subscribe", gm.premium.transform), Label("Subscribe Terms", gm.premium.transform) };
        gm.afterPremiumClose = Make("After Premium", ui, false);
        gm.openSkin = Make("Open Skin", ui, false);
        gm.btnWatch2 = Btn("Watch Video", gm.openSkin.transform);
        gm.txtStrokes2[2] = Label("Watch Video Text", gm.openSkin.transform);

        // Game over: 0 the continue offer, 1 the free continue, 2 the end screen.
        var offer = Make("Continue Offer", ui, false).transform;
        gm.btnWatch = Btn("Watch", offer);
        gm.btnNo = Btn("No Thanks", offer);
        gm.btnVip = Btn("Vip", offer);
        gm.txtStrokes2[3] = Label("Watch Text", offer);
        Make("Offer Background", offer);
        Make("Timer", offer, typeof(Animator));
        var free = Make("Free Continue", ui, false).transform;
        gm.btn2Cont = Btn("Continue", free);
        gm.btn2No = Btn("No Thanks 2", free);
        gm.txtStrokes2[1] = Label("Free Continue Text", free);
        var end = Make("End Screen", ui, false).transform;
        score.txtFinishScore = Label("Finish Score", end);
        gm.btnRefresh = Btn("Refresh", end);
        gm.homeBtn = Make("Home", end, false);
        gm.gameOverElements = new[] { offer.gameObject, free.gameObject, end.gameObject };

        gm.finallyShot = Make("Finally Shot", ui, false);
        gm.ssTxtScore = Label("Shot Score", gm.finallyShot.transform);
        gm.borderFinallyShot = Make("Border Finally Shot", ui, false, typeof(ConstraintDevice));
        // The only ConstraintDevice in the scene given a shareSize, 400.
        gm.borderFinallyShot.GetComponent<ConstraintDevice>().shareSize = 400;
        gm.blurPanel = Make("Blur Panel", ui, false);
        gm.loadingPage = Make("Loading", ui, false);
        gm.noAdsMore = Make("No Ads", ui, false);
        gm.videoOnStart = Make("Video On Start", ui, false);
        // Empty arrays rather than null.
        gm.forSelectFaces = new GameObject[0];
        gm.forSelectFacesOther = new GameObject[0];
        gm.backgroundMusic = music;
        // Both int arrays start out all zeros.
        gm.SkinsSimple = new int[SimpleSkins];
        gm.SkinsSubscribe = new int[AllSkins];

        // Prefabs, kept under the inactive holder.
        gm.sausage = new GameObject("Sausage", typeof(CapsuleCollider2D)) { tag = "Sausage" };
        gm.sausage.transform.SetParent(prefabs);
        // Twelve faces carry the same five component types as a skin body, followed by Image and
        // SelfSkin.
        Editor.facesPrfbs = Parts("Face", 12, SelfSkin.Category.Faces, prefabs, 400, 400, typeof(AudioSource), typeof(Animator), typeof(Rigidbody2D), typeof(PolygonCollider2D), typeof(Player));
        foreach (var face in Editor.facesPrfbs.Select(f => f.GetComponent<SelfSkin>()))
        {
            face.position = new Vector3(0, 10, 0);
            face.eyesPosition = new Vector3(0, 40, 0);
            face.eyesbrowPosition = new Vector3(0, 90, 0);
            // Each face's hat sits at its own height, 250 plus the face's id, so face 3 gets y
            // 253.
            face.hatPosition = new Vector3(0, 250 + face.id, 0);
            face.glassPosition = new Vector3(0, 45, 0);
            face.mustachePosition = new Vector3(0, -40, 0);
            face.beardPosition = new Vector3(0, -120, 0);
        }
        // Hairs, eyes, brows and accessories get only Image and SelfSkin; ids start again from 0
        // within each category.
        Editor.hairsPrfbs = Parts("Hair", 11, SelfSkin.Category.Hairs, prefabs, 400, 200);
        foreach (var hair in Editor.hairsPrfbs) hair.GetComponent<SelfSkin>().position = new Vector3(0, 150, 0);
        Editor.eyesPrfbs = Parts("Eyes", 4, SelfSkin.Category.Eyes, prefabs, 200, 80);
        Editor.eyesbrowPrfbs = Parts("Brows", 4, SelfSkin.Category.Eyesbrow, prefabs, 200, 40);
        Editor.accessoriesPrfbs = Parts("Accessory", 11, SelfSkin.Category.Accessories, prefabs, 300, 200);
        // Accessories 6, 7 and 8 get the kinds Glass, Mustache and Beard; the others keep
        // SelfSkin's default.
        Editor.accessoriesPrfbs[6].GetComponent<SelfSkin>().accessories = SelfSkin.Accessories.Glass;
        Editor.accessoriesPrfbs[7].GetComponent<SelfSkin>().accessories = SelfSkin.Accessories.Mustache;
        Editor.accessoriesPrfbs[8].GetComponent<SelfSkin>().accessories = SelfSkin.Accessories.Beard;
        // Accessory 1 carries a Pompon child with a DistanceJoint2D.
        Make("Pompon", Editor.accessoriesPrfbs[1].transform, typeof(DistanceJoint2D));
        Editor.skinPrfb = Make("Skin", prefabs);
        // The skin prefab's holders, which become its children 0 to 4 in this order.
        foreach (var holder in new[] { "Face", "Hairs", "Eyes", "Eyesbrow", "Accessories" }) Make(holder, Editor.skinPrfb.transform);
        Editor.skinStorePrfb = Make("Store Element", prefabs, typeof(Button), typeof(Image));
        Make("Picture", Editor.skinStorePrfb.transform);

        // Switching Manager on sends Awake to its scripts in the order they were added. Their
        // Start and Update wait for the first frame, which the caller runs.
        Manager.SetActive(true);
    }

    /// <summary>
    /// Makes count prefabs under the inactive holder, with the extra types first, then Image and
    /// SelfSkin. Each is sized w by h, given its index as id and given the category. Parts("Hair",
    /// 11, ...) gives Hair 0 to Hair 10 with ids 0 to 10.
    /// </summary>
    static GameObject[] Parts(string name, int count, SelfSkin.Category category, Transform parent, float w, float h, params Type[] more)
    {
        return Enumerable.Range(0, count).Select(i =>
        {
            var part = Make(name + " " + i, parent, more.Concat(new[] { typeof(Image), typeof(SelfSkin) }).ToArray());
            Size(part, w, h);
            part.GetComponent<SelfSkin>().id = i;
            part.GetComponent<SelfSkin>().category = category;
            return part;
        }).ToArray();
    }
}
