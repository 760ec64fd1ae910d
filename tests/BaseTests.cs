/*
 * Tests that drive a `Game` through text commands such as "click" and "wait", and check docking at
 * a station core: the shop and its two screens, upgrade purchases, items, paid repair and
 * recharge, and teleporting. Each test disposes its `Game` through `using`. `Docked` gives most
 * tests a started game whose ship is already at core 0, with a chosen number of credits. `Active`
 * counts a path as shown only when `GameObject.Find` returns something for it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BaseTests
{
    // A started game past the first quest, docked at core 0.
    static Game Docked(int credits = 10000)
    {
        Game g = Game.Started();
        g.Save.current.currentQuestNum = 2;
        g.Save.Credits = credits;
        return g.Place(0, 5).Do("wait 0.9");
    }

    static bool Active(string path)
    {
        return GameObject.Find(path) != null;
    }

    [Fact]
    public void DockingOpensTheShopStopsAsteroidsAndPullsTheShipInAndLeavingSaves()
    {
        using var g = new Game();
        g.Do("click BtnStart", "wait 1", "click BtnMenu", "wait 1");
        g.Ship.Hull = g.Ship.MaxHull;
        var spawn = g.Get<AstSpawn>("LvMan/Asteroids");
        // From (300, 420), moving down at 10 units a second, the ship reaches core 1 within the
        // 1.2 second wait; `lastCore` becoming 1 shows that the docking took place there.
        g.Ship.transform.position = new Vector3(300, 420, 0);
        g.Do("wait 0.1");
        // The spawner is switched on just before docking so the test can see docking switch it
        // off.
        spawn.active = true;
        g.Ship.GetComponent<Rigidbody2D>().velocity = new Vector2(0, -10);
        g.Do("wait 1.2");
        Assert.Equal(1, g.Save.current.lastCore);
        Assert.False(spawn.active);
        Assert.False(g.Ship.canTele);
        Assert.Contains(g.Get<baseMan>("Core1/Station/Dock").GetComponents<AudioSource>(), a => a.clip.name == "dock");
        Assert.True(Active("Menu/MenuWindow"));
        g.Do("wait 0.5", "click BtnSHOP");
        Assert.True(Active("TabShop/ShopMain") && !Active("TabShop/ShopUnavailable"));
        g.Do("click BtnINVENTORY");
        Assert.True(Active("TabInventory/BtnSell") && !Active("TabInventory/BtnDrop"));
        g.Do("wait 2");
        // After two more seconds the docked ship has been drawn to within 10 units of (300, 400).
        Assert.True(((Vector2)g.Ship.transform.position - new Vector2(300, 400)).magnitude < 10);

        // Moving the ship up to (300, 430) takes it out of the dock. Leaving saves the game and
        // gives teleporting back; `HudMan.acting` stays true for under half a second while the
        // menu closes.
        g.Ship.transform.position = new Vector3(300, 430, 0);
        g.Do("wait 0.1");
        Assert.Contains("[GAME SAVED]", g.Notes);
        Assert.True(g.Ship.canTele);
        Assert.True(g.Get<HudMan>("LvMan/Menu").acting);
        g.Do("wait 0.5");
        Assert.False(g.Get<HudMan>("LvMan/Menu").acting);
        Assert.False(Active("Menu/MenuWindow"));
        // This checks the sell button's own active flag, reached through `Transform.Find` from the
        // root.
        Assert.False(g.host.root.transform.Find("Menu/MenuWindow/Tabs/TabInventory/BtnSell").gameObject.activeSelf);
    }

    [Fact]
    public void WithFastUiDockingOpensTheMenuAtOnce()
    {
        using var g = new Game();
        g.Do("click BtnSettings", "click BtnFastUI", "click Settings/BtnBack", "click BtnStart", "wait 1", "click BtnMenu");
        Assert.Equal("OPEN", g.Text("BtnMenu/Text"));
        // With fast UI, the menu label changes from OPEN to CLOSE within a 0.02 second wait after
        // the ship reaches the dock.
        g.Ship.transform.position = new Vector3(0, 5, 0);
        g.Do("wait 0.02");
        Assert.Equal("CLOSE", g.Text("BtnMenu/Text"));
    }

    [Fact]
    public void UpgradesShowTheirLevelsAndPayTheNextCost()
    {
        using Game g = Docked(500);
        g.Tab("SHOP");
        // At hull level 0 the next level costs 400, so 500 credits leave 100 after the purchase
        // checked below.
        Assert.Equal(new[] { "Scrap Hull", "100", "Plated Hull", "200", "400" }, new[] { "CurrentName", "CurrentValue", "NextName", "NextValue", "BtnBuy/Cost" }.Select(f => g.Text("Upgrades/Hull/" + f)));
        Assert.Equal("20", g.Text("Upgrades/Weapon/CurrentValue"));
        Assert.Equal("45", g.Text("Upgrades/Weapon/NextValue"));
        // Two pieces of cargo are set here and are still held after the purchase, so buying an
        // upgrade leaves cargo alone.
        g.Inv.loots[0].held = 2;
        g.Do("click Hull/BtnBuy", "wait 0.1");
        Assert.Equal((100, 1), (g.Save.Credits, g.Shop.HullLv));
        Assert.Equal(200, g.Ship.MaxHull);
        Assert.Equal(2, g.Inv.loots[0].held);
        // After the purchase the shop's main panel is no longer shown; the test puts the ship back
        // at the dock and reopens the tab before buying again.
        Assert.False(Active("TabShop/ShopMain"));
        g.Ship.transform.position = new Vector3(0, 5, 0);
        g.Do("wait 1").Tab("SHOP").Do("click Energy/BtnBuy");
        // With 100 credits left the energy upgrade cannot be paid for: a note appears, the fail
        // sound plays and the level stays at 0.
        Assert.Contains("[INSUFFICIENT CREDITS]", g.Notes);
        Assert.Contains(g.host.root.GetComponents<AudioSource>(), a => a.clip == g.Save.failPay);
        Assert.Equal(0, g.Shop.EnergyLv);
        g.Save.Credits = 10000;
        g.Ship.Energy = 500;
        g.Do("click Energy/BtnBuy", "click Cargo/BtnBuy", "click Cargo/BtnBuy", "click Weapon/BtnBuy", "wait 4");
        // The four purchases cost 500 for energy, 300 and 1200 for two cargo levels and 600 for
        // the weapon, leaving 7400.
        Assert.Equal(10000 - 500 - 300 - 1200 - 600, g.Save.Credits);
        // Over the four second wait, energy rises from 500 to about 1600, the value it has after
        // the upgrade.
        Assert.InRange(g.Ship.Energy, 1598, 1600);
        Assert.Equal("Trail1(Clone)", g.Ship.transform.Find("ThrustPoints/Thrust0").GetChild(0).name);
        Assert.Equal("/ 40", g.Text("Cargo/Max"));
        // At cargo level 2 the loot magnet radius is 2 × 2.2 + 3 = 7.4.
        Assert.Equal(2 * 2.2f + 3, g.Ship.transform.Find("LootMag").GetComponent<CircleCollider2D>().radius, 3);
        g.Tab("SHOP");
        // At the top cargo level the next name and value read MAX and the cost reads N/A; a
        // further click leaves `CargoLv` at 2.
        Assert.Equal(new[] { "MAX", "MAX", "N/A" }, new[] { "NextName", "NextValue", "BtnBuy/Cost" }.Select(f => g.Text("Upgrades/Cargo/" + f)));
        g.Do("click Cargo/BtnBuy");
        Assert.Equal(2, g.Shop.CargoLv);
        // The weapon's current value is now 45, the next value shown before the purchase.
        Assert.Equal("45", g.Text("Upgrades/Weapon/CurrentValue"));
    }

    [Fact]
    public void TestingModePaysNothingAndTheScreenButtonCyclesTheShopScreens()
    {
        using var g = new Game();
        g.Do("click BtnTesting", "click BtnStart", "wait 1");
        g.Ship.transform.position = new Vector3(0, 5, 0);
        g.Do("wait 1").Tab("SHOP");
        g.Do("click Weapon/BtnBuy");
        // In testing mode the weapon purchase goes through and credits read 100 afterwards.
        Assert.Equal((100, 1), (g.Save.Credits, g.Shop.WepLv));
        // The button's label names the screen it switches to: ITEMS while the upgrades are shown,
        // and UPGRADES while the items are shown.
        Assert.Equal("ITEMS", g.Text("BtnScreen/Text"));
        g.Do("click BtnScreen");
        Assert.True(Active("ShopMain/Items") && !Active("ShopMain/Upgrades"));
        Assert.Equal("UPGRADES", g.Text("BtnScreen/Text"));
        g.Do("click BtnScreen");
        Assert.True(Active("ShopMain/Upgrades"));
    }

    [Fact]
    public void ItemsAreBoughtShownAndUsedBelowNinetyFivePercent()
    {
        using Game g = Docked(500);
        g.Tab("SHOP").Do("click BtnScreen");
        Assert.Equal("150 C", g.Text("Repair/BtnBuy/Cost"));
        Assert.Null(GameObject.Find("Items/BtnUseRecharge"));
        g.Do("click Recharge/BtnBuy", "click Repair/BtnBuy");
        // Recharge and repair together cost 250, and the repair price shown is 150.
        Assert.Equal(250, g.Save.Credits);
        Assert.Equal("x1", g.Text("Items/BtnUseRecharge/Text"));
        Assert.Equal("x2", g.Text("Items/BtnUseRepair/Text"));
        // At full hull the repair is not used, so its count stays at x2; it is only used below 95
        // percent.
        g.Do("click BtnUseRepair");
        Assert.Equal("x2", g.Text("Items/BtnUseRepair/Text"));
        g.Ship.Hull = 50;
        g.Do("wait 0.5", "click BtnUseRepair");
        Assert.Equal("x1", g.Text("Items/BtnUseRepair/Text"));
        g.Do("wait 0.02");
        // Each update adds (100 − hull × 0.8) / 100. From 50 that gives 50 + 0.6 = 50.6, then 50.6
        // + 0.5952 ≈ 51.195 after the two updates of the 0.02 second wait.
        float first = 50 + (100 - 50 * 0.8f) / 100;
        Assert.Equal(first + (100 - first * 0.8f) / 100, g.Ship.Hull, 2);
        g.Do("wait 3");
        Assert.Equal(100, g.Ship.Hull);
        g.Ship.Energy = 400;
        g.Do("click BtnUseRecharge", "wait 5");
        // Using the last recharge removes its button, and energy climbs from 400 to about 1000.
        Assert.Null(GameObject.Find("Items/BtnUseRecharge"));
        Assert.InRange(g.Ship.Energy, 999, 1000);
    }

    [Fact]
    public void PaidRepairAndRechargeCostAShareOfWhatTheyAdd()
    {
        using Game g = Docked(100);
        g.Ship.Energy = 400;
        // Recharging from 400 to 1000 energy costs 60, one credit for each 10 energy, so 100
        // credits become 40.
        g.Do("click BtnRecharge");
        Assert.Equal(40, g.Save.Credits);
        g.Do("wait 5");
        g.Save.Credits = 5;
        g.Ship.Hull = 20;
        g.Do("wait 0.5", "click BtnRepair");
        // With only 5 credits the repair is refused and the hull stays at 20.
        Assert.Contains("[INSUFFICIENT CREDITS]", g.Notes);
        Assert.Equal(20, g.Ship.Hull);
        g.Save.Credits = 100;
        g.Do("click BtnRepair");
        Assert.Equal(100 - 6, g.Save.Credits);
    }

    [Fact]
    public void TeleportFadesTheShipHomeAndKeepsItSafeButNotWhileDocked()
    {
        using Game g = Docked();
        // Pressing teleport while docked leaves one use, x1, which the test spends once away from
        // the dock.
        g.Do("click BtnUseTele");
        Assert.Equal("x1", g.Text("Items/BtnUseTele/Text"));
        g.Ship.transform.position = new Vector3(100, 300, 0);
        g.Save.current.lastCore = 1;
        g.Do("wait 0.5", "click BtnUseTele", "wait 3.6");
        Assert.Null(GameObject.Find("Items/BtnUseTele"));
        // Part-way through the teleport the ship's collider is off; it is on again once the ship
        // arrives near core 1 at (300, 425), fully opaque.
        Assert.False(g.Ship.GetComponent<Collider2D>().enabled);
        g.Do("wait 0.5");
        Assert.InRange(((Vector2)g.Ship.transform.position - new Vector2(300, 425)).magnitude, 0, 3);
        Assert.Equal(1, g.Ship.GetComponent<SpriteRenderer>().color.a, 3);
        Assert.True(g.Ship.GetComponent<Collider2D>().enabled);
        // Right after arriving, setting the hull to 1 still reads 100; six seconds later the same
        // change holds.
        g.Ship.Hull = 1;
        Assert.Equal(100, g.Ship.Hull);
        g.Do("wait 6");
        g.Ship.Hull = 1;
        Assert.Equal(1, g.Ship.Hull);
    }
}
