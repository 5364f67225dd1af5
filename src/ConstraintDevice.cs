using UnityEngine;

public class ConstraintDevice : MonoBehaviour
{
    [Tooltip("Set by GameManager while a banner is shown")]
    public bool banner;
    [Tooltip("Height of the banner that the element is lifted by")]
    public float bannerHeight = 150f;
    [Tooltip("Height of the strip left out of the screenshot")]
    public float shareSize;

    private bool lifted;

    void Update()
    {
        // The element sits higher by the banner's height while the banner is shown.
        if (banner != lifted)
        {
            transform.localPosition += new Vector3(0, banner ? bannerHeight : -bannerHeight, 0);
            lifted = banner;
        }
    }
}
