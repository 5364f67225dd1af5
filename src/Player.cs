/*
 * Counts every Update this behaviour receives; nothing here lowers the count.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    [Tooltip("Frames since GameManager last reset it")]
    public int updateCount;

    void Update()
    {
        updateCount++;
    }
}
