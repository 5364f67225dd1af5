/*
 * Holds one texture field and has no code of its own.
 */
using UnityEngine;

public class Share : MonoBehaviour
{
    [Tooltip("The last screenshot, from GameManager.ScreenshotAction")]
    public Texture2D texture;
}
