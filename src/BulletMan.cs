/*
 * Bolt that flies straight along its local up and damages and pushes the first "enemy"-tagged
 * collider it touches, then leaves an explosion and destroys itself. Damage comes from the current
 * weapon upgrade in a parent ShopMan, so bullets have to be created under one.
 */
using UnityEngine;

public class BulletMan : MonoBehaviour
    {
    private float damage;

    public float speed;

    public GameObject explosion;

    protected virtual void Start()
        {
        ShopMan shopMan = GetComponentInParent<ShopMan>();

        // A larger bolt hits harder and flies slower: scale 1.2 multiplies damage by 1.2 and turns
        // speed 60 into 50.
        float scale = Random.Range( 0.8f, 1.2f );
        transform.Find( "Bolt" ).transform.localScale = new Vector3( scale, scale, scale );
        damage = shopMan.wepUpgrades[ shopMan.WepLv ].value * scale;
        speed = speed * ( 1f / scale );


        }

    void OnTriggerEnter2D( Collider2D coll )
        {
        if ( coll.gameObject.tag == "enemy" )
            {
            if ( coll.gameObject.GetComponent<EnemyMan>() != null )
                {  
                EnemyMan enemy = coll.gameObject.GetComponent<EnemyMan>();
                // Goes through the Health property, so the enemy's own death or split logic runs.
                enemy.Health -= damage;
                Vector3 dir = coll.gameObject.transform.position - transform.position;
                // The push is applied at the bullet's position, so an off-centre hit also spins
                // the enemy; the rigidbody is still there because Destroy is deferred.
                coll.gameObject.GetComponent<Rigidbody2D>().AddForceAtPosition( dir.normalized * 10000, transform.position );
                }
            // The explosion and self-destroy happen for any "enemy"-tagged hit, even one without
            // an EnemyMan.
            Instantiate( explosion, transform.position, Quaternion.identity );
            Destroy( gameObject );
            }
        }
    // Update is called once per frame
    void Update()
        {
        transform.Translate( Vector3.up * Time.deltaTime * speed );
        }
    }
