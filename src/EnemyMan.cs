/*
 * Base for enemies: it holds health, routes damage through the Health property, and handles death
 * with an explosion scaled to the body's mass and, when asked, loot. The spawner and inventory are
 * found through the parent hierarchy on each access. Enemies must therefore sit under an AstSpawn
 * and an InvMan, and DestroySelf also needs an LvMan above them.
 */
using UnityEngine;

public class EnemyMan : MonoBehaviour
    {
    public float startHealth;
    protected float health;
    protected bool dead;
    public GameObject explosion;

    protected AstSpawn spawner
        {
        get
            {
            return gameObject.GetComponentInParent<AstSpawn>();
            }
        }

    protected InvMan invMan
        {
        get
            {
            return gameObject.GetComponentInParent<InvMan>();
            }
        }

    public virtual float Health
        {
        set
            {
            // Reaching zero kills the enemy without loot; AstMan overrides this setter.
            if ( value <= 0 )
                {  DestroySelf( false );  }
            else
                {  health = value;  }
            }
        get
            {
            return health;
            }
        }

    public virtual void DestroySelf( bool drop )
        {
        // The object goes only at the end of the frame, so a second call in the same frame, from
        // another hit or the boundary, does nothing.
        if ( dead )
            {  return;  }
        dead = true;
        GameObject obExplosion = Instantiate( explosion, transform.position, Quaternion.identity, GetComponentInParent<LvMan>().fxHolder.transform );
        // Example: mass 30 gives an effect scale of 0.8 and a volume of 0.5; volume tops out from
        // mass 80.
        float size = ( gameObject.GetComponent<Rigidbody2D>().mass / 60 ) + 0.3f;
        obExplosion.transform.FindChild( "Effect" ).transform.localScale = new Vector3( size, size, size );

        float vol = Mathf.Clamp01( ( gameObject.GetComponent<Rigidbody2D>().mass /100 ) + 0.2f );
        // This replaces the random volume ExplosionMan sets in Awake, since Awake runs during
        // Instantiate.
        obExplosion.GetComponent<AudioSource>().volume = vol;

        if ( drop )
            {  invMan.SpawnLoot( gameObject, (int) Mathf.Ceil( gameObject.GetComponent<Rigidbody2D>().mass / 35 ) );  }
        Destroy( gameObject );
        }
    }
