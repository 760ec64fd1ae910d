/*
 * A loot object that drifts off with a random push, reports itself to the ship on contact, and can
 * be pulled toward a target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LootMan : MonoBehaviour {

    public int index;


    private Rigidbody2D rb;


    // Use this for initialization
    void Start ()
    {
        rb = GetComponent<Rigidbody2D>();

        rb.AddForce(new Vector2(Random.Range(-1.5f, 1.5f), Random.Range(-1.5f, 1.5f)), ForceMode2D.Impulse);
        rb.AddTorque(Random.Range(-0.5f, 0.5f), ForceMode2D.Impulse);

    }
	
    void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.gameObject.GetComponent<PlMan>())
        {
            coll.gameObject.GetComponent<PlMan>().PickUpLoot(index, gameObject);

            // Loot on layer 15 also counts toward the saved minerals total.
            if(gameObject.layer == 15)
            {
                GetComponentInParent<SaveMan>().MineralsCollected++;
            }
        }
    }

    public void Magnetize(Transform target)
    {
        StartCoroutine("MagnetizeCrout", target);
    }
    IEnumerator MagnetizeCrout(Transform target)
    {
        yield return new WaitForFixedUpdate();

        // InvMan.DropLoot sets dropped loot to layer 0, so it is never pulled. Speed grows by 0.5
        // each step, and the loop ends only when the object is disabled or destroyed, which stops
        // its coroutines.
        if (gameObject.layer != 0)
        {
            float step = 0;

            while (true)
            {
                step += 0.5f;
                transform.position = Vector2.MoveTowards(gameObject.transform.position, target.position, step * Time.deltaTime);
                yield return new WaitForSeconds(0.005f);
            }
        }
    }
    private void OnDisable()
    {
        StopAllCoroutines();
    }
}
