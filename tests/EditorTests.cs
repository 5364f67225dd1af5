/*
 * Exercises the skin editor end to end through a running game: parts are put on a new skin by
 * category, their placement and toggling rules are checked, saving is gated by eyes, brows, ads or
 * a subscription, and saved skins come back from Data.dat and PlayerPrefs at the next start. The
 * helpers build on one another: Put switches the tab before instantiating, NewSkin resets the
 * editor and calls Put for each part, and Save opens the save panel and takes the ad choice. The
 * helpers read the skin being edited as the last child of the editor's skins parent, so they hold
 * only while that skin is the newest one.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.UI;

public class EditorTests : GameTest
{
    /// <summary>
    /// Tab indices, and also the child index of each category's holder under a skin, which is how
    /// Holder finds a category's parts.
    /// </summary>
    const int Faces = 0, Hairs = 1, Eyes = 2, Brows = 3, Accessories = 4;

    /// <summary>
    /// The third part of AFreePlayerSavesForAnAdAndTheSkinIsSaved runs only 3.1 after a start and
    /// finds no ads, so this longer wait is what lets the ad-based saves here succeed.
    /// </summary>
    void Ready() { Start(); Run(4.1); }

    /// <summary>
    /// The newest child of the skins parent is the skin being edited; its child at the category
    /// index holds that category's part.
    /// </summary>
    Transform Holder(int category) => editor.skinsParent.GetChild(editor.skinsParent.childCount - 1).GetChild(category);
    /// <summary>
    /// Null when the category is empty, as after toggling a part off; otherwise the first part,
    /// which is the only one, since a second Put in a category replaces the first.
    /// </summary>
    GameObject Worn(int category) => Holder(category).childCount > 0 ? Holder(category).GetChild(0).gameObject : null;
    /// <summary>
    /// Dereferences Worn, so it throws when no face is worn; the tests read it only after a face is
    /// on.
    /// </summary>
    SelfSkin Face => Worn(Faces).GetComponent<SelfSkin>();
    /// <summary>
    /// The tests check whether this file exists to tell whether a save actually happened.
    /// </summary>
    string DataFile => Path.Combine(folder, "Data.dat");

    void Put(int category, int id)
    {
        // Instantiate is given only an id, so the category has to be chosen by switching tabs
        // first.
        editor.NavigateAction(category);
        editor.Instantiate(id);
        Run(0.02);
    }

    /// <summary>
    /// A negative hair or accessory leaves that category empty; face, eyes and brows are always
    /// put, since a skin without eyes and brows can't be saved.
    /// </summary>
    void NewSkin(int face, int hair, int eyes, int brows, int accessory)
    {
        editor.NewSkin();
        // The first test finds Face 0 worn only after this run, so parts are put after it.
        Run(0.1);
        Put(Faces, face);
        if (hair >= 0) Put(Hairs, hair);
        Put(Eyes, eyes);
        Put(Brows, brows);
        if (accessory >= 0) Put(Accessories, accessory);
    }

    /// <summary>A free player's save: the save panel, then an ad.</summary>
    void Save()
    {
        editor.InstantiateSavingSkin();
        Run(0.1);
        // Argument 0 takes the ad; 1 opens Premium instead, as TheSavePanelOffersPremiumAndCloses
        // shows.
        gm.SaveCreatingSkin(0);
        // 1.2 outlasts the one-second ad reload described in the free-player test, so consecutive
        // Saves each find an ad.
        Run(1.2);
    }

    /// <summary>A round, a death and the continue for an ad.</summary>
    void PlayAndContinue()
    {
        gm.PressStart();
        // The round is ended right after it starts and the continue ad is taken; callers then
        // check that the round resumed and that no skin was saved.
        gm.GameOver();
        Run(0.1);
        gm.PressGameOverAds(0);
        Run(0.6);
    }

    /// <summary>
    /// The face preview is the first grandchild of a skin's element; tests compare it with the
    /// player by reference to see which saved skin is in play.
    /// </summary>
    GameObject FaceOf(int skin) => editor.skinsElements[skin].transform.GetChild(0).GetChild(0).gameObject;
    /// <summary>
    /// Finds the store button by name, and names keep the number a skin was saved with even after
    /// deletions, so Click(2) can address what is now the second skin.
    /// </summary>
    void Click(int element) => editor.skinsElementsStore.Single(e => e.name == "Element (" + element + ")").GetComponent<Button>().onClick.Invoke();

    [Test]
    public void TheEditorPutsPartsOnANewSkin()
    {
        Ready();
        gm.SettingsAction();
        editor.NewSkin();
        Assert.IsTrue(Shown("Skin Editor"));
        Assert.IsFalse(Shown("Settings"));
        // A new skin starts with the eyes slider at 0.85, the same scale the eyes get once put.
        Assert.AreEqual(0.85f, editor.eyesSlider.value);
        Run(0.1);
        Assert.AreEqual("Face 0", Worn(Faces).name);

        editor.NavigateAction(Hairs);
        Assert.IsTrue(editor.contents[Hairs].activeSelf && !editor.contents[Faces].activeSelf);
        Assert.AreSame(editor.contents[Hairs].transform, editor.scrollViewContent.content);
        Assert.AreEqual("Tab Selected", editor.navBtns[Hairs].sprite.name);
        Assert.AreEqual("Tab", editor.navBtns[Faces].sprite.name);
        Put(Hairs, 3);
        Put(Hairs, 5);
        Assert.AreEqual(1, Holder(Hairs).childCount);
        Assert.AreEqual("Hair 5", Worn(Hairs).name);
        Assert.AreEqual(new Vector3(0, 150, 0), Worn(Hairs).transform.localPosition);

        Put(Eyes, 1);
        Assert.IsTrue(Shown("Eyes Size"));
        Assert.AreEqual(0.85f, Worn(Eyes).transform.localScale.x);
        // The eyes follow the worn face: after Face 4 replaces Face 0 below, they sit at the new
        // face's eyes position.
        Assert.AreEqual(Face.eyesPosition, Worn(Eyes).transform.localPosition);
        // Moving the slider rescales the worn eyes and records the scale on the face, where it is
        // kept with the skin.
        editor.eyesSlider.value = 0.5f;
        Assert.AreEqual(0.5f, Worn(Eyes).transform.localScale.x);
        Assert.AreEqual(0.5f, Face.eyesScale);
        Put(Brows, 2);
        Assert.IsTrue(Shown("Brows Size"));
        Assert.AreEqual(Face.eyesbrowPosition, Worn(Brows).transform.localPosition);

        Put(Faces, 4);
        Assert.AreEqual("Face 4", Worn(Faces).name);
        Assert.AreEqual(Face.eyesPosition, Worn(Eyes).transform.localPosition);

        // Kept before cancelling so the test can check the edited skin is destroyed; Unity's
        // overloaded equality makes a destroyed object compare equal to null.
        var skin = Holder(Faces).parent.gameObject;
        editor.CancelSkin();
        Run(0.02);
        Assert.IsFalse(Shown("Skin Editor"));
        Assert.IsTrue(Shown("Settings"));
        Assert.IsTrue(skin == null);
    }

    [Test]
    public void HairAndAccessoriesAreToggles()
    {
        Ready();
        NewSkin(0, 3, 1, 1, -1);
        // The hair is hidden, not removed, while accessory 0 is worn, and shown again once the
        // accessory is taken off.
        Put(Accessories, 0);
        Assert.IsFalse(Worn(Hairs).GetComponent<Image>().enabled);
        // Putting the same accessory or hair id again takes it off, while putting the same face
        // again keeps it.
        Put(Accessories, 0);
        Assert.IsNull(Worn(Accessories));
        Assert.IsTrue(Worn(Hairs).GetComponent<Image>().enabled);
        Put(Hairs, 3);
        Assert.IsNull(Worn(Hairs));
        Put(Faces, 2);
        Put(Faces, 2);
        Assert.AreEqual("Face 2", Worn(Faces).name);
    }

    [Test]
    public void HatsAndHairWidthFollowTheirIds()
    {
        Ready();
        // Accessory 2 hides the hair and accessory 3 doesn't, but both sit at the face's hat
        // position.
        NewSkin(0, 3, 1, 1, 2);
        Assert.IsFalse(Worn(Hairs).GetComponent<Image>().enabled);
        Assert.AreEqual(Face.hatPosition, Worn(Accessories).transform.localPosition);
        Put(Accessories, 3);
        Assert.IsTrue(Worn(Hairs).GetComponent<Image>().enabled);
        Assert.AreEqual(Face.hatPosition, Worn(Accessories).transform.localPosition);
        Put(Hairs, 3);
        // With hair 3 under accessory 3 the hat is lowered by 150 from the hat position; accessory
        // 5 with the same hair is not lowered.
        Assert.AreEqual(Face.hatPosition - new Vector3(0, 150, 0), Worn(Accessories).transform.localPosition);
        Put(Accessories, 5);
        Assert.AreEqual(Face.hatPosition, Worn(Accessories).transform.localPosition);

        // Width depends on both ids: hair 10 is 620 wide on faces 0 and 11 but 400 on face 5, and
        // hair 9 is 400 on face 11.
        Put(Hairs, 10);
        Assert.AreEqual(620, Worn(Hairs).GetComponent<RectTransform>().sizeDelta.x);
        Put(Faces, 5);
        Assert.AreEqual(400, Worn(Hairs).GetComponent<RectTransform>().sizeDelta.x);
        Put(Faces, 11);
        Assert.AreEqual(620, Worn(Hairs).GetComponent<RectTransform>().sizeDelta.x);
        Put(Hairs, 9);
        Assert.AreEqual(400, Worn(Hairs).GetComponent<RectTransform>().sizeDelta.x);

        // Accessories 6, 7 and 8 go to the face's glasses, mustache and beard positions.
        Put(Accessories, 6);
        Assert.AreEqual(Face.glassPosition, Worn(Accessories).transform.localPosition);
        Put(Accessories, 7);
        Assert.AreEqual(Face.mustachePosition, Worn(Accessories).transform.localPosition);
        Put(Accessories, 8);
        Assert.AreEqual(Face.beardPosition, Worn(Accessories).transform.localPosition);
    }

    [Test]
    public void ASkinNeedsEyesAndBrowsToBeSaved()
    {
        Ready();
        editor.NewSkin();
        Run(0.1);
        // Only eyes are put, no brows: the save is refused with a message that is gone 1.1 later,
        // and no file is written.
        Put(Eyes, 1);
        editor.InstantiateSavingSkin();
        Run(0.1);
        Assert.IsTrue(Shown("Fail Message"));
        Assert.IsFalse(Shown("Save Panel"));
        Run(1.1);
        Assert.IsFalse(Shown("Fail Message"));
        Assert.IsFalse(File.Exists(DataFile));
    }

    [Test]
    public void AFreePlayerSavesForAnAdAndTheSkinIsSaved()
    {
        Ready();
        gm.SettingsAction();
        NewSkin(3, 4, 1, 2, 8);
        editor.InstantiateSavingSkin();
        Run(0.1);
        Assert.IsTrue(Shown("Save Panel"));
        gm.SaveCreatingSkin(0);
        Run(0.1);
        Assert.AreEqual(1, Count("AdMob rewarded video shown"));
        Assert.IsFalse(Shown("Save Panel") || Shown("Skin Editor"));
        Assert.IsTrue(File.Exists(DataFile));
        // Saving counts the skin and sets skinType to 1, and the new skin becomes the player.
        Assert.AreEqual(1, PlayerPrefs.GetInt("skinsCount"));
        Assert.AreEqual(1, PlayerPrefs.GetInt("skinType"));
        Assert.AreSame(FaceOf(0), gm.player);
        Assert.IsTrue(Shown("Element (0)"));

        // The rewarded video reloads a second later; meanwhile AppLovin's interstitial saves.
        NewSkin(5, -1, 2, 3, -1);
        editor.InstantiateSavingSkin();
        Run(0.1);
        gm.SaveCreatingSkin(0);
        Run(0.1);
        Assert.AreEqual(1, Count("AppLovin interstitial shown"));
        Assert.AreEqual(2, PlayerPrefs.GetInt("skinsCount"));
        Assert.IsTrue(Shown("Element (1)"));
        Assert.AreSame(FaceOf(0), gm.player);
        // The first skin stays chosen after the second save; only its store button's image is
        // enabled until Click(1).
        Assert.IsTrue(editor.skinsElementsStore[0].GetComponent<Image>().enabled);
        Assert.IsFalse(editor.skinsElementsStore[1].GetComponent<Image>().enabled);
        Click(1);
        Assert.AreSame(FaceOf(1), gm.player);

        // Before the ads have loaded nothing saves, and the continue ad that loads later resumes the
        // round and saves nothing.
        Start();
        Run(3.1);
        gm.SettingsAction();
        NewSkin(1, -1, 1, 1, -1);
        editor.InstantiateSavingSkin();
        Run(0.1);
        gm.SaveCreatingSkin(0);
        // Taking the ad then shows No Ads instead of saving.
        Assert.IsTrue(Shown("No Ads"));
        editor.CancelSkin();
        gm.CloseSettingsAction();
        Run(1);
        PlayAndContinue();
        // The continue is served by the interstitial, the second shown in this test, and
        // skinsCount stays at 2.
        Assert.AreEqual(2, Count("AppLovin interstitial shown"));
        Assert.AreEqual(1, gm.gameStatus);
        Assert.AreEqual(2, PlayerPrefs.GetInt("skinsCount"));
    }

    [Test]
    public void TheSavePanelOffersPremiumAndCloses()
    {
        Ready();
        NewSkin(0, -1, 1, 1, -1);
        editor.InstantiateSavingSkin();
        Run(0.1);
        gm.SaveCreatingSkin(1);
        Assert.IsTrue(Shown("Premium") && Shown("Close Premium"));
        editor.CloseSavingSkin();
        Assert.IsFalse(Shown("Save Panel"));
        Assert.IsFalse(File.Exists(DataFile));

        // Offline, opening the save panel shows No Ads instead of the panel.
        Online(false);
        editor.InstantiateSavingSkin();
        Run(0.1);
        Assert.IsTrue(Shown("No Ads"));
        Assert.IsFalse(Shown("Save Panel"));
        Run(1);

        // Premium left without subscribing: a continue ad later resumes the round and saves nothing.
        Online(true);
        gm.ClosePremiumAction();
        editor.CancelSkin();
        PlayAndContinue();
        Assert.AreEqual(1, gm.gameStatus);
        Assert.IsFalse(File.Exists(DataFile));
    }

    [Test]
    public void ASubscribersSkinIsSavedAtOnce()
    {
        // Set before Ready; with it, InstantiateSavingSkin saves with no panel, ad or run in
        // between.
        PlayerPrefs.SetInt("subscribe", 1);
        Ready();
        NewSkin(0, -1, 1, 1, -1);
        editor.InstantiateSavingSkin();
        Assert.AreEqual(1, PlayerPrefs.GetInt("skinsCount"));
        Assert.AreEqual(1, editor.skins.Count);
    }

    [Test]
    public void SavedSkinsComeBackAtTheNextStart()
    {
        Ready();
        // Each skin as it was saved: the next NewSkin's slider reset must not change it.
        var saved = new List<string>();
        NewSkin(3, 4, 1, 2, 8);
        // Values other than the 0.85 default make a lost scale on reload show up in the
        // comparison.
        editor.eyesSlider.value = 0.6f;
        editor.eyesbrowSlider.value = 0.7f;
        Save();
        saved.Add(Describe(editor.skins[0]));
        NewSkin(11, 10, 2, 3, 4);
        Save();
        saved.Add(Describe(editor.skins[1]));
        NewSkin(5, -1, 0, 0, 9);
        Save();
        saved.Add(Describe(editor.skins[2]));
        // The third skin is chosen so the test can check the choice survives a restart.
        Click(2);

        Start();
        Run(5);
        Assert.AreEqual(saved, editor.skins.Select(Describe).ToList());
        Assert.AreEqual(new[] { "Element (0)", "Element (1)", "Element (2)" }, editor.skinsElementsStore.Select(e => e.name));
        // skinsStatus marks the chosen skin with 1 and the others with 0.
        Assert.AreEqual(new[] { 0, 0, 1 }, editor.skinsStatus);
        Assert.AreSame(FaceOf(2), gm.player);
        // Reset by hand to check that clicking a skin sets skinType back to 1.
        PlayerPrefs.SetInt("skinType", 0);
        Click(0);
        Assert.AreSame(FaceOf(0), gm.player);
        Assert.AreEqual(1, PlayerPrefs.GetInt("skinType"));
        Assert.IsTrue(editor.skinsElementsStore[0].GetComponent<Image>().enabled);
        Assert.IsFalse(editor.skinsElementsStore[2].GetComponent<Image>().enabled);
        Assert.IsTrue(editor.skinsElements[0].activeSelf && !editor.skinsElements[2].activeSelf);

        // A save after the start writes the loaded skins with the sizes they came with.
        NewSkin(1, -1, 1, 1, -1);
        Save();
        Start();
        Run(5);
        // Only the first three are compared; the fourth is the skin just saved.
        Assert.AreEqual(saved, editor.skins.Take(3).Select(Describe).ToList());
    }

    static string Describe(CreateSkin.SkinStructure s)
    {
        // An absent part is a dash; a part is its id, local position and x scale, so a change in
        // any of them breaks the comparison.
        string Part(GameObject o) => o == null ? "-" : o.GetComponent<SelfSkin>().id + "@" + o.transform.localPosition + "x" + o.transform.localScale.x;
        // A new skin's face sits 50 to the left in play, a loaded one doesn't: the face is compared by id.
        return string.Join(" ", s.face.GetComponent<SelfSkin>().id, Part(s.hairs), Part(s.eyes), Part(s.eyesbrow), Part(s.accessories));
    }

    [Test]
    public void DoneKeepsTheChosenTab()
    {
        Ready();
        NewSkin(2, -1, 1, 1, -1);
        Save();
        gm.SettingsAction();
        // Tab 1 with Done sets skinType 0 and makes the first entry of Skins the player; tab 0
        // with Done goes back to the saved skin.
        gm.SwitchSkins(1);
        gm.DoneSkinAction();
        Assert.AreEqual(0, PlayerPrefs.GetInt("skinType"));
        Assert.AreSame(gm.Skins[0], gm.player);
        gm.SwitchSkins(0);
        gm.DoneSkinAction();
        Assert.AreEqual(1, PlayerPrefs.GetInt("skinType"));
        Assert.AreSame(FaceOf(0), gm.player);
    }

    [Test]
    public void DeletingASkinKeepsTheOthersInOrderAndTheirButtons()
    {
        Ready();
        for (int face = 1; face <= 3; face++)
        {
            NewSkin(face, -1, 1, 1, -1);
            Save();
        }
        Click(1);
        // With Element (1) chosen, deleting index 0 leaves faces 1 and 3 in order, the buttons
        // keep their old names, and the first remaining skin is the player.
        editor.DeleteSkin(0);
        Run(0.02);
        Assert.AreEqual(new[] { 1, 3 }, editor.skins.Select(s => s.face.GetComponent<SelfSkin>().id));
        Assert.AreEqual(new[] { 1, 3 }, editor.skinsElements.Select(e => e.transform.GetChild(0).GetChild(0).GetComponent<SelfSkin>().id));
        Assert.AreEqual(new[] { "Element (0)", "Element (2)" }, editor.skinsElementsStore.Select(e => e.name));
        Assert.AreEqual(new[] { 1, 0 }, editor.skinsStatus);
        Assert.AreEqual(2, PlayerPrefs.GetInt("skinsCount"));
        Assert.AreSame(FaceOf(0), gm.player);
        Click(2);
        Assert.AreSame(FaceOf(1), gm.player);

        Start();
        Run(5);
        Assert.AreEqual(new[] { 1, 3 }, editor.skins.Select(s => s.face.GetComponent<SelfSkin>().id));

        // Deleting both remaining skins leaves none, sets skinType to 0 and makes the first entry
        // of Skins the player.
        editor.DeleteSkin(0);
        editor.DeleteSkin(0);
        Run(0.02);
        Assert.AreEqual(0, editor.skins.Count);
        Assert.AreEqual(0, PlayerPrefs.GetInt("skinType"));
        Assert.AreSame(gm.Skins[0], gm.player);
    }

    [Test]
    public void ASaveFileOfAnotherTypeIsRefused()
    {
        // A list of strings is serialized where skins are expected, and skinsCount is set to 1 so
        // that the file is read at start.
        using (var file = File.Create(DataFile)) new BinaryFormatter().Serialize(file, new List<string> { "not a skin" });
        PlayerPrefs.SetInt("skinsCount", 1);
        Start();
        Run(0.1);
        // Loading records exactly one error, a SerializationException, which is then cleared, and
        // no skins are loaded.
        Assert.IsInstanceOf<SerializationException>(EngineHost.Errors.Single());
        EngineHost.Errors.Clear();
        Assert.AreEqual(0, editor.skins.Count);
    }
}
