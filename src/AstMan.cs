/*
 * Asteroid enemy whose size, toughness and colour depend on how far out it spawned. Once hits
 * bring it down to a fifth of its health, it pays credits and then either explodes or breaks into
 * two smaller asteroids. AstSpawn creates each asteroid and calls Impulse and one of the Resize
 * overloads. The split path calls back into AstSpawn.Spawn for the two fragments, which keep the
 * same spawn distance.
 */
using UnityEngine;

public class AstMan : EnemyMan
{
    /// <summary>
    /// Spawn distance, kept for the credit payout and passed on to fragments.
    /// </summary>
    float spawnDist;
    public override float Health
        {
        set
            {
            health = value;

            // Unlike the base setter this never checks for zero; the cutoff is 20% of start
            // health, and dead stops a second trigger.
            if ( !dead && health <= startHealth * 0.2f )
                {
                // Example: mass 40 at spawn distance 1600 pays 40 * 40 / 80 = 20 credits.
                gameObject.GetComponentInParent<SaveMan>().Credits += (int) ( GetComponent<Rigidbody2D>().mass * Mathf.Sqrt( spawnDist ) / 80 );

                if ( gameObject.GetComponent<Rigidbody2D>().mass < 30 )
                    {  DestroySelf( true );  }
                else // if over 30, split into two
                    {
                    float area = gameObject.transform.localScale.x * gameObject.transform.localScale.y;
                    // The two fragment areas add up to the parent's area, split 40–60%.
                    float ran = area * Random.Range( 0.4f, 0.6f );

                    Vector3 dirSplit = new Vector3( Random.Range( -1f, 1f ), Random.Range( -1f , 1f ) );
                    dirSplit.Normalize();
                    // The second fragment heads roughly opposite the first, jittered by up to 0.5
                    // on each axis before normalising.
                    Vector3 dirSplitRan = dirSplit * -1 + new Vector3( Random.Range( -0.5f, 0.5f ), Random.Range( -0.5f, 0.5f ) );
                    dirSplitRan.Normalize();
                    spawner.Spawn( gameObject.transform.position, dirSplit, ran, spawnDist );
                    spawner.Spawn( gameObject.transform.position, dirSplitRan, area - ran, spawnDist );

                    DestroySelf( true );
                    }
                }
            }
        get
            {
            return health;
            }
        }
    public void Impulse( Vector2 direction, float minSpeed, float maxSpeed )
        {
        // Scaling by mass makes the velocity change equal the drawn speed, whatever the asteroid
        // weighs.
        float size = Random.Range( minSpeed, maxSpeed ) * GetComponent<Rigidbody2D>().mass;
        GetComponent<Rigidbody2D>().AddForce( direction * ( size ), ForceMode2D.Impulse );
        
        // The torque is the impulse divided by 20, squared, and the drawn sign sets which way the
        // asteroid spins.
        int sign = Random.Range( 0f, 1f ) < 0.5f ? -20 : 20;
        // Example: an impulse of 200 gives a torque of 100 or -100.
        size = ( size / 20 ) * ( size / sign );
        GetComponent<Rigidbody2D>().AddTorque( size, ForceMode2D.Impulse );

        }

    float distToMult( float dist )
        {
        // Example: distance 1000 gives 10^2.2 / 40 ≈ 3.96; below about 535 the result is under 1
        // and is raised to 1.
        float mult = Mathf.Pow( dist / 100, 2.2f ) / 40;
        if ( mult < 1 )
            {  mult = 1;  }

        return mult;
        }

    void recolour( float dist )
        {
        // Farther asteroids are darker: at distance 6000 the grey drops by 0.2, to 0.55–0.75, and
        // red and blue each get up to 0.05 extra.
        float grscl = Mathf.Clamp01( Random.Range( 0.75f, 0.95f ) - dist / 30000 );
        gameObject.GetComponent<SpriteRenderer>().color = new Color( ( grscl ) + Random.Range( 0f, 0.05f ), ( grscl ), ( grscl ) + Random.Range( 0f, 0.05f ) );
        }

    public void Resize( float min, float max, float d )
        {
        spawnDist = d;
        float mult = distToMult( spawnDist );
        recolour( spawnDist );

        min = min / 2;
        max = max / 2;
        // Halving both bounds and adding two draws keeps the width in [min, max] but favours the
        // middle; for 2 and 7 it runs from 2 to 7, most often near 4.5.
        float x = Random.Range( min, max ) + Random.Range( min, max );
        float y = x * Random.Range( 0.7f, 1.3f );

        gameObject.transform.localScale = new Vector2( x, y );
        // Health is set on the field, not the property, so the split check in the setter doesn't
        // run during setup.
        startHealth = gameObject.GetComponent<Rigidbody2D>().mass * mult;
        health = startHealth;
        }
    public void Resize( float area, float d )
        {
        spawnDist = d;
        float mult = distToMult( spawnDist );
        recolour( spawnDist );

        // The height factor makes the final area the requested area times 0.7–1.3; area 16 gives
        // width 4 and height 2.8–5.2.
        float x = Mathf.Sqrt( area );
        float y = x * Random.Range( 0.7f, 1.3f );

        gameObject.transform.localScale = new Vector2( x, y );
        startHealth = gameObject.GetComponent<Rigidbody2D>().mass * mult;
        health = startHealth;
        }
}
