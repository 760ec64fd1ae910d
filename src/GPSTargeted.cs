/*
 * Compass toward a settable target point. Each frame it turns the Ring child to face the target
 * and, if there is a distance text, writes the distance. GPSClosest derives from it and changes
 * the target over time.
 */
using UnityEngine;
using UnityEngine.UI;

public class GPSTargeted : MonoBehaviour
    {
    [HideInInspector]
    public GameObject player;

    public Text distText;
    GameObject ring;
    public Vector3 target;

    /// <summary>
    /// Write-only; tints the Ring/Point image.
    /// </summary>
    public Color targetColour
        {
        set
            {
            gameObject.transform.FindChild( "Ring/Point" ).gameObject.GetComponent<Image>().color = value;
            }
        }

    protected virtual void Start()
        {
        ring = gameObject.transform.FindChild( "Ring" ).gameObject;
        // A child named Text replaces any text set in the inspector; without one, the inspector
        // value is kept.
        if ( gameObject.transform.FindChild( "Text" ) )
            {  distText = gameObject.transform.FindChild( "Text" ).GetComponent<Text>();  }
        }

    // Update is called once per frame
    protected virtual void Update()
        {
        if ( player )
            {
            int mag;

            Vector3 dir = target - player.transform.position;
            // Same scaling as GPSMan: five times the world distance.
            mag = (int) ( dir.magnitude * 10 );
            dir.Normalize();
            float rot_z = Mathf.Atan2( dir.y, dir.x ) * Mathf.Rad2Deg;
            ring.transform.rotation = Quaternion.Euler( 0f, 0f, rot_z - 90 );

            mag = mag / 2;
            if ( distText )
                {
                // Shows 100 less than the scaled distance: 30 units gives 150 - 100, shown as
                // "0050"; closer than 20 units the number turns negative.
                distText.text = ( mag - 100 ).ToString( "0000" );
                }
            }
        }
    }
