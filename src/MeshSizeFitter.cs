/*
 * Lays out UI at Start from the screen's height-to-width ratio: the mesh is stretched to the
 * reference object's width, the button is raised by a ratio-dependent offset, and the scroll area
 * is sized and placed from that button.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class MeshSizeFitter : MonoBehaviour
{
    #region Members
    [Header("Fullscreen size")]
    public GameObject obj;

    [Space(10), Header("Elements configuration")]
    public GameObject btn;
    public GameObject scroll;
    public GameObject bottom;
    #endregion

    // Start is called before the first frame update
    void Start()
    {
        Rect rect = obj.GetComponent<RectTransform>().rect;

        float screenFactor = (float)Screen.height / Screen.width;

        float plusHeight = 0;

        // Taller screens get a higher button: 1080x1920 gives 1.78 and 100, 1080x2400 gives 2.22
        // and 125.
        if (screenFactor > 2)
        {
            plusHeight = 125f;
        }
        else if (screenFactor >= 1.5f)
        {
            plusHeight = 100f;
        }
        else
        {
            plusHeight = 0f;
        }

        // The squared height/width factor is used, so 1920x1080 gives 1.78 and subtracts 31.6; the
        // result is applied every Start.
        this.transform.localScale = new Vector2(rect.width - 20, this.transform.localScale.y - screenFactor * screenFactor * 10 + 500 + 100);

        this.btn.transform.localPosition = new Vector2(0, plusHeight);
        // Must follow the button move: with the button at 100 and the bottom element at -800, the
        // scroll height is 700.
        this.scroll.GetComponent<RectTransform>().sizeDelta = new Vector2(this.scroll.GetComponent<RectTransform>().sizeDelta.x, this.btn.transform.localPosition.y - this.bottom.transform.localPosition.y - 200);
        this.scroll.transform.localPosition = new Vector2(0, this.btn.transform.localPosition.y - 125);
    }
}
