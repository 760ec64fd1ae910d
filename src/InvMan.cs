/*
 * Tracks carried units of each loot type and keeps the cargo counters and inventory slots matching
 * those counts. Loot enters the world in two ways. SpawnLoot rolls for types whose spawn band
 * contains the player's distance. DropLoot ejects one carried unit behind the ship. Both hand the
 * new object to despawnLoot, which removes it after eight seconds. Selling pays credits one unit
 * at a time in a coroutine, and each count change is followed by a UI refresh.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InvMan : MonoBehaviour {

    private SaveMan saveMan;
    private PlaySound ps;

    [HideInInspector]
    public PlMan plMan;

    /// <summary>
    /// One loot type: held is the carried count, display is the slot whose Image and Text children
    /// get updated, and both spawn distances are compared with dist.
    /// </summary>
    [System.Serializable]
    public class Loot{
        public string name;
        public GameObject item;
        public int held;
        public GameObject display;
        public int value;
        public float minSpawnDist;
        public float maxSpawnDist;
        public string description;
    }

    public List<Loot> loots;
    public Text cargoCurrent;
    public Text cargoCurrentConst;
    [HideInInspector]
    public bool menuOpen;

    private int selectedLoot = -1;
    private Text LootInfo;
    /// <summary>
    /// Half of LvMan.dist, so a player 50 units from the origin gives LvMan.dist 500 and 250 here.
    /// </summary>
    private int dist{ get { return gameObject.GetComponent<LvMan>().dist/2; } }

    private List<GameObject> lootCount = new List<GameObject>();
    
    public AudioClip creditSFX;
    public AudioClip dropSound;

    public int totalLoot
    {
        get { int l = 0;   foreach (Loot loot in loots) { l += loot.held; }   return l; }
    }

    public Image lowestLootImg;
    private bool selling;
	
	// Use this for initialization
	void Start () {
        LootInfo = transform.FindChild("Menu/MenuWindow/Tabs/TabInventory/Information/Text").GetComponent<Text>();
        saveMan = gameObject.GetComponent<SaveMan>();
        ps = gameObject.GetComponent<PlaySound>();
    }
    public void ChangeInfo(int i)
    {
        if (loots[i].held > 0)
        {
            // The band is shown halved with its lower end clamped to 0..10000, so a band of 300 to
            // 800 reads 150 - 400.
            LootInfo.text = loots[i].name + "\nValue:\n" + loots[i].value + " credits\nLocated:\n" + Mathf.Clamp(loots[i].minSpawnDist/2,0,10000) + " - " + loots[i].maxSpawnDist/2 + "\nDescription:\n" + loots[i].description;
            selectedLoot = i;
        }
        else
        {
            ChangeInfo();
        }
    }
    public void ChangeInfo()
    {
        LootInfo.text = "ITEM INFORMATION";
        selectedLoot = -1;
    }

    public void QuickEject()
    {
        for (int i = 0; i < loots.Count; i++)
        {
            if (loots[i].held > 0)
            {
                selectedLoot = i;
                DropLoot();
                return;
            }
        }
    }
    public void DropLoot()
    {
        if(selectedLoot >= 0 && loots[selectedLoot].held > 0)
        {
            ps.NewSound(dropSound);
            loots[selectedLoot].held--;

            // Places the drop 7 units opposite the ship's up direction, at a random z between -3
            // and -2, with a random spin about z.
            GameObject dropThis = Instantiate(loots[selectedLoot].item, new Vector3(plMan.transform.position.x, plMan.transform.position.y, Random.Range(-3f,-2f)) - plMan.transform.up*7, Quaternion.Euler(0, 0, Random.Range(0f, 360f)));
            // Layer 0 makes LootMan.MagnetizeCrout skip this object, so the ship's magnet does not
            // pull the dropped unit straight back.
            dropThis.layer = 0;
            StartCoroutine("despawnLoot", dropThis);

            ChangeInfo(selectedLoot);
            RefreshUI();
        }
    }

    public void ChangeCargoSpaceUI()
    {
        cargoCurrentConst.text = cargoCurrent.text = totalLoot.ToString();

        if (totalLoot > 0)
        {
            lowestLootImg.gameObject.SetActive(true);

            foreach (Loot loot in loots)
            {
                if (loot.held > 0)
                {
                    lowestLootImg.sprite = loot.display.transform.FindChild("Image").GetComponent<Image>().sprite;
                    break;
                }
            }
        }
        else
        {
            lowestLootImg.gameObject.SetActive(false);
        }
    }

    public void RefreshUI(int index)
    {
        ChangeCargoSpaceUI();
        // Slot visuals change only while the menu is open, but the cargo counters always update.
        // Empty slots turn black with no text, and held ones turn white with a count such as x3.
        if (menuOpen)
        {
            if (loots[index].held <= 0)
            {
                loots[index].display.transform.FindChild("Image").GetComponent<Image>().color = Color.black;
                loots[index].display.transform.FindChild("Text").GetComponent<Text>().text = string.Empty;
            }
            else
            {
                loots[index].display.transform.FindChild("Image").GetComponent<Image>().color = Color.white;
                loots[index].display.transform.FindChild("Text").GetComponent<Text>().text = "x" + loots[index].held;
            }
        }
    }

    public void RefreshUI()
    {
        for(int i = 0; i < loots.Count; i++)
        {
            RefreshUI(i);
        }
    }

    public void ClearLoot()
    {
        foreach (Loot loot in loots)
        {
            loot.held = 0;
            RefreshUI(loots.IndexOf(loot));
        }
    }

    public void SellLoot()
    {
        if (selling)
        {
            return;
        }
        StartCoroutine("SellLoop");
    }

    /// <summary>
    /// Sells one unit every 0.2 seconds, with a sound and a slot refresh each time; 3 units worth
    /// 40 add 120 credits over about 0.6 seconds.
    /// </summary>
    IEnumerator SellLoop()
    {
        selling = true;
        for (int l = 0; l < loots.Count; l++)
        {
            for (int i = loots[l].held; i > 0; i--)
            {
                loots[l].held--;
                saveMan.Credits += loots[l].value;
                RefreshUI(l);
                ps.NewSound(creditSFX);

                yield return new WaitForSeconds(0.2f);
            }
        }
        selling = false;
    }

    public void SpawnLoot(GameObject spawnPoint, int loop) {

        // Picks types whose band strictly contains dist, rolls each one against a threshold, then
        // spawns up to loop winners, each type at most once.
        List<Loot> possibleLoot = new List<Loot>();

        foreach (Loot L in loots)
        {
            // Strict bounds mean every candidate has maxSpawnDist above minSpawnDist, so lLength
            // below is never zero.
            if(dist > L.minSpawnDist && dist < L.maxSpawnDist)
            {
                possibleLoot.Add(L);
            }
        }

        List<Loot> lootToSpawn = new List<Loot>();

        foreach (Loot L in possibleLoot)
        {
            float lLength = (L.maxSpawnDist - L.minSpawnDist) / 2;
            float lSpot = lLength + L.minSpawnDist;

            float lDis = Mathf.Abs(dist - lSpot);
            // Weight is a 0..3 bonus for nearness to the middle of the band plus a random 0..23.
            // For a band of 100..300 at dist 250: lLength 100, lSpot 200, lDis 50, bonus 1.5.
            float randomWeight = ((1- (lDis/lLength))*3) + Random.Range(0f, 23f);

            
            // Destroyed Unity objects compare equal to null, so only live spawned loot is left in
            // the list.
            lootCount.RemoveAll(item =>
            {
                return item == null;
            });
            // The bar rises with live loot and with the number of qualifying types; with 5 live
            // objects and 2 candidates it is 16 + 2 + 1.5 = 19.5.
            if(randomWeight > (16 + (lootCount.Count*0.4f) + (possibleLoot.Count*0.75f))){
                lootToSpawn.Add(L);
            }
        }

        while(loop > 0)
        {
            loop--;

            if (lootToSpawn.Count > 0)
            {
                int ind = Random.Range(0, lootToSpawn.Count);
                SpawnActualLoot(lootToSpawn[ind], spawnPoint.transform);
                lootToSpawn.RemoveAt(ind);
            }
            else { return; }
        }
    }

    void SpawnActualLoot(Loot chosenLoot, Transform spawnPoint)
    {
        GameObject startLoot = Instantiate(chosenLoot.item, new Vector3(spawnPoint.position.x, spawnPoint.position.y, Random.Range(-3f, -2f)), spawnPoint.rotation);

        startLoot.transform.SetParent(spawnPoint.transform.parent);

        lootCount.Add(startLoot);
        StartCoroutine("despawnLoot", startLoot);
    }
    IEnumerator despawnLoot(GameObject l)
    {
        yield return new WaitForSeconds(8);
        if (l)
        {
            if (l.GetComponent<LootMan>().index == 11)
            {
                Destroy(l);
            }
            else
            {
                SpriteRenderer spR = l.GetComponent<SpriteRenderer>();
                float alpha = 1;

                // Lowers alpha by 0.05 every 0.05 seconds, about one second in all, stopping early
                // if the object disappears; the colour is forced to white.
                while (l && spR.color.a > 0)
                {

                    alpha -= 0.05f;
                    yield return new WaitForSeconds(0.05f);
                    if (l)
                    {
                        spR.color = new Color(1, 1, 1, alpha);
                    }
                    else { break; }
                }
            }
            if (l)
            {
                Destroy(l);
            }
        }
    }
}
