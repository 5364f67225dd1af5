using UnityEngine;

public class Probability : MonoBehaviour
{
    [Tooltip("Sausages collected over every run")]
    public int sausageCount;
    [Tooltip("Hidden while the end screen is shot")]
    public GameObject stom;

    void Start()
    {
        // GameOver adds each run to the total saved under "sausageCount".
        sausageCount = PlayerPrefs.GetInt("sausageCount");
    }
}
