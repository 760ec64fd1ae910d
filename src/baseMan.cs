/*
 * Controls a home base core. At start it tints its boundary and core sprites, adds RandomForce and
 * PlaySound, and closes the shop. When a Player collider enters its trigger, it records this core
 * as the save's lastCore, switches the HUD menu on, pauses asteroid spawning, blocks teleporting,
 * opens the shop and starts pulling the ship toward the core. Leaving reverses these steps and
 * saves. The Awake lookups need an AstSpawn, HudMan and QuestMan in the scene.
 */
using UnityEngine;
using System.Collections;

public class baseMan : MonoBehaviour
{
    [HideInInspector]
    public PlMan plMan;
    private PlaySound ps;
    public AudioClip soundEnterExit;
    private AstSpawn astSpawn;
    private HudMan hudMan;
    public Color coreColour;
    public int coreNum;
    private QuestMan questMan;
    public GameObject shopUnavailable, shopMain, lootEject, lootSell;

    private void Awake()
    {
        astSpawn = FindObjectOfType<AstSpawn>();
        hudMan = FindObjectOfType<HudMan>();
        questMan = FindObjectOfType<QuestMan>();
    }

    void Start()
    {
        // Change inside and boundary colours; the boundary tint uses alpha 0.2.
        transform.parent.parent.FindChild("BoundaryColour").gameObject.GetComponent<SpriteRenderer>().color = new Color(coreColour.r, coreColour.g, coreColour.b, 0.2f);
        transform.parent.parent.FindChild("Shine/Main/Core").gameObject.GetComponent<SpriteRenderer>().color = coreColour;

        // Start neccesary components
        gameObject.AddComponent<RandomForce>();
        // ps is set only here, so EnterExit plays its sound only after Start has run.
        ps = gameObject.AddComponent<PlaySound>();

        // Set shoprelated objects
        this.ShopOpen(false);
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.tag == "Player")
        {
            GetComponentInParent<SaveMan>().current.lastCore = this.coreNum;            
            EnterExit(true);
        }
    }

    void OnTriggerExit2D(Collider2D coll)
    {
        if (coll.tag == "Player")
        {
            EnterExit(false);
            GetComponentInParent<SaveMan>().Save();
        }
    }

    public void EnterExit(bool entering)
    {
        this.questMan.CanSeeEndGameBtn = entering;
        this.hudMan.MenuSwitch(entering);
        this.astSpawn.active = !entering;
        this.plMan.canTele = !entering;
        if (entering)
        {
            // Started by string name so that StopCoroutine with the same string can stop it on
            // exit.
            StartCoroutine("SendGravity", plMan.gameObject.GetComponentInChildren<Rigidbody2D>());
        }
        else
        {
            StopCoroutine("SendGravity");
        }

        // Shop disabling
        this.ShopOpen(entering);

        // Play the sound effect
        if (entering) ps.NewSound(soundEnterExit);
    }

    private IEnumerator SendGravity(Rigidbody2D rb)
    {
        while (true)
        {
            // The impulse grows with distance from the core and is applied every 0.1 s. For
            // example, 5 units away gives 5 * 20 * smoothDeltaTime toward the core.
            rb.AddForce((transform.position - rb.transform.position) * 20 * Time.smoothDeltaTime, ForceMode2D.Impulse);
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// The main shop and loot selling show together while open; the unavailable notice and loot
    /// eject show together while closed.
    /// </summary>
    private void ShopOpen(bool open)
    {
        this.shopMain.SetActive(open);
        this.shopUnavailable.SetActive(!open);
        this.lootSell.SetActive(open);
        this.lootEject.SetActive(!open);
    }
}
