/*
 * Compass that points at the nearest of the level's five cores and takes that core's colour. Every
 * five seconds it compares each core with the current target and keeps whichever is closest to the
 * player.
 */
using UnityEngine;

public class GPSClosest : GPSTargeted
    {
    LvMan lvMan;

    protected override void Start()
        {
        base.Start();
        lvMan = GetComponentInParent<LvMan>();
        // The starting target is far away, so the first check replaces it with any core nearer to
        // the player than this point.
        target = new Vector3( 1000, 1000 );
        InvokeRepeating( "ChangeTarget", 0.0f, 5f );
        }

    void ChangeTarget()
        {
        if ( player ) //Check for closest
            {
            // Each replacement shortens the distance to beat, so the loop ends on the nearest of
            // the five and the previous target.
            for ( int i = 0; i < 5; i++ )
                {
                Vector3 tempTarg = lvMan.coreList( i ).transform.position;
                if ( ( player.transform.position - tempTarg ).magnitude < ( player.transform.position - target ).magnitude )
                    {
                    target = tempTarg;
                    targetColour = lvMan.coreList( i ).GetComponentInChildren<baseMan>().coreColour;
                    }
                }

            }
        }
    }
