/*
 * Exercises loot: the kinds broken asteroids drop, the magnet and pickup into the hold, fading of
 * loose loot, the inventory slots with drop and eject, and selling at a base. At parks the ship at
 * rest at (0, y); y 200 is open field and y 5 is inside the base zone. Drop instantiates the
 * prefab of an inventory entry under the asteroid parent, where Loot finds it, so loot can be put
 * beside the ship without breaking an asteroid.
 */
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class LootTests
{
    static Game At(float y, int seed = 1)
    {
        return Game.Started(seed).Place(0, y);
    }

    static List<LootMan> Loot()
    {
        return GameObject.Find("LvMan/Asteroids").GetComponentsInChildren<LootMan>().ToList();
    }

    static LootMan Drop(Game g, int index, Vector2 at)
    {
        var item = Object.Instantiate(g.Inv.loots[index].item, at, Quaternion.identity, GameObject.Find("LvMan/Asteroids").transform);
        return item.GetComponent<LootMan>();
    }

    [Fact]
    public void BrokenAsteroidsDropKindsWhoseBandHoldsTheDistance()
    {
        using Game g = At(200);
        var spawn = GameObject.Find("LvMan/Asteroids").GetComponent<AstSpawn>();
        // Thirty asteroids are spawned and broken with DestroySelf(true), each step followed by a
        // frame so the loot appears.
        for (int i = 0; i < 30; i++)
        {
            spawn.Spawn(new Vector3(40, 200, 0), Vector2.zero, 9, 100);
            g.Do("wait 0.02");
            spawn.GetComponentsInChildren<AstMan>().Last().DestroySelf(true);
            g.Do("wait 0.02");
        }
        var kinds = Loot().Select(l => l.index).ToList();
        Assert.NotEmpty(kinds);
        Assert.All(kinds, k => Assert.True(g.Inv.loots[k].minSpawnDist < 1000 && g.Inv.loots[k].maxSpawnDist > 1000));
    }

    [Fact]
    public void TheMagnetPullsLootInAndAPickUpCountsItUntilTheHoldIsFull()
    {
        using Game g = At(200);
        // Copper ore 2.8 units away and drifting off at 1 unit/s is still pulled in and counted
        // within a second, with the pickup sound and one mineral collected.
        LootMan ore = Drop(g, 1, g.Ship.transform.position + new Vector3(2.8f, 0, 0));
        ore.GetComponent<Rigidbody2D>().velocity = new Vector2(1, 0);
        g.Do("wait 1");
        Assert.True(ore == null);
        Assert.Equal(1, g.Inv.loots[1].held);
        Assert.Equal("1", g.Text("Cargo/Current"));
        Assert.Equal("Copper Ore", g.Inv.lowestLootImg.sprite.name);
        Assert.Contains(g.Ship.GetComponents<AudioSource>(), a => a.clip == g.Ship.sounds[0]);
        Assert.Equal(1, g.Save.current.mineralsCollected);

        // Nine of item 6 and a count of 24 set up the limits: one more pickup makes 25 and
        // completes the achievement at 100, after which item 7 is left in space and touching one
        // posts the full note.
        g.Inv.loots[6].held = 9;
        g.Save.current.mineralsCollected = 24;
        LootMan last = Drop(g, 0, g.Ship.transform.position + new Vector3(1, 0, 0));
        g.Do("wait 0.2");
        Assert.Equal(100, PlayGamesPlatform.Instance.achievements["ACHIEVEMENT_ID_MINERALS_1"]);
        LootMan extra = Drop(g, 7, g.Ship.transform.position + new Vector3(2.5f, 0, 0));
        g.Do("wait 1");
        Assert.True(extra != null);
        Assert.Equal(0, g.Inv.loots[7].held);
        Drop(g, 7, g.Ship.transform.position);
        g.Do("wait 0.1");
        Assert.Contains("[INVENTORY FULL]", g.Notes);
    }

    [Fact]
    public void SpawnedLootFadesAfterEightSecondsAndTheGlitchGoesWithoutFading()
    {
        using Game g = At(2000, 2);
        var point = new GameObject("Point");
        point.transform.SetParent(GameObject.Find("LvMan/Asteroids").transform);
        point.transform.position = new Vector3(300, 2000, 0);
        // Spawns loot 300 units from the ship, at most 200 times, until both the glitch, index 11,
        // and another kind exist.
        for (int tries = 0; tries < 200 && (!Loot().Any(l => l.index == 11) || !Loot().Any(l => l.index != 11)); tries++)
        {
            g.Inv.SpawnLoot(point, 3);
        }
        LootMan glitch = Loot().First(l => l.index == 11);
        LootMan other = Loot().First(l => l.index != 11);
        // At 8.02 s the glitch is already gone while other loot is fully opaque; that loot is half
        // faded at 8.5 s and gone by 9.5 s.
        g.Do("wait 8.02");
        Assert.True(glitch == null);
        Assert.Equal(1, other.GetComponent<SpriteRenderer>().color.a);
        g.Do("wait 0.5");
        Assert.InRange(other.GetComponent<SpriteRenderer>().color.a, 0.4f, 0.7f);
        g.Do("wait 1");
        Assert.True(other == null);
    }

    [Fact]
    public void InventorySlotsShowTheItemAndDropAndEjectThrowItBehind()
    {
        using Game g = At(200);
        g.Inv.loots[0].held = 1;
        g.Inv.loots[3].held = 2;
        g.Inv.RefreshUI();
        // Slot3 shows item 3's information and count; the empty Slot5 resets the panel to its
        // default text.
        g.Tab("INVENTORY").Do("click Slot3");
        Assert.Equal("Gold Ore\nValue:\n80 credits\nLocated:\n2000 - 4500\nDescription:\nDense ore of the middle field.", g.Text("Information/Text"));
        Assert.Equal("x2", g.Text("Slot3/Text"));
        g.Do("click Slot5");
        Assert.Equal("ITEM INFORMATION", g.Text("Information/Text"));
        g.Do("click Slot3", "click BtnDrop");
        Assert.Equal(1, g.Inv.loots[3].held);
        // The dropped item lands 7 units below the ship on layer 0 and is not picked up again
        // within half a second.
        GameObject dropped = GameObject.Find("Loot3(Clone)");
        Assert.Equal(0, dropped.layer);
        Assert.Equal(g.Ship.transform.position.y - 7, dropped.transform.position.y, 1);
        g.Do("wait 0.5");
        Assert.Equal(1, g.Inv.loots[3].held);
        // Quick eject empties item 0 but leaves item 3.
        g.Do("click BtnMenu", "wait 1", "click BtnQuickEject");
        Assert.Equal(0, g.Inv.loots[0].held);
        Assert.Equal(1, g.Inv.loots[3].held);
    }

    [Fact]
    public void SellingAtABasePaysOneItemEveryFifthOfASecond()
    {
        using Game g = At(5);
        g.Inv.loots[0].held = 2;
        g.Inv.loots[4].held = 1;
        int credits = g.Save.Credits;
        // The first item is paid at the click, 10, then one item every 0.2 s: two of item 0 and
        // one of item 4 total 170.
        g.Tab("INVENTORY").Do("click BtnSell", "click BtnSell");
        Assert.Equal(credits + 10, g.Save.Credits);
        g.Do("wait 0.2");
        Assert.Equal(credits + 20, g.Save.Credits);
        g.Do("wait 0.5");
        Assert.Equal(credits + 170, g.Save.Credits);
        Assert.Equal(0, g.Inv.totalLoot);
    }
}
