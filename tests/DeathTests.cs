/*
 * Tests of the ship's death and what follows it. Death halves credits and saves them, empties the
 * session, and respawns a new ship at the last core after about seven seconds. They also cover ads
 * shown after some deaths, the two-press self-destruct, and the distance limits with their
 * warning, death and achievement.
 */
using System.IO;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class DeathTests
{
    [Fact]
    public void DeathHalvesCreditsClearsTheSessionAndRespawnsAtTheLastCoreAfterSevenSeconds()
    {
        using Game g = Game.Started();
        // Halving 301 credits gives 150, rounded down.
        g.Save.Credits = 301;
        g.Save.current.lastCore = 1;
        g.Inv.loots[2].held = 3;
        PlMan dead = g.Ship;
        dead.Hull = 0;
        g.Do("wait 0.1");
        Assert.Equal(150, g.Save.Credits);
        // The halved credits are already written to the save file at the moment of death.
        Assert.Contains("\"credits\":150", File.ReadAllText(Path.Combine(g.data, "savedGame1.gd")));
        Assert.Equal(0, g.Inv.totalLoot);
        Assert.DoesNotContain(g.host.root.GetComponentInChildren<QuestMan>().mainQuests, q => q.activeSelf);
        Assert.Null(GameObject.Find("LvMan/HUD"));
        Assert.Null(GameObject.Find("Menu/MenuConst"));
        Assert.False(g.Get<MusicPlayer>("LvMan/Music").audS.isPlaying);
        Assert.Equal("explodeShip", dead.GetComponent<Animator>().state);
        g.Do("wait 0.3");
        // Zeroing the hull again during the explosion does not halve the credits a second time.
        dead.Hull = 0;
        Assert.Equal(150, g.Save.Credits);
        g.Do("wait 6.4");
        // At 6.8 seconds the old ship is still the current one; by 7.1 a new ship has replaced it,
        // and the old object compares equal to null.
        Assert.Same(dead, g.Ship);
        g.Do("wait 0.3");
        Assert.NotSame(dead, g.Ship);
        Assert.True(dead == null);
        // With `lastCore` 1, the ship respawns at (300, 425) with full hull and energy.
        Assert.Equal(new Vector3(300, 425, 0), g.Ship.transform.position);
        Assert.Equal((g.Ship.MaxHull, g.Ship.MaxEnergy), (g.Ship.Hull, g.Ship.Energy));
        Assert.NotNull(GameObject.Find("LvMan/HUD"));
        Assert.True(g.Get<MusicPlayer>("LvMan/Music").audS.isPlaying);
    }

    [Fact]
    public void WithAdsOnEveryTwoOrThreeDeathsShowAnAd()
    {
        using Game g = Game.Started();
        for (int i = 0; i < 3; i++)
        {
            // Zero energy also kills the ship, and each 7.1 second wait covers the respawn.
            g.Ship.Energy = 0;
            g.Do("wait 7.1");
        }
        Assert.Single(g.output, l => l == "Ad shown: video");

        // After toggling `BtnAds` in the settings and starting again, three more deaths add no ad
        // to the output.
        g.Tab("SETTINGS").Do("click BtnExit", "click BtnSettings", "click BtnAds", "click Settings/BtnBack", "click BtnStart", "wait 1");
        for (int i = 0; i < 3; i++)
        {
            g.Ship.Energy = 0;
            g.Do("wait 7.1");
        }
        Assert.Single(g.output, l => l == "Ad shown: video");
    }

    [Fact]
    public void SelfDestructAsksOnceThenKillsOnTheSecondPress()
    {
        using Game g = Game.Started();
        g.Tab("SETTINGS").Do("click BtnSelfDestruct");
        Assert.Contains("[CLICK AGAIN TO CONFIRM SELF-DESTRUCT]", g.Notes);
        Assert.Equal(new Color(1f, .64f, 0, 1), g.Lv.selfDestructImg.color);
        // The first press tints the button orange; after three seconds it is white again, and the
        // next press counts only as a first press.
        g.Do("wait 3");
        Assert.Equal(Color.white, g.Lv.selfDestructImg.color);
        g.Do("click BtnSelfDestruct");
        Assert.Null(g.Ship.GetComponent<Animator>().state);
        g.Do("click BtnSelfDestruct");
        Assert.Equal("explodeShip", g.Ship.GetComponent<Animator>().state);
        Assert.Null(GameObject.Find("LvMan/HUD"));
    }

    [Fact]
    public void PastTheDistanceLimitsComeTheWarningThenDeathAndTheEscapeAchievement()
    {
        using Game g = Game.Started();
        // At a height of 2250 the warning repeats about every five seconds; at 2650 the ship
        // explodes and the escape achievement is set to 100.
        g.Ship.transform.position = new Vector3(0, 2250, 0);
        g.Ship.Hull = g.Ship.MaxHull;
        g.Do("wait 5");
        Assert.Equal(1, g.Notes.Count(n => n == "[TURN BACK NOW]"));
        Assert.Contains(g.host.root.GetComponents<AudioSource>(), a => a.clip == g.Lv.dangerSound);
        g.Do("wait 5");
        Assert.Equal(2, g.Notes.Count(n => n == "[TURN BACK NOW]"));
        g.Ship.transform.position = new Vector3(0, 2650, 0);
        g.Do("wait 5");
        Assert.Equal("explodeShip", g.Ship.GetComponent<Animator>().state);
        Assert.Equal(100, PlayGamesPlatform.Instance.achievements["ACHIEVEMENT_ID_PLACEHOLDER_1"]);
    }
}
