/*
 * Keeps a field of asteroids around the player. A repeating check tops the count up toward a cap
 * that grows with level distance and player speed. Each new asteroid is placed away from the
 * player, aimed near the player's path and sized by speed and distance. AstMan calls the public
 * Spawn overload for split fragments. Every asteroid is parented under this object, so its own
 * parent lookups reach the spawner.
 */
using UnityEngine;
using System.Collections.Generic;

public class AstSpawn : MonoBehaviour
    {
    [HideInInspector]
    public PlMan player;
    /// <summary>
    /// Holds only asteroids from the timed spawner; fragments aren't added, so they don't count
    /// toward the cap.
    /// </summary>
    List<GameObject> asteroidSpawned = new List<GameObject>();
    public List<GameObject> asteroidModels;
    [HideInInspector]
    public int dist
        {
        get
            {
            // Half the LvMan distance, using integer division.
            return gameObject.GetComponentInParent<LvMan>().dist / 2;
            }
        }
    int maxAsteroids
        {
        get
            {
            // Example: dist 7000 and speed 25 give 10 + 10 + 5 = 25; speed is truncated to an int
            // before dividing by 5.
            return dist / 700 + 10 + (int)player.speed / 5;
            } 
        }
    public bool active = true;

    void Start()
        {
        InvokeRepeating( "CheckSpawn", 0.0f, 0.1f );
        }

    void CheckSpawn()
        {
        if ( active )
            {
            // Destroyed objects compare equal to null in Unity, so this drops them before
            // counting.
            asteroidSpawned.RemoveAll(item => item == null );
            int spawnDif = maxAsteroids - asteroidSpawned.Count;
            if ( player && spawnDif > 0 )
                {
                // The chance per 0.1 s check is (shortfall + speed / 5) / 220; a shortfall of 10
                // at speed 25 gives about 7%.
                if ( ( spawnDif + player.speed / 5 ) > Random.Range( 0f, 220f ) )
                    {  Spawn();  }
                }
            }
        }

    void Spawn()
        {
        GameObject astSpawn = Instantiate( asteroidModels[ Random.Range( 0, asteroidModels.Count ) ], player.transform.position + new Vector3( 0, 0, Random.Range( 1f, 5f ) ), player.transform.rotation );
        float rot = 0;
        // Four summed draws bunch the offset near the player's heading, and the range narrows as
        // speed rises, reaching zero at speed 25; at speed 10 each draw is within ±30, the total
        // within ±120.
        for ( int i = 0; i < 4; i++ )
            {  rot += Random.Range( -50f + player.speed*2, 50f - player.speed * 2 );  }
        astSpawn.transform.Rotate( 0, 0, rot );
        // Moves 65 units along its own rotated up, putting it that far from the player in the
        // chosen direction.
        astSpawn.transform.Translate( Vector3.up * 65 );
        // Aims at a point speed units ahead of the player, shifted by a whole number from -20 to
        // 19 on each axis.
        Vector2 dir = ( player.transform.position + player.transform.up * player.speed + new Vector3( Random.Range( -20, 20 ), Random.Range( -20, 20 ), 0f  ) - astSpawn.transform.position ).normalized;
        astSpawn.GetComponent<AstMan>().Impulse( dir, 4f, 12f );
        astSpawn.GetComponent<AstMan>().Resize( 2f + player.speed / 20, 7f + player.speed / 20, dist );

        asteroidSpawned.RemoveAll(item => item == null );
        asteroidSpawned.Add( astSpawn );
        astSpawn.name = "Asteroid" + asteroidSpawned.Count.ToString( "000" );
        astSpawn.transform.parent = gameObject.transform;
        }

    public void Spawn( Vector3 position, Vector2 direction, float area, float spawnDist )  // AstMan
        {
        GameObject astSpawn = Instantiate( asteroidModels[ Random.Range( 0, asteroidModels.Count ) ], position + new Vector3( 0, 0, Random.Range( 1f, 5f ) ), Quaternion.Euler( 0, 0, Random.Range( 0f, 360f ) ) );
        astSpawn.GetComponent<AstMan>().Resize( area, spawnDist ); // AstMan
        astSpawn.GetComponent<AstMan>().Impulse( direction, 6f, 12f );
        astSpawn.name = "Asteroid " + asteroidSpawned.Count.ToString( "000" );
        astSpawn.transform.parent = gameObject.transform;
        }

    public void DestroyAsteroids()
        {
        // The count is read first; Destroy only takes effect at frame end, so child indices stay
        // valid during the loop.
        int c = transform.childCount;
        for ( int i = 0; i < c; i++ )
            {
            Destroy( transform.GetChild( i ).gameObject );
            }
        }
    }
