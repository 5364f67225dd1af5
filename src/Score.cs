using UnityEngine;
using UnityEngine.UI;

public class Score : MonoBehaviour
{
    public int currentScore;
    public int bestScore;
    public Text txtBestScore;
    [Tooltip("Score on the end screen")]
    public Text txtFinishScore;

    void Start()
    {
        // GameOver saves the best score under "score".
        bestScore = PlayerPrefs.GetInt("score");
        txtBestScore.text = bestScore.ToString();
    }

    /// <summary>
    /// Each sausage counts once: its collider is disabled when it is counted, until GameManager
    /// re-enables it for a resumed or new run.
    /// </summary>
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.enabled && collision.gameObject.tag == "Sausage")
        {
            currentScore++;
            collision.enabled = false;
        }
    }
}
