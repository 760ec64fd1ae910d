/*
 * Scrolls the object's material texture in step with its world position, scaled by speed / 10000,
 * for a parallax background; speed 5 at x = 1000 gives an offset of 0.5.
 */
using UnityEngine;

public class BgMan : MonoBehaviour
    {
    public float speed;
    float speedTrue;

    Renderer rend;
    // Use this for initialization
    void Start()
        {
        rend = GetComponent<MeshRenderer>();
        speedTrue = speed / 10000;
        }

    void Update()
        {
        rend.material.mainTextureOffset = new Vector2( gameObject.transform.position.x * speedTrue, gameObject.transform.position.y * speedTrue );
        }
    }
