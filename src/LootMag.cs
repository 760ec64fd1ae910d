/*
 * A trigger on the ship that pulls loot toward it only while the carried loot is below the ship's
 * MaxCargo.
 */
using UnityEngine;

public class LootMag : MonoBehaviour {

    PlMan plMan;
    InvMan invMan;

    void Start()
    {
        plMan = GetComponentInParent<PlMan>();
        invMan = GetComponentInParent<InvMan>();
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        LootMan lM = coll.GetComponent<LootMan>();
        if(lM && invMan.totalLoot < plMan.MaxCargo)
        {
            lM.Magnetize(gameObject.transform);
        }
    }


}
