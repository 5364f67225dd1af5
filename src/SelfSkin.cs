using UnityEngine;

public class SelfSkin : MonoBehaviour {
    public enum Category {
        Faces,
        Hairs,
        Eyes,
        Eyesbrow,
        Accessories
    }

    public enum Accessories {
        Hat,
        Glass,
        Mustache,
        Beard,
        Other
    }

    public int id;
    public Category category;
    public Vector3 position;
    /// <summary>
    /// Any Inspector value is replaced in Awake by the RectTransform's width at startup.
    /// </summary>
    public float sizeDeltaX;
    public Vector3 eyesPosition;
    public Vector3 eyesbrowPosition;
    public Accessories accessories;

    public Vector3 hatPosition;
    public Vector3 glassPosition;
    public Vector3 mustachePosition;
    public Vector3 beardPosition;
    public Vector3 otherPosition;


    /// <summary>
    /// A default of 1 means no scaling when no value is set.
    /// </summary>
    public float eyesScale = 1f;
    public float eyesbrowScale = 1f;

    void Awake() {
        // This needs a RectTransform on the same GameObject, or GetComponent returns null and the
        // read throws.
        sizeDeltaX = GetComponent<RectTransform>().sizeDelta.x;
    }
}
