/*
 * Checks the heads-up display of a running session: the menu button and its open and close
 * animation, the base, closest and quest pointers, fading notes and the music controls. Each test
 * drives the scene with Game.Do and reads text, colours and CanvasGroup values back by object
 * path.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HudTests
{
    [Fact]
    public void TheTabButtonOpensAndClosesTheMenuAndASecondPressEndsTheAnimation()
    {
        using Game g = Game.Started();
        var hud = g.Get<HudMan>("LvMan/Menu");
        g.Do("click BtnMenu", "wait 1");
        Assert.Equal("OPEN", g.Text("BtnMenu/Text"));
        Assert.Equal(1, g.Get<CanvasGroup>("HUD/Energy").alpha);
        // A click while the menu is closed starts the animation; the label changes only once it
        // ends, when the HUD energy bar is hidden, quick eject is disabled and the SHOP tab shows.
        g.Do("click BtnMenu");
        Assert.True(hud.acting);
        Assert.Equal("OPEN", g.Text("BtnMenu/Text"));
        g.Do("wait 0.5");
        Assert.Equal("CLOSE", g.Text("BtnMenu/Text"));
        Assert.Equal(0, g.Get<CanvasGroup>("HUD/Energy").alpha);
        Assert.False(g.Get<CanvasGroup>("HUD/BtnQuickEject").interactable);
        Assert.Equal("SHOP", g.Text("Tabs/Title"));
        g.Do("click BtnSETTINGS");
        Assert.Equal("SETTINGS", g.Text("Tabs/Title"));
        Assert.Null(GameObject.Find("Tabs/TabShop"));
        // Two quick clicks on an open menu end with it closed and the animation finished, so the
        // second press completes the running animation.
        g.Do("click BtnMenu", "click BtnMenu");
        Assert.False(hud.acting);
        Assert.Equal("OPEN", g.Text("BtnMenu/Text"));
        Assert.Null(GameObject.Find("Menu/MenuWindow"));
        Assert.Equal(1, g.Get<CanvasGroup>("HUD/BtnQuickEject").alpha);
    }

    [Fact]
    public void TheBasePointerReadsBaseThenTheDistanceThenScrambles()
    {
        using Game g = Game.Started();
        Transform ring = GameObject.Find("GPS/Ring").transform;
        // Right after the start the base pointer reads 0125 and points down.
        Assert.Equal("0125", g.Text("GPS/Text"));
        Assert.Equal(-1, ring.up.y, 3);
        g.Place(10, 5);
        Assert.Equal("BASE", g.Text("GPS/Text"));
        g.Place(-300, 0);
        // Three hundred units west of the base it reads 1500 and the ring points +x.
        Assert.Equal("1500", g.Text("GPS/Text"));
        Assert.Equal(1, ring.up.x, 3);
        g.Place(0, -2100);
        string first = g.Text("GPS/Text");
        g.Do("wait 0.1");
        // At 2100 units out the reading is still a number below 9999 but changes from one frame to
        // the next.
        Assert.True(int.Parse(first) < 9999 && first != g.Text("GPS/Text"));
    }

    [Fact]
    public void TheClosestAndQuestPointersTakeTheirCoresColours()
    {
        using Game g = Game.Started();
        g.Ship.transform.position = new Vector3(250, 350, 0);
        g.Do("wait 5");
        Assert.Equal(Scene.CoreColours[1], g.Get<Image>("GPSClosest/Ring/Point").color);
        // Setting quest 1 and calling NextQuest aims the quest pointer at (300, 400); from (250,
        // 350) the distance 70.71 gives (int)707.1 / 2 - 100 = 253, shown as 0253.
        g.Save.current.currentQuestNum = 1;
        g.host.root.GetComponentInChildren<QuestMan>().NextQuest();
        g.Do("wait 0.1");
        Assert.Equal(Scene.CoreColours[1], g.Get<Image>("GPSTargeted/Ring/Point").color);
        float distance = (new Vector2(300, 400) - (Vector2)g.Ship.transform.position).magnitude;
        Assert.Equal(((int)(distance * 10) / 2 - 100).ToString("0000"), g.Text("GPSTargeted/Text"));
    }

    [Fact]
    public void ANoteShowsInCapitalsFadesInHoldsFadesOutAndReplacesOlderOnes()
    {
        using var g = new Game();
        g.Do("click BtnFile3");
        Text note = GameObject.Find("NoteHolder").transform.GetChild(0).GetComponent<Text>();
        // Selecting file 3 posts its note in capitals within brackets.
        Assert.Equal("[NOW USING FILE 3]", note.text);
        g.Do("wait 0.1");
        // Alpha is 0.3 to 0.5 at 0.1 s, full by 0.6 s, partly faded at 1.15 s, and the note is
        // gone by 1.65 s.
        Assert.InRange(note.color.a, 0.3f, 0.5f);
        g.Do("wait 0.5");
        Assert.Equal(1, Mathf.Clamp01(note.color.a), 3);
        g.Do("wait 0.55");
        Assert.InRange(note.color.a, 0.2f, 0.8f);
        g.Do("wait 0.5");
        Assert.True(note == null);
        // Two notes in a row leave only the newer one.
        g.Do("click BtnFile1", "click BtnFile2", "wait 0.1");
        Assert.Equal(new[] { "[NOW USING FILE 2]" }, GameObject.Find("NoteHolder").GetComponentsInChildren<Text>().Select(t => t.text));
    }

    [Fact]
    public void MusicTracksWrapStopStartPauseWithTheSessionAndGoQuietForALog()
    {
        using Game g = Game.Started();
        var mp = g.Get<MusicPlayer>("LvMan/Music");
        Assert.True(mp.audS.isPlaying);
        // Previous wraps round to Core Glitch, and the intro menu's track label shows the same.
        g.Tab("SETTINGS").Do("click BtnPrevTrack");
        Assert.Equal("Core Glitch", g.Text("TabSettings/Music/Track"));
        Assert.Equal("Core Glitch", g.host.root.transform.Find("IntroMenu/ScreenHolder/Settings/Music/Track").GetComponent<Text>().text);
        g.Do("click BtnNextTrack", "click BtnNextTrack");
        Assert.Equal("Deep Field", mp.audS.clip.name);
        g.Do("click BtnStopStart");
        Assert.False(mp.audS.isPlaying);
        g.Do("click BtnStopStart", "slide TabSettings/Music/Slider 0.6");
        Assert.Equal(0.6f, mp.audS.volume, 3);
        // After these clicks the volume is half the slider value, 0.3 of 0.6, and the next BtnLog
        // click restores it.
        g.Do("click BtnLOG", "click BtnLog", "click BtnLog");
        Assert.Equal(0.3f, mp.audS.volume, 3);
        g.Do("click BtnLog");
        Assert.Equal(0.6f, mp.audS.volume, 3);
    }
}
