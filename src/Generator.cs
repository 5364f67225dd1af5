using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Generator : MonoBehaviour
{
    [Header("Sausages")]
    [Tooltip("Where each sausage is placed")]
    public Vector3 spawnPoint;
    [Tooltip("Seconds between two sausages")]
    public float interval = 1.5f;

    [HideInInspector]
    public List<GameObject> sausages = new List<GameObject>();

    private Coroutine generation;

    /// <summary>
    /// Starts placing sausages. A second Play while they are placed keeps the one stream.
    /// </summary>
    public void Play()
    {
        if (generation == null)
        {
            generation = StartCoroutine(Generate());
        }
    }

    public void Stop()
    {
        if (generation != null)
        {
            StopCoroutine(generation);
            generation = null;
        }
    }

    private IEnumerator Generate()
    {
        while (true)
        {
            yield return new WaitForSeconds(interval);
            // Each copy of the sausage prefab gets its own name, so that it can be told apart.
            GameObject sausage = Instantiate(GetComponent<GameManager>().sausage);
            sausage.name = "Sausage " + sausages.Count;
            sausage.tag = "Sausage";
            sausage.GetComponent<CapsuleCollider2D>().enabled = true;
            sausage.transform.position = spawnPoint;
            sausages.Add(sausage);
        }
    }
}
