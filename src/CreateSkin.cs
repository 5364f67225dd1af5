/*
 * Builds layered avatar skins from part prefabs, keeps each finished one as a hidden play object
 * with a matching store button, and saves them to a binary file plus PlayerPrefs. NewSkin opens
 * the editor with an empty skin, NavigateAction picks the part tab, and Instantiate places or
 * toggles a part, with InstantiateFunc fitting the other parts to the face again.
 * InstantiateSavingSkin requires eyes and eyebrows and, without a subscription, a connectivity
 * check before saving. SaveSkin merges the part holders under the face, registers the skin and
 * rewrites the file; LoadSkins rebuilds the same objects at Start, and LoadSelectSkin restores the
 * selection half a second later. The skins, skinsStatus, skinsElements and skinsElementsStore
 * lists stay index-aligned, and the selection is also kept in the PlayerPrefs keys skinsCount,
 * mySkinStatus plus index, and skinType, which GameManager shares.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System;
using System.IO;
using UnityEngine.Networking;

public class CreateSkin : MonoBehaviour
{

    /// <summary>
    /// GameManager on the same GameObject, fetched in Start; it supplies the subscription state and
    /// UI objects, and receives the player reference that SelectSkin sets.
    /// </summary>
    GameManager gameManager;

    [Header("Navigation")]
    [Space(10)]
    public GameObject[] contents; //0-Faces, 1-Hairs, 2-Eyes, 3-Eyesbrows, 4-Accessories

    [Header("Enable/Disable")]
    public GameObject[] disableObjs;
    public GameObject[] enableObjs;

    //All current created skins
    [Header("All current created skins")]
    [Space(10)]
    public List<SkinStructure> skins = new List<SkinStructure>();
    /// <summary>
    /// 1 marks the selected skin and 0 any other; SelectSkin acts only on these two values.
    /// Mirrored in PlayerPrefs as mySkinStatus plus the index.
    /// </summary>
    public List<int> skinsStatus = new List<int>();
    /// <summary>
    /// Full-size skin objects under skinsParentPlay; after SelectSkin only the chosen one is
    /// active.
    /// </summary>
    public List<GameObject> skinsElements = new List<GameObject>();
    /// <summary>
    /// Store buttons under skinsStoreParent; an enabled Image marks the selected one, and each
    /// click calls SelectSkin with that button's index.
    /// </summary>
    public List<GameObject> skinsElementsStore = new List<GameObject>();

    [Header("ScrollViewContent")]
    public ScrollRect scrollViewContent;

    [Header("Prefabs")]
    public GameObject[] facesPrfbs;
    public GameObject[] hairsPrfbs;
    public GameObject[] eyesPrfbs;
    public GameObject[] eyesbrowPrfbs;
    public GameObject[] accessoriesPrfbs;
    [Space(10)]
    public GameObject skinPrfb;
    /// <summary>
    /// The skin being edited between NewSkin and SaveSkin or CancelSkin.
    /// </summary>
    GameObject currentSkin;
    /// <summary>
    /// Store button prefab: its root carries the Button and Image, and child 0 receives the small
    /// copy of the skin.
    /// </summary>
    public GameObject skinStorePrfb;

    [Space(10)]
    public Slider eyesSlider;
    public Slider eyesbrowSlider;

    //Skin structure which is going to be created
    [System.Serializable]
    public class SkinStructure
    {
        public GameObject face;
        public GameObject hairs;
        public GameObject eyes;
        public GameObject eyesbrow;
        public GameObject accessories;
    }
    /// <summary>
    /// Parts chosen for currentSkin; NewSkin replaces it with a fresh instance and SaveSkin appends
    /// it to skins.
    /// </summary>
    SkinStructure currentSkinStructure;

    [Header("Play")]
    [Space(10)]
    public Transform skinsParent;
    public Transform skinsParentPlay;
    public Transform skinsStoreParent;

    /// <summary>
    /// The open part tab, set by NavigateAction; Instantiate reads it to choose both the prefab
    /// array and the holder.
    /// </summary>
    int navId;

    /// <summary>
    /// Update keeps this as the last child of skinsStoreParent.
    /// </summary>
    public Transform lastSibling;

    [Header("Fail Message")]
    [Space(10)]
    public GameObject failMessage;

    [Header("Navigation Buttons")]
    public Image[] navBtns;
    /// <summary>
    /// Sprite 0 marks the active tab button, sprite 1 the others.
    /// </summary>
    public Sprite[] navBtnsSprites;

    [Header("Create Right Panel")]
    public GameObject[] rightNav;

    [Header("Saving system")]
    public GameObject savePanel;
    public GameObject saveBlackPanel;
    public Button saveBtn;

    [HideInInspector]
    public int oldId;
    [HideInInspector]
    public int doneId;

    /// <summary>
    /// LoadSkins runs first so the lists are filled before LoadSelectSkin, which Invoke delays by
    /// half a second and calls by its name string.
    /// </summary>
    void Start()
    {
        gameManager = GetComponent<GameManager>();

        //Load Skins
        LoadSkins();
        Invoke("LoadSelectSkin", 0.5f);
    }

    /// <summary>
    /// Each frame, while the store holds more than one child, lastSibling is shown and moved to the
    /// end so newly added store elements stay ahead of it; otherwise it is hidden.
    /// </summary>
    void Update()
    {
        if (skinsStoreParent.childCount > 1)
        {
            if (!lastSibling.gameObject.activeSelf)
            {
                lastSibling.gameObject.SetActive(true);
            }

            if (lastSibling.GetSiblingIndex() <= skinsStoreParent.childCount - 1)
            {
                lastSibling.SetAsLastSibling();
            }
        }
        else
        {
            if (lastSibling.gameObject.activeSelf)
            {
                lastSibling.gameObject.SetActive(false);
            }
        }
    }

    //SKIN TYPE (CREATE)
    public void NewSkin()
    {
        // Switches the screen to the editor, then builds an empty skin from skinPrfb matched to
        // skinsParent's position and size.
        for (int i = 0; i < disableObjs.Length; i++)
        {
            disableObjs[i].SetActive(false);
        }

        for (int i = 0; i < enableObjs.Length; i++)
        {
            enableObjs[i].SetActive(true);
        }

        GameObject skin = Instantiate(skinPrfb);
        skin.transform.SetParent(skinsParent);
        skin.transform.position = skinsParent.transform.position;
        skin.transform.localScale = Vector2.one;
        skin.GetComponent<RectTransform>().sizeDelta = skinsParent.GetComponent<RectTransform>().sizeDelta;
        currentSkin = skin;

        navId = 0;

        // The delayed call runs after this method returns, so face 0 lands in the
        // currentSkinStructure created below; a face has to exist first because eyes, eyebrows and
        // hats are positioned from its SelfSkin.
        Invoke("InvokeInstantiate", 0.05f);
        NavigateAction(0);

        for (int i = 0; i < rightNav.Length; i++)
        {
            rightNav[i].SetActive(false);
        }

        currentSkinStructure = new SkinStructure();

        eyesSlider.value = 0.85f;
        eyesbrowSlider.value = 0.85f;
    }

    /// <summary>
    /// Invoke target that places prefab 0 of the current tab, which is the faces tab right after
    /// NewSkin unless the tab changes within 0.05 s.
    /// </summary>
    void InvokeInstantiate()
    {
        Instantiate(0);
    }

    /// <summary>
    /// Undoes NewSkin's screen switch and discards the edited skin; the structure's fields are
    /// cleared so no destroyed part stays referenced.
    /// </summary>
    public void CancelSkin()
    {
        for (int i = 0; i < disableObjs.Length; i++)
        {
            disableObjs[i].SetActive(true);
        }

        for (int i = 0; i < enableObjs.Length; i++)
        {
            enableObjs[i].SetActive(false);
        }

        Destroy(currentSkin);

        currentSkinStructure.face = null;
        currentSkinStructure.hairs = null;
        currentSkinStructure.eyes = null;
        currentSkinStructure.eyesbrow = null;
        currentSkinStructure.accessories = null;
    }

    /// <summary>
    /// id indexes both contents and navBtns and must be in range for each; the scroll rect is
    /// pointed at the shown list so it scrolls that one.
    /// </summary>
    public void NavigateAction(int id)
    {
        for (int i = 0; i < contents.Length; i++)
        {
            contents[i].SetActive(false);
        }

        contents[id].SetActive(true);

        scrollViewContent.content = contents[id].GetComponent<RectTransform>();

        for (int i = 0; i < navBtns.Length; i++)
        {
            navBtns[i].sprite = navBtnsSprites[1];
        }

        navId = id;
        navBtns[id].sprite = navBtnsSprites[0];
    }

    /// <summary>
    /// Called with a prefab index from the open tab's list; the tab index also serves as the holder
    /// index. Tab values outside 0 to 4 do nothing. A call with an int argument resolves to this
    /// method rather than Object.Instantiate.
    /// </summary>
    public void Instantiate(int id)
    {
        switch (navId)
        {
            case 0:
                InstantiateCheck(navId, id, 0, facesPrfbs[id]);
                break;
            case 1:
                InstantiateCheck(navId, id, 1, hairsPrfbs[id]);
                break;
            case 2:
                InstantiateCheck(navId, id, 2, eyesPrfbs[id]);
                rightNav[0].SetActive(true);
                break;
            case 3:
                InstantiateCheck(navId, id, 3, eyesbrowPrfbs[id]);
                rightNav[1].SetActive(true);
                break;
            case 4:
                InstantiateCheck(navId, id, 4, accessoriesPrfbs[id]);
                break;
        }
    }

    /// <summary>
    /// For hairs and accessories, choosing the part already worn removes it; every other case goes
    /// to InstantiateFunc. Names can be compared because InstantiateFunc renames each copy to its
    /// prefab's name.
    /// </summary>
    void InstantiateCheck(int navId, int id, int childIndex, GameObject objPrfb)
    {
        if (navId == 1 || navId == 4)
        {
            if (currentSkin.transform.GetChild(childIndex).transform.childCount > 0)
            {
                if (objPrfb.gameObject.name == currentSkin.transform.GetChild(childIndex).transform.GetChild(0).gameObject.name)
                {
                    Destroy(currentSkin.transform.GetChild(childIndex).transform.GetChild(0).gameObject);

                    switch (navId)
                    {
                        case 1:
                            currentSkinStructure.hairs = null;

                            // After hair removal a hat is placed again from the face's
                            // hatPosition; with hairs now null, hats 3, 4, 7, 8 and 9 end 150
                            // units lower, so a hatPosition of (0, 400, 0) gives (0, 250, 0) for
                            // them.
                            if (currentSkinStructure.accessories != null && currentSkinStructure.accessories.GetComponent<SelfSkin>().accessories == SelfSkin.Accessories.Hat)
                            {
                                currentSkinStructure.accessories.transform.localPosition = currentSkinStructure.face.GetComponent<SelfSkin>().hatPosition; //Up

                                int accessoriesId = currentSkinStructure.accessories.GetComponent<SelfSkin>().id;

                                if (accessoriesId == 0 || accessoriesId == 1 || accessoriesId == 2 || accessoriesId == 5 || accessoriesId == 10)
                                {
                                    if (currentSkinStructure.hairs != null)
                                    {
                                        currentSkinStructure.hairs.GetComponent<Image>().enabled = false; //No hairs (back)
                                    }
                                }
                                else
                                {
                                    if (currentSkinStructure.hairs != null)
                                    {
                                        currentSkinStructure.hairs.GetComponent<Image>().enabled = true; //Itt hairs (back)
                                    }
                                }

                                if (currentSkinStructure.hairs != null)
                                {
                                    currentSkinStructure.accessories.transform.localPosition = currentSkinStructure.face.GetComponent<SelfSkin>().hatPosition;
                                }
                                else
                                {
                                    if (accessoriesId == 3 || accessoriesId == 4 || accessoriesId == 7 || accessoriesId == 8 || accessoriesId == 9)
                                    {
                                        currentSkinStructure.accessories.transform.localPosition = currentSkinStructure.face.GetComponent<SelfSkin>().hatPosition - new Vector3(0, 150, 0); //Down
                                    }
                                    else
                                    {
                                        currentSkinStructure.accessories.transform.localPosition = currentSkinStructure.face.GetComponent<SelfSkin>().hatPosition; //Up
                                    }
                                }
                            }
                            break;
                        case 4:
                            // With the accessory gone, the first hair under holder 1 has its Image
                            // shown again.
                            currentSkinStructure.accessories = null;
                            if (currentSkin.transform.GetChild(1).transform.childCount > 0)
                            {
                                currentSkin.transform.GetChild(1).transform.GetChild(0).GetComponent<Image>().enabled = true; //Itt hairs (back)
                            }
                            break;
                    }
                }
                else
                {
                    InstantiateFunc(navId, id, navId, objPrfb);
                }
            }
            else
            {
                InstantiateFunc(navId, id, navId, objPrfb);
            }
        }
        else
        {
            InstantiateFunc(navId, id, navId, objPrfb);
        }
    }

    /// <summary>
    /// Places a copy of the prefab in holder childIndex and records it, then fits hair width and
    /// the positions of eyes, eyebrows and accessory to the current face, so changing the face
    /// moves the parts already worn.
    /// </summary>
    void InstantiateFunc(int navId, int id, int childIndex, GameObject objPrfb)
    {
        //Check if same skin is on the same childindex object
        for (int i = 0; i < currentSkin.transform.GetChild(childIndex).transform.childCount; i++)
        {
            // A child with the prefab's name stops the method; other children are destroyed.
            // Destroy waits until the end of the frame, so childCount and the indexes stay fixed
            // during this loop.
            if (objPrfb.gameObject.name == currentSkin.transform.GetChild(childIndex).transform.GetChild(i).gameObject.name)
            {
                return;
            }

            Destroy(currentSkin.transform.GetChild(childIndex).transform.GetChild(i).gameObject);
        }
        //---

        //If its ok then instantiate
        GameObject obj = Instantiate(objPrfb);

        // Without this the copy's name would carry Unity's (Clone) suffix, and the name checks
        // here and in InstantiateCheck would not match.
        obj.name = objPrfb.name;
        // worldPositionStays false keeps the prefab's local values under the new parent.
        obj.transform.SetParent(currentSkin.transform.GetChild(childIndex).transform, false);

        //Faces
        switch (navId)
        {
            case 0:
                currentSkinStructure.face = obj;
                obj.transform.localPosition = new Vector3(); //localPosition
                // The face animator stays off while editing; SaveSkin turns it back on.
                obj.GetComponent<Animator>().enabled = false;
                obj.transform.localScale = new Vector3(1f, 1f, 1f);
                break;
            case 1:
                currentSkinStructure.hairs = obj;
                obj.transform.localPosition = obj.GetComponent<SelfSkin>().position; //localPosition
                obj.transform.localScale = new Vector3(1f, 1f, 1f);
                break;
            case 2:
                currentSkinStructure.eyes = obj;
                // Eyes and eyebrows take their position from the face, so a face must already be
                // placed.
                obj.transform.localPosition = currentSkinStructure.face.GetComponent<SelfSkin>().eyesPosition; //localPosition

                //Size change because of slider eyes
                var eyesSize = eyesSlider.value;
                obj.transform.localScale = new Vector2(eyesSize, eyesSize);
                // Stored on the face's SelfSkin, which is where SaveSkin reads eyesSize.
                currentSkinStructure.face.GetComponent<SelfSkin>().eyesScale = eyesSize;
                break;
            case 3:
                currentSkinStructure.eyesbrow = obj;
                obj.transform.localPosition = currentSkinStructure.face.GetComponent<SelfSkin>().eyesbrowPosition; //localPosition

                //Size change because of slider eyesbrow
                var eyesbrowSize = eyesbrowSlider.value;
                obj.transform.localScale = new Vector2(eyesbrowSize, eyesbrowSize);
                currentSkinStructure.face.GetComponent<SelfSkin>().eyesbrowScale = eyesbrowSize;
                break;
            case 4:
                currentSkinStructure.accessories = obj;
                // Only hats are positioned here; the other accessory types are placed in the
                // position fix below.
                if (currentSkinStructure.accessories.GetComponent<SelfSkin>().accessories == SelfSkin.Accessories.Hat)
                {
                    obj.transform.localPosition = currentSkinStructure.face.GetComponent<SelfSkin>().hatPosition; //localPosition
                }
                break;
        }
        //---

        //Rotation fix
        for (int i = 0; i < currentSkin.transform.GetChild(1).transform.childCount; i++)
        {
            if (currentSkin.transform.GetChild(1).transform.GetChild(i).gameObject != null && currentSkin.transform.GetChild(1).transform.childCount > 0)
            {
                // Hair width switches between the SelfSkin.sizeDeltaX base and base plus 220:
                // faces with id 0 or above 10 widen hairs with id above 9, and faces 1 to 10
                // restore the base. With a base of 300, hair 11 on face 12 goes from 300 to 520,
                // and moving to face 3 brings it back to 300. The comparisons make a repeated pass
                // change nothing, so running once per child in the holder does no harm.
                var sizeDeltaX1 = currentSkinStructure.hairs.gameObject.GetComponent<RectTransform>().sizeDelta.x;
                var sizeDeltaX2 = currentSkinStructure.hairs.gameObject.GetComponent<SelfSkin>().sizeDeltaX;
                var sizeDeltaY = currentSkinStructure.hairs.gameObject.GetComponent<RectTransform>().sizeDelta.y;

                if (currentSkinStructure.face.GetComponent<SelfSkin>().id == 0 || currentSkinStructure.face.GetComponent<SelfSkin>().id > 10)
                {
                    if ((int)sizeDeltaX1 == (int)sizeDeltaX2 && currentSkinStructure.hairs.GetComponent<SelfSkin>().id > 9)
                    {
                        currentSkinStructure.hairs.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(sizeDeltaX1 + 220, sizeDeltaY);
                    }
                }
                else if (currentSkinStructure.face.GetComponent<SelfSkin>().id >= 1 && currentSkinStructure.face.GetComponent<SelfSkin>().id <= 10)
                {
                    if ((int)sizeDeltaX1 != (int)sizeDeltaX2)
                    {
                        currentSkinStructure.hairs.GetComponent<RectTransform>().sizeDelta = new Vector2(sizeDeltaX1 - 220, sizeDeltaY);
                    }
                }
            }
        }
        //---

        //Eyes, Eyesbrow & Accessories position fix 
        if (currentSkinStructure.eyes != null)
        {
            currentSkinStructure.eyes.transform.localPosition = currentSkinStructure.face.GetComponent<SelfSkin>().eyesPosition;
        }

        if (currentSkinStructure.eyesbrow != null)
        {
            currentSkinStructure.eyesbrow.transform.localPosition = currentSkinStructure.face.GetComponent<SelfSkin>().eyesbrowPosition;
        }

        // Hats 0, 1, 2, 5 and 10 hide the hair Image and other hats show it; with no hair, hats 3,
        // 4, 7, 8 and 9 sit 150 units below hatPosition. Glasses, mustaches and beards take their
        // own face position and show the hair again. Type Other stays where it was placed.
        if (currentSkinStructure.accessories != null)
        {
            if (currentSkinStructure.accessories.GetComponent<SelfSkin>().accessories == SelfSkin.Accessories.Hat)
            {
                currentSkinStructure.accessories.transform.localPosition = currentSkinStructure.face.GetComponent<SelfSkin>().hatPosition;

                int accessoriesId = currentSkinStructure.accessories.GetComponent<SelfSkin>().id;

                if (accessoriesId == 0 || accessoriesId == 1 || accessoriesId == 2 || accessoriesId == 5 || accessoriesId == 10)
                {
                    if (currentSkinStructure.hairs != null)
                    {
                        // SaveSkin writes -1 for a hair whose Image is disabled, so a hair hidden
                        // here is saved as no hair.
                        currentSkinStructure.hairs.GetComponent<Image>().enabled = false; //No hairs (back)
                    }
                }
                else
                {
                    if (currentSkinStructure.hairs != null)
                    {
                        currentSkinStructure.hairs.GetComponent<Image>().enabled = true; //Itt hairs (back)
                    }
                }

                if (currentSkinStructure.hairs != null)
                {
                    currentSkinStructure.accessories.transform.localPosition = currentSkinStructure.face.GetComponent<SelfSkin>().hatPosition; //Up
                }
                else
                {
                    if (accessoriesId == 3 || accessoriesId == 4 || accessoriesId == 7 || accessoriesId == 8 || accessoriesId == 9)
                    {
                        currentSkinStructure.accessories.transform.localPosition = currentSkinStructure.face.GetComponent<SelfSkin>().hatPosition - new Vector3(0, 150, 0); //Down
                    }
                    else
                    {
                        currentSkinStructure.accessories.transform.localPosition = currentSkinStructure.face.GetComponent<SelfSkin>().hatPosition; //Up
                    }
                }
            }

            if (currentSkinStructure.accessories.GetComponent<SelfSkin>().accessories == SelfSkin.Accessories.Glass)
            {
                currentSkinStructure.accessories.transform.localPosition = currentSkinStructure.face.GetComponent<SelfSkin>().glassPosition; //localPosition
                if (currentSkinStructure.hairs != null)
                {
                    currentSkinStructure.hairs.GetComponent<Image>().enabled = true;
                }
            }

            if (currentSkinStructure.accessories.GetComponent<SelfSkin>().accessories == SelfSkin.Accessories.Mustache)
            {
                currentSkinStructure.accessories.transform.localPosition = currentSkinStructure.face.GetComponent<SelfSkin>().mustachePosition; //localPosition
                if (currentSkinStructure.hairs != null)
                {
                    currentSkinStructure.hairs.GetComponent<Image>().enabled = true;
                }
            }

            if (currentSkinStructure.accessories.GetComponent<SelfSkin>().accessories == SelfSkin.Accessories.Beard)
            {
                currentSkinStructure.accessories.transform.localPosition = currentSkinStructure.face.GetComponent<SelfSkin>().beardPosition; //localPosition
                if (currentSkinStructure.hairs != null)
                {
                    currentSkinStructure.hairs.GetComponent<Image>().enabled = true;
                }
            }
        }
    }

    /// <summary>
    /// Slider callback, 0 for eyes and 1 for eyebrows. It scales the placed part and records the
    /// value on the face for saving; with no part placed, the slider value only takes effect at the
    /// next placement.
    /// </summary>
    public void SliderOnValueChanged(int id)
    {
        switch (id)
        {
            case 0:
                if (currentSkinStructure.eyes != null)
                {
                    currentSkinStructure.eyes.transform.localScale = new Vector2(eyesSlider.value, eyesSlider.value);
                    currentSkinStructure.face.GetComponent<SelfSkin>().eyesScale = eyesSlider.value;
                }
                break;
            case 1:
                if (currentSkinStructure.eyesbrow != null)
                {
                    currentSkinStructure.eyesbrow.transform.localScale = new Vector2(eyesbrowSlider.value, eyesbrowSlider.value);
                    currentSkinStructure.face.GetComponent<SelfSkin>().eyesbrowScale = eyesbrowSlider.value;
                }
                break;
        }
    }

    /// <summary>
    /// Called by name through Invoke from InstantiateSavingSkin.
    /// </summary>
    void CloseFailMessage()
    {
        failMessage.SetActive(false);
    }

    /// <summary>
    /// Without eyes or eyebrows the fail message shows for 1.15 s; repeated taps while it is
    /// visible schedule no extra close.
    /// </summary>
    public void InstantiateSavingSkin()
    {
        if (currentSkinStructure.eyes == null || currentSkinStructure.eyesbrow == null)
        {
            if (!failMessage.activeSelf)
            {
                failMessage.SetActive(true);
                Invoke("CloseFailMessage", 1.15f);
            }
            return;
        }

        // The save button is locked and the black panel shown until the connectivity check
        // answers. With a connection the save panel is toggled; without one, GameManager's
        // noAdsMore notice shows for 1 s. Both branches unlock the button.
        if (gameManager.subscribe == 0) //Don't have premium subscription
        {
            saveBtn.interactable = false;
            saveBlackPanel.SetActive(true);

            StartCoroutine(InternetConnection((isConnection) =>
            {
                if (isConnection)
                {
                    if (!savePanel.activeSelf)
                    {
                        savePanel.SetActive(true);
                    }
                    else
                    {
                        savePanel.SetActive(false);
                    }
                    saveBtn.interactable = true;
                    saveBlackPanel.SetActive(false);
                }
                else
                {
                    if (!gameManager.noAdsMore.activeSelf)
                    {
                        gameManager.noAdsMore.SetActive(true);
                        gameManager.Invoke("NoAdsMore", 1f);
                    }
                    saveBtn.interactable = true;
                    saveBlackPanel.SetActive(false);
                }
            }));
        }
        else //Have premium subscription
        {
            // Subscribers skip the panel and save at once.
            SaveSkin("new");
        }
    }

    public void CloseSavingSkin()
    {
        savePanel.SetActive(false);
    }

    /// <summary>
    /// Sends one request to a fixed web address and reports true when it finishes with no error;
    /// any error string counts as offline. The request is disposed after the callback has run.
    /// </summary>
    IEnumerator InternetConnection(Action<bool> action)
    {
        UnityWebRequest request = new UnityWebRequest("https://google.com");

        yield return request.SendWebRequest();

        if (request.error != null)
        {
            action(false);
        }
        else
        {
            action(true);
        }
        request.Dispose();
    }

    /// <summary>
    /// With type "new" it first finalizes currentSkin and adds it to the lists; any other type,
    /// such as DeleteSkin's "destroy", only rewrites the file. Either way the file then holds one
    /// record per entry in skins, and skinsCount is set to that number.
    /// </summary>
    public void SaveSkin(string type)
    {
        // The file is created and its handle released first, so the File.Open below gets a path
        // that exists.
        if (!File.Exists(Application.persistentDataPath + "/Data.dat"))
        {
            File.Create(Application.persistentDataPath + "/Data.dat").Dispose();
        }

        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Open(Application.persistentDataPath + "/Data.dat", FileMode.OpenOrCreate);

        if (type == "new")
        {
            currentSkinStructure.face.GetComponent<Animator>().enabled = true;

            //Destroy null objects
            for (int i = 1; i < currentSkin.transform.childCount; i++)
            {
                // DestroyImmediate removes a holder at once, so the child count seen by the
                // reparenting below has already shrunk.
                if (currentSkin.transform.GetChild(i).childCount == 0)
                {
                    DestroyImmediate(currentSkin.transform.GetChild(i).gameObject);
                }
            }

            // Holders from child 1 on are gathered last to first and then reparented in reverse,
            // so they land under the face in their original order with world positions kept. For
            // holders Hairs, Eyes, Eyebrows the list is Eyebrows, Eyes, Hairs, and the face
            // receives Hairs, then Eyes, then Eyebrows.
            List<Transform> transforms = new List<Transform>();

            for (int i = currentSkin.transform.childCount - 1; i > 0; i--)
            {
                transforms.Add(currentSkin.transform.GetChild(i).transform);
            }

            for (int i = 0; i < transforms.Count; i++)
            {
                transforms[transforms.Count - 1 - i].SetParent(currentSkinStructure.face.transform, true);
            }

            // From here the skin's index is skins.Count - 1, and the store button is bound to that
            // index below.
            skins.Add(currentSkinStructure);

            GameObject storeSkin = Instantiate(skinStorePrfb);
            // The count saved under "skinsCount" is still the one before this skin, so it is the new
            // skin's index, as loaded elements are named.
            storeSkin.name = "Element (" + PlayerPrefs.GetInt("skinsCount") + ")";
            storeSkin.transform.SetParent(skinsStoreParent);
            storeSkin.transform.localScale = Vector2.one;
            // The store picture is a copy of the merged skin, scaled to a fifth and set 20 units
            // down, with the face centered in its holder.
            GameObject storeSkinPicture = Instantiate(currentSkin);
            storeSkinPicture.transform.SetParent(storeSkin.transform.GetChild(0).transform);
            storeSkinPicture.transform.localPosition = new Vector2(0, -20);
            storeSkinPicture.transform.localScale = new Vector2(0.2f, 0.2f);
            storeSkinPicture.transform.GetChild(0).GetChild(0).transform.localPosition = new Vector3();
            AddListener(storeSkin.GetComponent<Button>(), skins.Count - 1);
            skinsElementsStore.Add(storeSkin);

            //Accessories rotation fix: the holders are under the face by now
            for (int i = 0; i < storeSkinPicture.transform.GetChild(0).GetChild(0).childCount; i++)
            {
                // Only accessory id 1 is adjusted, by setting the DistanceJoint2D on its first
                // child to 0.1.
                if (storeSkinPicture.transform.GetChild(0).GetChild(0).GetChild(i).name.Equals("Accessories") && storeSkinPicture.transform.GetChild(0).GetChild(0).GetChild(i).childCount > 0)
                {
                    if (storeSkinPicture.transform.GetChild(0).GetChild(0).GetChild(i).GetChild(0).GetComponent<SelfSkin>().id.Equals(1))
                    {
                        storeSkinPicture.transform.GetChild(0).GetChild(0).GetChild(i).GetChild(0).GetChild(0).GetComponent<DistanceJoint2D>().distance = 0.1f;
                    }
                }
            }
            //---

            skinsElements.Add(currentSkin);

            // The edited skin becomes a hidden play skin; its face is moved 50 units left and its
            // size matched to skinsParent.
            currentSkin.transform.SetParent(skinsParentPlay);
            currentSkin.transform.position = skinsParent.transform.position;
            var positionGo = currentSkin.transform.GetChild(0).GetChild(0).transform.localPosition;
            positionGo.x -= 50;
            currentSkin.transform.GetChild(0).GetChild(0).transform.localPosition = positionGo;
            currentSkin.transform.localScale = Vector2.one;
            currentSkin.GetComponent<RectTransform>().sizeDelta = skinsParent.GetComponent<RectTransform>().sizeDelta;
            currentSkin.SetActive(false);

            // New skins start unselected; SelectSkin(0) below sets the selection.
            skinsStatus.Add(0);

            for (int i = 0; i < disableObjs.Length; i++)
            {
                disableObjs[i].SetActive(true);
            }

            for (int i = 0; i < enableObjs.Length; i++)
            {
                enableObjs[i].SetActive(false);
            }

            //No found skins
            for (int i = 0; i < gameManager.noSkinsFound.Length; i++)
            {
                if (gameManager.noSkinsFound[i].activeSelf)
                {
                    gameManager.noSkinsFound[i].SetActive(false);
                }
            }

            if (skins.Count >= 1)
            {
                SelectSkin(0); //Selecting first skin, because for some reason it would show the default skin
                gameManager.SwitchSkins(1);
                gameManager.SwitchSkins(0);

                gameManager.pressPlay.SetActive(true);
            }
        }

        // Each skin becomes a SkinDataSerializable with -1 for a missing part; the sizes come from
        // the face's SelfSkin, where placement and the sliders stored them.
        List<SkinDataSerializable> sds = new List<SkinDataSerializable>();

        for (int i = 0; i < skins.Count; i++)
        {
            SkinDataSerializable sd = new SkinDataSerializable();
            sd.faceId = skins[i].face.GetComponent<SelfSkin>().id;

            if (skins[i].hairs != null)
            {
                // A hair whose Image is disabled, as under hats 0, 1, 2, 5 and 10, is saved as no
                // hair.
                if (skins[i].hairs.GetComponent<SelfSkin>().GetComponent<Image>().enabled)
                {
                    sd.hairsId = skins[i].hairs.GetComponent<SelfSkin>().id;
                }
                else
                {
                    sd.hairsId = -1;
                }
            }
            else
            {
                sd.hairsId = -1;
            }

            if (skins[i].eyes != null)
            {
                sd.eyesId = skins[i].eyes.GetComponent<SelfSkin>().id;

                sd.eyesSize = skins[i].face.GetComponent<SelfSkin>().eyesScale;
            }
            else
            {
                sd.eyesId = -1;
            }

            if (skins[i].eyesbrow != null)
            {
                sd.eyesbrowId = skins[i].eyesbrow.GetComponent<SelfSkin>().id;

                sd.eyesbrowSize = skins[i].face.GetComponent<SelfSkin>().eyesbrowScale;
            }
            else
            {
                sd.eyesbrowId = -1;
            }

            if (skins[i].accessories != null)
            {
                sd.accessoriesId = skins[i].accessories.GetComponent<SelfSkin>().id;

                // These codes are the ones LoadSkins reads back; code 4 gets no special position
                // on load.
                switch (skins[i].accessories.GetComponent<SelfSkin>().accessories)
                {
                    case SelfSkin.Accessories.Hat:
                        sd.accessoriesType = 0;
                        break;
                    case SelfSkin.Accessories.Glass:
                        sd.accessoriesType = 1;
                        break;
                    case SelfSkin.Accessories.Mustache:
                        sd.accessoriesType = 2;
                        break;
                    case SelfSkin.Accessories.Beard:
                        sd.accessoriesType = 3;
                        break;
                    case SelfSkin.Accessories.Other:
                        sd.accessoriesType = 4;
                        break;
                }
            }
            else
            {
                sd.accessoriesId = -1;
            }

            sds.Add(sd);
        }

        // BinaryFormatter writes the type names along with the data, and SkinDataBinder checks
        // those names on load.
        bf.Serialize(file, sds);
        file.Close();

        // LoadSkins, SelectSkin and LoadSelectSkin loop over the count stored here.
        PlayerPrefs.SetInt("skinsCount", skins.Count);

        // Each skin whose in-memory status is not 0 has its stored status written as 0; the list
        // in memory is left unchanged.
        for (int i = 0; i < skinsStatus.Count; i++)
        {
            if (skinsStatus[i] != 0)
            {
                PlayerPrefs.SetInt("mySkinStatus" + i.ToString(), 0);
            }
        }

        gameManager.OpenCloseSelectFacesAction(0);
        gameManager.noSkinsFound[0].SetActive(false);
    }

    /// <summary>
    /// Rebuilds each saved skin in the form SaveSkin leaves it: a hidden play object, a store
    /// button bound to its index, and a SkinStructure, in file order. Statuses are read from
    /// PlayerPrefs even when the file is missing, in which case skins stays empty.
    /// </summary>
    void LoadSkins()
    {
        for (int i = 0; i < PlayerPrefs.GetInt("skinsCount"); i++)
        {
            skinsStatus.Add(PlayerPrefs.GetInt("mySkinStatus" + i.ToString()));
        }

        if (File.Exists(Application.persistentDataPath + "/Data.dat"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            // The binder limits the types the deserializer will create to the skin data types.
            bf.Binder = new SkinDataBinder();
            FileStream file = File.Open(Application.persistentDataPath + "/Data.dat", FileMode.OpenOrCreate);

            List<SkinDataSerializable> skinDataSerializable = (List<SkinDataSerializable>)bf.Deserialize(file);
            file.Close();

            // The loop runs to the stored skinsCount, not the list length, so the stored count
            // must not exceed the number of records in the file.
            for (int i = 0; i < PlayerPrefs.GetInt("skinsCount"); i++)
            {
                SkinStructure ss = new SkinStructure();

                GameObject skin = Instantiate(skinPrfb);
                skin.transform.SetParent(skinsParentPlay);
                var skinPosition = skin.transform.localPosition;
                skinPosition.z = 1;
                skin.transform.localPosition = skinPosition;
                skin.transform.localScale = Vector2.one;
                skin.GetComponent<RectTransform>().sizeDelta = skinsParent.GetComponent<RectTransform>().sizeDelta;

                //Faces
                GameObject face = Instantiate(facesPrfbs[skinDataSerializable[i].faceId]);
                face.transform.SetParent(skin.transform.GetChild(0).transform, false);
                face.transform.localPosition = new Vector2();
                face.transform.localScale = new Vector3(1f, 1f, 1f);
                ss.face = face;
                //---

                //Hair
                if (skinDataSerializable[i].hairsId >= 0)
                {
                    GameObject hairs = Instantiate(hairsPrfbs[skinDataSerializable[i].hairsId]);
                    hairs.transform.SetParent(skin.transform.GetChild(1).transform, false);
                    hairs.transform.localPosition = hairs.GetComponent<SelfSkin>().position;
                    hairs.transform.localScale = new Vector3(1f, 1f, 1f);
                    ss.hairs = hairs;
                }
                //---

                //Eyes
                if (skinDataSerializable[i].eyesId >= 0)
                {
                    GameObject eyes = Instantiate(eyesPrfbs[skinDataSerializable[i].eyesId]);
                    eyes.transform.SetParent(skin.transform.GetChild(2).transform, false);
                    eyes.transform.localPosition = face.GetComponent<SelfSkin>().eyesPosition;
                    var eyesSize = skinDataSerializable[i].eyesSize;
                    eyes.transform.localScale = new Vector2(eyesSize, eyesSize);
                    face.GetComponent<SelfSkin>().eyesScale = eyesSize;
                    ss.eyes = eyes;
                }
                //---

                //Eyesbrows
                if (skinDataSerializable[i].eyesbrowId >= 0)
                {
                    GameObject eyesbrow = Instantiate(eyesbrowPrfbs[skinDataSerializable[i].eyesbrowId]);
                    eyesbrow.transform.SetParent(skin.transform.GetChild(3).transform, false);
                    eyesbrow.transform.localPosition = face.GetComponent<SelfSkin>().eyesbrowPosition;
                    var eyesbrowSize = skinDataSerializable[i].eyesbrowSize;
                    eyesbrow.transform.localScale = new Vector2(eyesbrowSize, eyesbrowSize);
                    face.GetComponent<SelfSkin>().eyesbrowScale = eyesbrowSize;
                    ss.eyesbrow = eyesbrow;
                }
                //---

                //Accessories
                if (skinDataSerializable[i].accessoriesId >= 0)
                {
                    GameObject accessories = Instantiate(accessoriesPrfbs[skinDataSerializable[i].accessoriesId]);
                    accessories.transform.SetParent(skin.transform.GetChild(4).transform, false);

                    int accessoriesId = skinDataSerializable[i].accessoriesId;

                    // Codes as SaveSkin writes them: 0 hat, 1 glass, 2 mustache, 3 beard. With no
                    // hair, hats 3, 4, 7, 8 and 9 are lowered by 150 units as in the editor; other
                    // codes keep the prefab's position.
                    switch (skinDataSerializable[i].accessoriesType)
                    {
                        case 0:
                            if (ss.hairs != null)
                            {
                                accessories.transform.localPosition = face.GetComponent<SelfSkin>().hatPosition; //Up
                            }
                            else
                            {
                                if (accessoriesId == 3 || accessoriesId == 4 || accessoriesId == 7 || accessoriesId == 8 || accessoriesId == 9)
                                {
                                    accessories.transform.localPosition = face.GetComponent<SelfSkin>().hatPosition - new Vector3(0, 150, 0); //Down
                                }
                                else
                                {
                                    accessories.transform.localPosition = face.GetComponent<SelfSkin>().hatPosition; //Up
                                }
                            }
                            break;
                        case 1:
                            accessories.transform.localPosition = face.GetComponent<SelfSkin>().glassPosition;
                            break;
                        case 2:
                            accessories.transform.localPosition = face.GetComponent<SelfSkin>().mustachePosition;
                            break;
                        case 3:
                            accessories.transform.localPosition = face.GetComponent<SelfSkin>().beardPosition;
                            break;
                    }
                    ss.accessories = accessories;
                }
                //---

                StartCoroutine(Sorting(skin));

                //New skins
                GameObject storeSkin = Instantiate(skinStorePrfb);
                storeSkin.name = "Element (" + i + ")";
                storeSkin.transform.SetParent(skinsStoreParent);
                storeSkin.transform.localScale = Vector2.one;
                // The copy is taken before Sorting runs, so its holders are still siblings of the
                // face holder; that is why the fix below searches the copy's direct children,
                // while SaveSkin searches under the face.
                GameObject storeSkinPicture = Instantiate(skin);
                storeSkinPicture.transform.SetParent(storeSkin.transform.GetChild(0).transform);
                storeSkinPicture.transform.localPosition = new Vector2(0, -20);
                storeSkinPicture.transform.localScale = new Vector2(0.2f, 0.2f);
                // Here the face takes its SelfSkin.position instead of the origin used after
                // saving.
                storeSkinPicture.transform.GetChild(0).GetChild(0).transform.localPosition = storeSkinPicture.transform.GetChild(0).GetChild(0).GetComponent<SelfSkin>().position;
                AddListener(storeSkin.GetComponent<Button>(), i);
                skinsElementsStore.Add(storeSkin);

                //Accessories rotation fix
                for (int j = 0; j < storeSkinPicture.transform.childCount; j++)
                {
                    if (storeSkinPicture.transform.GetChild(j).name.Equals("Accessories") && storeSkinPicture.transform.GetChild(j).childCount > 0)
                    {
                        if (storeSkinPicture.transform.GetChild(j).GetChild(0).GetComponent<SelfSkin>().id.Equals(1))
                        {
                            storeSkinPicture.transform.GetChild(j).GetChild(0).GetChild(0).GetComponent<DistanceJoint2D>().distance = 0.1f;
                        }
                    }
                }
                //---

                skins.Add(ss);

                skinsElements.Add(skin);
            }
        }

        // GameManager.SwitchSkins is called twice, 3 s and 4 s from now, in an order chosen by the
        // stored skinType.
        if (skins.Count > 0)
        {
            if (PlayerPrefs.GetInt("skinType") == 0) //Normal Skins
            {
                StartCoroutine(SwitchSkinsFix());
            }
            else
            {
                StartCoroutine(SwitchSkinsFix2());
            }
        }
    }

    /// <summary>
    /// Calls SwitchSkins(0) and then SwitchSkins(1), 3 s and 4 s after starting.
    /// </summary>
    IEnumerator SwitchSkinsFix()
    {
        yield return new WaitForSeconds(3f);
        gameManager.SwitchSkins(0);
        yield return new WaitForSeconds(1f);
        gameManager.SwitchSkins(1);
    }

    /// <summary>
    /// The same timing as SwitchSkinsFix with the two calls in reverse order.
    /// </summary>
    IEnumerator SwitchSkinsFix2()
    {
        yield return new WaitForSeconds(3f);
        gameManager.SwitchSkins(1);
        yield return new WaitForSeconds(1f);
        gameManager.SwitchSkins(0);
    }

    /// <summary>
    /// Waits one second, then does to a loaded skin what SaveSkin does to a new one: removes empty
    /// holders and moves the rest under the face in their original order. After each move the
    /// face's world position is set to the origin.
    /// </summary>
    IEnumerator Sorting(GameObject skin)
    {
        yield return new WaitForSeconds(1f);

        Transform tr = skin.transform.GetChild(0).GetChild(0).transform;

        //Destroy null objects
        for (int i = 1; i < skin.transform.childCount; i++)
        {
            if (skin.transform.GetChild(i).childCount == 0)
            {
                DestroyImmediate(skin.transform.GetChild(i).gameObject);
            }
        }

        List<Transform> transforms = new List<Transform>();

        for (int i = skin.transform.childCount - 1; i > 0; i--)
        {
            transforms.Add(skin.transform.GetChild(i).transform);
        }

        for (int i = 0; i < transforms.Count; i++)
        {
            transforms[transforms.Count - 1 - i].SetParent(tr, true);
            transforms[transforms.Count - 1 - i].transform.parent.transform.position = Vector2.zero;
        }
    }

    /// <summary>
    /// value is a separate variable on each call, so every button keeps the index it was given even
    /// when this is called from a loop.
    /// </summary>
    void AddListener(Button button, int value)
    {
        button.onClick.AddListener(delegate { SelectSkin(value); });
    }

    /// <summary>
    /// RemoveAllListeners drops the listeners added at runtime, such as those from AddListener;
    /// DeleteSkin calls this before binding a button to its new index.
    /// </summary>
    void RemoveListener(Button button)
    {
        button.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Makes skin id the only selected one in memory and PlayerPrefs, highlights its store button,
    /// shows only its play object, and hands its face to GameManager as the player with skinType
    /// set to 1. A status other than 0 or 1 makes it do nothing.
    /// </summary>
    public void SelectSkin(int id)
    {
        if (skinsStatus[id] == 0 || skinsStatus[id] == 1)
        {
            // Only the first skinsCount statuses are cleared here.
            for (int i = 0; i < PlayerPrefs.GetInt("skinsCount"); i++)
            {
                if (skinsStatus[i] != 0)
                {
                    skinsStatus[i] = 0;
                    PlayerPrefs.SetInt("mySkinStatus" + i.ToString(), 0);
                }
            }

            skinsStatus[id] = 1;
            PlayerPrefs.SetInt("mySkinStatus" + id.ToString(), 1);

            // A skin being saved is in the store before "skinsCount" counts it, so every element is cleared.
            for (int i = 0; i < skinsElementsStore.Count; i++)
            {
                skinsElementsStore[i].GetComponent<Image>().enabled = false;
            }
            skinsElementsStore[id].GetComponent<Image>().enabled = true;

            for (int i = 0; i < skinsStatus.Count; i++)
            {
                skinsElements[i].SetActive(false);
            }
            skinsElements[id].SetActive(true);

            doneId = id;
            PlayerPrefs.SetInt("skinType", 1);

            gameManager.skinTypeObjs[0].SetActive(false);
            gameManager.skinTypeObjs[1].SetActive(false);
            gameManager.skinTypeObjs[2].SetActive(true);

            // Once SaveSkin or Sorting has merged the holders, the face at child 0 of child 0
            // carries the parts, so it serves as the player object. Turning it off and on runs its
            // components' disable and enable callbacks.
            gameManager.player = skinsElements[id].transform.GetChild(0).GetChild(0).gameObject;
            gameManager.playerSource = gameManager.player.GetComponent<AudioSource>();
            gameManager.player.SetActive(false);
            gameManager.player.SetActive(true);

            gameManager.skinStoreDelete.SetActive(true);
        }
    }

    /// <summary>
    /// Applies the stored selection again: stored statuses overwrite the list, selected skins get a
    /// highlighted button and become the player when skinType is 1, and unselected play objects are
    /// hidden. With no skins it does nothing.
    /// </summary>
    public void LoadSelectSkin()
    {
        bool anySelected = false;

        if (skins.Count > 0)
        {
            for (int i = 0; i < PlayerPrefs.GetInt("skinsCount"); i++)
            {
                skinsStatus[i] = PlayerPrefs.GetInt("mySkinStatus" + i.ToString());
            }

            for (int i = 0; i < PlayerPrefs.GetInt("skinsCount"); i++)
            {
                if (skinsStatus[i] == 0)
                {
                    skinsElementsStore[i].GetComponent<Image>().enabled = false;
                    skinsElements[i].SetActive(false);
                }
                else
                {
                    anySelected = true;

                    skinsElementsStore[i].GetComponent<Image>().enabled = true;

                    if (PlayerPrefs.GetInt("skinType") == 1)
                    {
                        gameManager.player = skinsElements[i].transform.GetChild(0).GetChild(0).gameObject;
                        gameManager.playerSource = gameManager.player.GetComponent<AudioSource>();
                    }
                }
            }

            // With no stored selection, skin 0 is marked in memory and in PlayerPrefs before the
            // recursive call, so that call finds it selected and does not recurse again;
            // SelectSkin(0) then completes the selection.
            if (!anySelected) //NO SKIN IS SELECTED
            {
                skinsStatus[0] = 1;
                skinsElementsStore[0].GetComponent<Image>().enabled = true;
                skinsElements[0].SetActive(true);
                PlayerPrefs.SetInt("mySkinStatus" + 0, 1);
                LoadSelectSkin();

                SelectSkin(0);
            }
        }
    }

    /// <summary>
    /// Deletes the skin at doneId, overwriting the id argument. The entry is swapped step by step
    /// to the end of all four lists so the others keep their order: with skins A, B, C, D and
    /// doneId 1, the lists become A, C, B, D and then A, C, D, B. The last entry is then removed,
    /// its objects destroyed, and the file rewritten.
    /// </summary>
    public void DeleteSkin(int id)
    {
        id = doneId;

        if (skins.Count == 0)
        {
            return;
        }

        for (int i = id; i < skins.Count - 1; i++) //Add listeners
        {
            SkinStructure skin = skins[i + 1];
            SkinStructure skin2 = skins[i];
            skins[i] = skin;
            skins[i + 1] = skin2;

            int status = skinsStatus[i + 1];
            int status2 = skinsStatus[i];
            skinsStatus[i] = status;
            skinsStatus[i + 1] = status2;

            GameObject skinEl = skinsElements[i + 1];
            GameObject skinEl2 = skinsElements[i];
            skinsElements[i] = skinEl;
            skinsElements[i + 1] = skinEl2;

            GameObject skinElStore = skinsElementsStore[i + 1];
            GameObject skinElStore2 = skinsElementsStore[i];
            skinsElementsStore[i] = skinElStore;
            skinsElementsStore[i + 1] = skinElStore2;
        }

        // Buttons from the deleted index on have moved down one place, so they are bound to their
        // new index; the last one is bound too but is destroyed below.
        for (int i = id; i < skins.Count; i++)
        {
            RemoveListener(skinsElementsStore[i].GetComponent<Button>());
            AddListener(skinsElementsStore[i].GetComponent<Button>(), i);
        }

        // skinsCount drops by one here, before SaveSkin writes it again as skins.Count.
        PlayerPrefs.SetInt("skinsCount", PlayerPrefs.GetInt("skinsCount") - 1);

        skinsStatus.RemoveAt(skinsStatus.Count - 1);

        skins.RemoveAt(skins.Count - 1);

        // With skins left, every status is cleared and skin 0 becomes the selected one.
        if (skins.Count > 0)
        {
            for (int i = 0; i < PlayerPrefs.GetInt("skinsCount"); i++)
            {
                skinsStatus[i] = 0;
                skinsElementsStore[i].GetComponent<Image>().enabled = false;
                skinsElements[i].SetActive(false);
                PlayerPrefs.SetInt("mySkinStatus" + i.ToString(), 0);
            }

            skinsStatus[0] = 1;
            skinsElementsStore[0].GetComponent<Image>().enabled = true;
            skinsElements[0].SetActive(true);
            PlayerPrefs.SetInt("mySkinStatus" + 0.ToString(), 1);
        }

        Destroy(skinsElements[skinsElements.Count - 1]);
        skinsElements.RemoveAt(skinsElements.Count - 1);

        Destroy(skinsElementsStore[skinsElementsStore.Count - 1]);
        skinsElementsStore.RemoveAt(skinsElementsStore.Count - 1);

        // The "destroy" type skips SaveSkin's new-skin steps and only rewrites the file from the
        // remaining skins.
        SaveSkin("destroy");
        LoadSelectSkin();

        // With no skins left, skinType is reset to 0 and GameManager gets the first index whose
        // entry equals 2 in SkinsSimple, or in SkinsSubscribe for subscribers; both cases use
        // SkinsSimple's length as the loop bound.
        if (skins.Count < 1)
        {
            PlayerPrefs.SetInt("skinType", 0);
            PlayerPrefs.SetInt("skinTypeRemember", 0);
            gameManager.OpenCloseSelectFacesAction(0);

            if (PlayerPrefs.GetInt("skinType") == 0)
            {
                for (int i = 0; i < gameManager.SkinsSimple.Length; i++)
                {
                    if (gameManager.subscribe == 0)
                    {
                        if (gameManager.SkinsSimple[i] == 2)
                        {
                            gameManager.SkinAction(i);
                            return;
                        }
                    }
                    else
                    {
                        if (gameManager.SkinsSubscribe[i] == 2)
                        {
                            gameManager.SkinAction(i);
                            return;
                        }
                    }
                }
            }
            return;
        }
        else
        {
            // Skin 0 is marked and then selected, which also moves the player and doneId to it.
            skinsStatus[0] = 1;
            skinsElementsStore[0].GetComponent<Image>().enabled = true;
            skinsElements[0].SetActive(true);
            PlayerPrefs.SetInt("mySkinStatus" + 0, 1);

            SelectSkin(0);
        }
    }

    /// <summary>
    /// One saved skin: a prefab index per part, -1 for none, SaveSkin's accessory type code, and
    /// the eye and eyebrow scales, which are written only when that part exists.
    /// </summary>
    [Serializable]
    public class SkinDataSerializable
    {
        public int faceId;
        public int hairsId;
        public int eyesId;
        public int eyesbrowId;
        public int accessoriesId;
        public int accessoriesType;
        public float eyesSize;
        public float eyesbrowSize;
    }

    //Only the saved skin data types may be read back from the save file
    sealed class SkinDataBinder : SerializationBinder
    {
        /// <summary>
        /// Accepts only the record type, an array of it, or a generic List of it, whatever the
        /// assembly name; the List check matches the start of the serialized name, where the
        /// element type follows the double bracket and ends at a comma. Any other name throws
        /// SerializationException, which stops Deserialize in LoadSkins.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            if (typeName == typeof(SkinDataSerializable).FullName)
            {
                return typeof(SkinDataSerializable);
            }

            if (typeName == typeof(SkinDataSerializable[]).FullName)
            {
                return typeof(SkinDataSerializable[]);
            }

            if (typeName.StartsWith("System.Collections.Generic.List`1[[" + typeof(SkinDataSerializable).FullName + ","))
            {
                return typeof(List<SkinDataSerializable>);
            }

            throw new SerializationException("Unexpected type in skin data: " + typeName);
        }
    }
}
