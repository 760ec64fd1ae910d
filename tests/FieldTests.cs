/*
 * Exercises the asteroid field through the shared Game harness. Each test starts a session,
 * usually parks the ship at (0, 200) in open space, runs frames with wait commands and reads
 * asteroid, ship, save and HUD state back from the scene. Rock spawns one asteroid through the
 * scene's AstSpawn and freezes it so the test alone moves it, and Rocks lists the asteroids alive
 * at that moment. The tests cover spawn limits, removal in base zones and at the world edge, bolt
 * and ram damage with their payouts, and the low hull and energy warnings.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FieldTests
{
    // A started game with the ship parked out in the field, away from every base zone.
    static Game InField(int seed = 1)
    {
        return Game.Started(seed).Place(0, 200);
    }

    /// <summary>
    /// Spawns one asteroid and returns it as the child at index before, which relies on Spawn
    /// appending exactly one child at the end of the parent's list; spawnDist is passed straight
    /// through and feeds the payout checked below.
    /// </summary>
    static AstMan Rock(Vector2 at, float area, float spawnDist)
    {
        var spawn = GameObject.Find("LvMan/Asteroids").GetComponent<AstSpawn>();
        int before = spawn.transform.childCount;
        spawn.Spawn(at, Vector2.zero, area, spawnDist);
        AstMan rock = spawn.transform.GetChild(before).GetComponent<AstMan>();
        // Velocity and spin are cleared so the asteroid stays where it was put until a test moves
        // it.
        rock.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        rock.GetComponent<Rigidbody2D>().angularVelocity = 0;
        return rock;
    }

    /// <summary>
    /// Queried fresh on every call, so the result reflects asteroids spawned or destroyed since the
    /// last frame.
    /// </summary>
    static IEnumerable<AstMan> Rocks()
    {
        return GameObject.Find("LvMan/Asteroids").GetComponentsInChildren<AstMan>();
    }

    [Fact]
    public void AsteroidsSpawnAheadAroundTheShipUpToTheCapAndStopInABaseZone()
    {
        using Game g = InField();
        g.Ship.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        var seen = new HashSet<AstMan>();
        for (int frame = 0; frame < 1500; frame++)
        {
            g.host.Wait(0.02f);
            // Expected health per unit of mass, from Lv.dist: at dist 1000 this is (1000 /
            // 200)^2.2 / 40, about 34.5 / 40 or 0.86.
            float mult = Mathf.Pow(g.Lv.dist / 2 / 100f, 2.2f) / 40;
            // seen.Add is true only for an asteroid not met before, so each one is checked once,
            // in the frame it first appears.
            foreach (AstMan rock in Rocks().Where(r => seen.Add(r)))
            {
                Assert.InRange(((Vector2)(rock.transform.position - g.Ship.transform.position)).magnitude, 63, 67.5f);
                Assert.Equal(rock.GetComponent<Rigidbody2D>().mass * mult, rock.startHealth, 0);
            }
            // 1000 / 700 is integer division giving 1, so with the ship at rest the cap is 1 + 10
            // + 0 = 11 asteroids named Asteroid0.
            Assert.InRange(Rocks().Count(r => r.name.StartsWith("Asteroid0")), 0, 1000 / 700 + 10 + (int)g.Ship.speed / 5);
        }
        Assert.True(seen.Count >= 5);
        // Both spin directions must occur among the spawned asteroids.
        Assert.Contains(seen, r => r.GetComponent<Rigidbody2D>().angularVelocity > 0);
        Assert.Contains(seen, r => r.GetComponent<Rigidbody2D>().angularVelocity < 0);

        // (0, 25) lies in a base zone; after 20 more seconds there, any asteroid not already in
        // seen would be a new spawn, which the last assert rules out.
        g.Ship.transform.position = new Vector3(0, 25, 0);
        g.Do("wait 0.1");
        g.Do("wait 20");
        Assert.DoesNotContain(Rocks(), r => !seen.Contains(r));
    }

    [Fact]
    public void AnAsteroidEnteringABaseZoneIsRemovedWithoutLootAndTheBoundaryDestroysWhatLeaves()
    {
        using Game g = InField();
        // Seventy units above the origin and moving down at 10 units/s, it reaches the base zone
        // within the one-second wait.
        AstMan rock = Rock(new Vector2(0, 70), 9, 1000);
        int credits = g.Save.Credits;
        rock.GetComponent<Rigidbody2D>().velocity = new Vector2(0, -10);
        g.Do("wait 1");
        // Unity overloads == so a destroyed object compares equal to null while the C# reference
        // remains.
        Assert.True(rock == null);
        Assert.Equal(credits, g.Save.Credits);
        Assert.Empty(GameObject.Find("LvMan/Asteroids").GetComponentsInChildren<LootMan>());

        // At 50 units/s it covers 25 units in half a second, taking it from x 2995 past x 3000.
        AstMan far = Rock(new Vector2(2995, 0), 9, 1000);
        far.GetComponent<Rigidbody2D>().velocity = new Vector2(50, 0);
        g.Do("wait 0.5");
        Assert.True(far == null);
    }

    [Fact]
    public void BoltHitsTakeHealthAndABrokenAsteroidPaysSplitsExplodesAndDropsLoot()
    {
        using Game g = InField(3);
        // From the default Touchstick, two clicks of the scheme button select Keyboard, and
        // closing the menu lets the Fire1 key command reach the ship.
        g.Tab("SETTINGS").Do("click BtnControlScheme", "click BtnControlScheme", "click BtnMenu", "wait 1");
        AstMan rock = Rock(new Vector2(0, 215), 36, 400);
        float mass = rock.GetComponent<Rigidbody2D>().mass;
        Assert.True(mass >= 30);
        float start = rock.startHealth;
        int credits = g.Save.Credits;
        int score = g.Save.Score;
        g.Do("key Fire1 1", "wait 0.2");
        // A single bolt within 0.2 s takes between 4 and 6 health, and its hit pushes the asteroid
        // up, away from the ship below it.
        Assert.InRange(rock.Health, start - 6, start - 4);
        Assert.True(rock.GetComponent<Rigidbody2D>().velocity.y > 0);
        // Holds the asteroid in place each frame while firing; the loop also ends at a fifth of
        // its starting health, yet the assert after it needs the asteroid already gone by then.
        for (int frame = 0; frame < 3000 && rock != null && rock.Health > start * 0.2f; frame++)
        {
            rock.transform.position = new Vector3(0, 215, 0);
            rock.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            g.Do("wait 0.02");
        }
        g.Do("key Fire1 0");
        Assert.True(rock == null);
        // Pay rises with mass and the square root of spawnDist: for mass 36, (int)(36 * 20 / 80) =
        // 9, added to both credits and score.
        int pay = (int)(mass * Mathf.Sqrt(400) / 80);
        Assert.Equal(credits + pay, g.Save.Credits);
        Assert.Equal(score + pay, g.Save.Score);
        // Breaking leaves two fragments whose names start with "Asteroid " and a space, unlike the
        // Asteroid0 names of spawned ones.
        Assert.Equal(2, Rocks().Count(r => r.name.StartsWith("Asteroid ")));
        ExplosionMan boom = g.Lv.fxHolder.GetComponentsInChildren<ExplosionMan>().Single(e => e.name == "AsteroidExplosion(Clone)");
        // For mass 36 the effect scale is 36 / 60 + 0.3 = 0.9 and the volume 0.36 + 0.2 = 0.56,
        // clamped to at most 1.
        Assert.Equal(mass / 60 + 0.3f, boom.transform.Find("Effect").localScale.x, 3);
        Assert.Equal(Mathf.Clamp01(mass / 100 + 0.2f), boom.GetComponent<AudioSource>().volume, 3);
    }

    [Fact]
    public void RammingAnAsteroidFasterThanEightHurtsBothThenBriefImmunity()
    {
        using Game g = InField();
        AstMan rock = Rock(new Vector2(0, 210), 16, 0);
        float start = rock.startHealth;
        g.Ship.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 20);
        g.Do("wait 0.5");
        float damage = g.Ship.MaxHull - g.Ship.Hull;
        // Ram damage falls between 14% and 20% of the asteroid's starting health, and the asteroid
        // loses exactly what the hull lost.
        Assert.InRange(damage, 14 * start / 100, 20 * start / 100);
        Assert.Equal(start - damage, rock.Health, 2);
        Assert.Single(g.Lv.fxHolder.GetComponentsInChildren<ExplosionMan>(), e => e.name == "HitExplosion(Clone)");
        float fill = GameObject.Find("Hull/Mask/Fill").GetComponent<RectTransform>().offsetMax.y;
        // At 60% hull the fill's offsetMax.y is -(200 * 0.4) = -80.
        Assert.Equal(-(200 * (1 - g.Ship.Hull / g.Ship.MaxHull)), fill, 2);

        // A second asteroid 6 units to the side is then struck at 5 units/s, below 8, and the hull
        // must not change.
        AstMan slow = Rock((Vector2)g.Ship.transform.position + new Vector2(6, 0), 16, 0);
        float hull = g.Ship.Hull;
        g.Ship.GetComponent<Rigidbody2D>().velocity = new Vector2(5, 0);
        g.Do("wait 1");
        Assert.Equal(hull, g.Ship.Hull);
    }

    /// <summary>
    /// Samples the image colour every 0.1 s of game time and returns the distinct colours, so a
    /// blinking bar yields both of its colours.
    /// </summary>
    static HashSet<Color> Colours(Game g, Image image, float seconds)
    {
        var seen = new HashSet<Color>();
        for (float t = 0; t < seconds; t += 0.1f)
        {
            g.Do("wait 0.1");
            seen.Add(image.color);
        }
        return seen;
    }

    [Fact]
    public void LowHullAndEnergyTurnTheBarsOrangeThenRedWithTheAlarm()
    {
        using var g = new Game();
        g.Do("click BtnStart", "wait 1");
        Color orange = new Color(1, 0.5f, 0), red = new Color(1, 0, 0);
        g.Ship.Hull = g.Ship.MaxHull * 0.4f;
        Assert.Equal(new[] { orange }, Colours(g, g.Lv.hullBtnImage, 4));
        Assert.Equal(orange, GameObject.Find("Hull/Holder").GetComponent<Image>().color);
        g.Ship.Hull = g.Ship.MaxHull * 0.2f;
        // At 20% hull the bar alternates; ordering by descending green puts orange before red for
        // the comparison.
        Assert.Equal(new[] { orange, red }, Colours(g, g.Lv.hullBtnImage, 4).OrderBy(c => -c.g));
        Assert.Contains(g.Ship.GetComponents<AudioSource>(), a => a.clip == g.Ship.lowHullSound);
        // Energy is still full here, so its bar stays white; at 20% red appears and the low energy
        // sound is attached.
        Assert.Equal(new[] { Color.white }, Colours(g, g.Lv.energyBtnImage, 4));
        g.Ship.Energy = g.Ship.MaxEnergy * 0.2f;
        Assert.Contains(red, Colours(g, g.Lv.energyBtnImage, 4));
        Assert.Contains(g.Ship.GetComponents<AudioSource>(), a => a.clip == g.Ship.lowEnergySound);
    }
}
