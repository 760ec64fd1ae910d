/*
 * Compass toward the world origin: it turns the Ring child to face the origin and shows the
 * distance as a four-digit number, "BASE" when near and random digits when very far.
 */
using UnityEngine;
using UnityEngine.UI;

public class GPSMan : MonoBehaviour
    {
    [HideInInspector]
    public GameObject player;

    Text distText;
    GameObject ring;

    [HideInInspector]
    public int mag;

    // Use this for initialization
    void Start()
        {
        distText = gameObject.GetComponentInChildren<Text>();
        ring = gameObject.transform.Find( "Ring" ).gameObject;
        }

    // Update is called once per frame
    void Update()
        {
        if ( player )
            {
            Vector3 dir = Vector3.zero - player.transform.position;
            // The shown distance is five times the world distance, truncated: (30, 40) is 50 units
            // away, giving 500, then 250, shown as "0250".
            mag = (int) ( dir.magnitude * 10 );
            dir.Normalize();
            float rot_z = Mathf.Atan2( dir.y, dir.x ) * Mathf.Rad2Deg;
            // Atan2 measures from the x axis while the ring points along its local up, hence the
            // -90; a direction straight up gives rotation 0.
            ring.transform.rotation = Quaternion.Euler( 0f, 0f, rot_z - 90 );

            mag = mag / 2;
            // Below 100 means within 20 world units.
            if ( mag < 100 )
                {
                distText.text = "BASE";
                }
            else if ( mag > 9999 )
                {
                // Beyond 9999, about 2000 units out, a new random number is shown each frame.
                distText.text = Random.Range( 0, 9999 ).ToString();
                }
            else
                {
                distText.text = mag.ToString( "0000" );
                }
            }
        }
    }
