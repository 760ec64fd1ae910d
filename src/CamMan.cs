/*
 * Keeps the camera over the player at a fixed z of -10. In smooth mode it closes deltaTime * speed
 * of the gap each frame. Otherwise it snaps to the player and eases the orthographic size toward
 * 27.5 plus a fifth of the player's speed.
 */
using UnityEngine;

public class CamMan : MonoBehaviour
    {
    public GameObject player;

    public float speed;

    public bool smooth;

    Camera cam;

    void Awake()
        {
        cam = GetComponent<Camera>();
        }

    void Update()
        {
        if ( player != null )
            {
            Vector2 targetPos;
            if ( smooth )
                {  targetPos = Vector2.Lerp( transform.position, player.transform.position, Time.deltaTime * speed );  }
            else
                {
                targetPos = player.transform.position;
                // Example: a speed of 25 pulls the size toward 32.5.
                cam.orthographicSize = Mathf.Lerp( cam.orthographicSize, 27.5f + player.GetComponent<Rigidbody2D>().velocity.magnitude / 5, Time.deltaTime );
                }
            transform.position = new Vector3( targetPos.x, targetPos.y, -10 );
            }

        }
    }
