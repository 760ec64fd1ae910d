/*
 * Trigger zone that destroys enemies entering it without loot, and pauses asteroid spawning while
 * the player is inside, turning it back on when the player leaves. The spawner is looked up once,
 * at start.
 */
using UnityEngine;

public class BoundaryBase : MonoBehaviour
    {
    AstSpawn astSpawn;
    void Start()
        {
        astSpawn = FindObjectOfType<AstSpawn>();
        }

    void OnTriggerEnter2D( Collider2D coll )
        {
        if ( coll.gameObject.tag == "enemy" )
            {
            coll.GetComponent<EnemyMan>().DestroySelf( false );
            }
        if ( coll.gameObject.tag == "Player" )
            {
            astSpawn.active = false;
            }
        }
    void OnTriggerExit2D( Collider2D coll )
        {
        if ( coll.gameObject.tag == "Player" )
            {
            astSpawn.active = true;
            }
        }
    }
