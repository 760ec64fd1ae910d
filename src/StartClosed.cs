/*
 * Hides its own GameObject when it first starts, so the object can be laid out active in the scene
 * yet begin hidden.
 */
using UnityEngine;

public class StartClosed : MonoBehaviour
{

    void Start()
    {
        gameObject.SetActive(false);

    }

    void Update()
    {
    }
}
