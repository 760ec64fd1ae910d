/*
 * Drives a started game through `Game.Do` UI commands and timed waits, then checks quest progress,
 * log playback and the ending sequence. `FlyInto` moves the ship onto a core from above. `Quest`
 * checks that the active quest object, the save file on disk and the log text all agree, then
 * returns the quest number. Each test builds its own `Game` in a `using` block.
 */
using System.IO;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class QuestTests
{
    static void FlyInto(Game g, Vector2 core)
    {
        // Starts the ship 12 units straight above the core and gives it a downward velocity of 6,
        // then waits one second so the core's trigger can react.
        g.Ship.transform.position = core + new Vector2(0, 12);
        g.Ship.GetComponent<Rigidbody2D>().velocity = new Vector2(0, -6);
        g.Do("wait 1");
    }

    static int Quest(Game g)
    {
        var quests = g.host.root.GetComponentInChildren<QuestMan>().mainQuests;
        // Exactly one main quest object may be active at a time; zero or two means the chain
        // skipped or stacked a quest.
        Assert.Single(quests, q => q.activeSelf);
        // Reads the save file back from disk, so this passes only if the quest change was written
        // out, not just held in memory.
        Assert.Contains("\"currentQuestNum\":" + g.Save.current.currentQuestNum, File.ReadAllText(Path.Combine(g.data, "savedGame1.gd")));
        Assert.Equal(quests[g.Save.current.currentQuestNum].GetComponent<QuestParent>().mes, g.Text("TabLog/Message"));
        return g.Save.current.currentQuestNum;
    }

    [Fact]
    public void TheQuestChainRunsFromTheFirstQuestToTheEndGameControls()
    {
        using var g = new Game();
        g.Do("click BtnStart", "wait 0.4");
        // Hull is still 100 at 0.4 s and reads 20 by 0.6 s, so the damage lands between those two
        // checks.
        Assert.Equal(100, g.Ship.Hull);
        g.Do("wait 0.2");
        Assert.Equal((20f, 100, 0), (g.Ship.Hull, g.Save.Credits, g.Save.Score));
        Assert.Equal("LOG", g.Text("Tabs/Title"));
        // A zero target means the GPS pointer has not yet been aimed at any core.
        Assert.Equal(Vector3.zero, g.Lv.gpsT.target);
        Assert.Equal(0, Quest(g));

        FlyInto(g, Scene.CorePositions[0]);
        Assert.Equal(1, Quest(g));
        // Eight seconds lets the repair finish; quest 2 then points the GPS at core 1.
        g.Do("click BtnRepair", "wait 8");
        Assert.Equal(2, Quest(g));
        Assert.Equal(Color.white, g.Lv.hullBtnImage.color);
        Assert.True(g.Lv.gpsT.gameObject.activeSelf);
        Assert.Equal((Vector3)Scene.CorePositions[1], g.Lv.gpsT.target);

        FlyInto(g, Scene.CorePositions[1]);
        Assert.Equal(3, Quest(g));
        // Reaching core 1 shows a video ad, switches the music, records core 1 as the last core
        // and fully unlocks the achievement.
        Assert.Contains("Ad shown: video", g.output);
        Assert.Equal("Deep Field", g.Get<MusicPlayer>("LvMan/Music").audS.clip.name);
        Assert.Equal(1, g.Save.current.lastCore);
        Assert.Equal(100, PlayGamesPlatform.Instance.achievements[GPachi.achievement_epsilon]);

        // Quest 3 advances once credits reach 1000, and quest 4 once loot slot 11 is held; each
        // needs just over a second to be noticed.
        g.Save.Credits = 1000;
        g.Do("wait 1.1");
        Assert.Equal(4, Quest(g));
        g.Inv.loots[11].held = 1;
        g.Do("wait 1.1");
        Assert.Equal(5, Quest(g));
        // The end-game panel does not exist until the ship flies back to core 0 with quest 5
        // active.
        Assert.Null(GameObject.Find("MenuConst/EndGameHolder"));
        FlyInto(g, Scene.CorePositions[0]);
        Assert.Equal(6, Quest(g));
        Assert.Equal("[DEPLOY GLITCH]", g.Text("EndGameHolder/Text"));
        Assert.NotNull(GameObject.Find("EndGameHolder/BtnEndGame"));
    }

    [Fact]
    public void ABoltFiredThroughTheQuestTargetLeavesTheQuestOpen()
    {
        using Game g = Game.Started();
        // Turning the ship 180 degrees points its shots the other way, and the quest number must
        // stay 0 after the shot is fired.
        g.Ship.transform.rotation = Quaternion.Euler(0, 0, 180);
        g.Do("click BtnMenu", "wait 1", "drag BtnFire 600 100", "wait 0.5", "up BtnFire", "wait 0.5");
        Assert.Equal(0, g.Save.current.currentQuestNum);
    }

    [Fact]
    public void TheLogButtonPlaysAndStopsTheLogWhichAlsoEndsWithItsClip()
    {
        using var g = new Game();
        g.Do("click BtnStart", "wait 1");
        var log = g.host.root.GetComponentInChildren<LogMan>();
        // The stop icon is showing, so the log is already playing right after the start.
        Assert.True(log.icnStop.activeSelf && !log.icnPlay.activeSelf);
        g.Do("click BtnLog");
        Assert.True(!log.icnStop.activeSelf && log.icnPlay.activeSelf);
        Assert.False(log.ps.IsPlaying);
        // Away from the LOG tab, the log button is not found, so the click does nothing.
        g.Do("click BtnINVENTORY", "click BtnMenu", "wait 1", "click BtnLog");
        Assert.Null(GameObject.Find("TabLog/BtnLog"));
        g.Tab("LOG").Do("click BtnLog");
        Assert.Equal("LOG", g.Text("Tabs/Title"));
        Assert.True(log.ps.IsPlaying && log.icnStop.activeSelf);
        // After 21 seconds the log has ended on its own, the icons are back to play, and the music
        // volume matches 0.8 to three decimals.
        g.Do("wait 21");
        Assert.True(!log.icnStop.activeSelf && log.icnPlay.activeSelf);
        Assert.Equal(0.8f, g.Get<MusicPlayer>("LvMan/Music").audS.volume, 3);
    }

    [Fact]
    public void TheEndingExplodesTheCoreRollsTheCreditsAndContinueReportsTheGame()
    {
        using var g = new Game();
        g.Do("click BtnStart", "wait 1");
        g.Save.current.score = 4321;
        // Jumps straight to quest 6, the end-game quest, with a known score so the analytics event
        // and leaderboard submission can be matched later.
        g.host.root.GetComponentInChildren<QuestMan>().CurrentQuestNum = 6;
        g.Ship.transform.position = new Vector3(300, 405, 0);
        g.Do("wait 0.5");
        Assert.Equal("[GLITCH ON BOARD]", g.Text("EndGameHolder/Text"));
        // The ship is moved closer in two steps, each followed by a wait, before it reaches (0, 5)
        // near the core and the end-game button is pressed.
        g.Ship.transform.position = new Vector3(150, 200, 0);
        g.Do("wait 0.5");
        g.Ship.transform.position = new Vector3(0, 5, 0);
        g.Do("wait 0.5", "click BtnEndGame");
        // Pressing end-game sets credits to 100, starts the core explosion, stops the ship and
        // removes the HUD.
        Assert.Equal(100, g.Save.Credits);
        Assert.Equal("explodeCore", g.Get<Animator>("CoreList/Core0").state);
        Assert.Equal(Vector2.zero, g.Ship.GetComponent<Rigidbody2D>().velocity);
        Assert.Null(GameObject.Find("LvMan/HUD"));
        // The waits follow the ending timeline: the ship explodes by 9 s, the credits roll by 12
        // s, and at 27 s the ship exists with no HUD.
        g.Do("wait 9");
        Assert.Equal("explodeShip", g.Ship.GetComponent<Animator>().state);
        g.Do("wait 3");
        Assert.NotNull(GameObject.Find("Credits/Roll"));
        g.Do("wait 5");
        Assert.Equal("Deep Field", g.Get<MusicPlayer>("LvMan/Music").audS.clip.name);
        g.Do("wait 10");
        Assert.True(g.Ship != null && GameObject.Find("LvMan/HUD") == null);
        // Continue sends the game-over event with the score, clears the credits, opens the Support
        // menu, shows a rewarded ad and submits the leaderboard score.
        g.Do("click BtnContinue");
        Assert.Contains("Analytics: gameOver score=4321", g.output);
        g.Do("wait 2");
        Assert.Null(GameObject.Find("Credits/Roll"));
        Assert.Equal("Support", g.Text("IntroMenu/Title"));
        Assert.Contains("Ad shown: rewardedVideo", g.output);
        Assert.Contains("[THANK YOU FOR YOUR SUPPORT!]", g.Notes);
        Assert.Equal(100, PlayGamesPlatform.Instance.achievements["ACHIEVEMENT_ID_PLACEHOLDER_2"]);
        Assert.False(PlayGamesPlatform.Instance.achievements.ContainsKey("ACHIEVEMENT_ID_PLACEHOLDER_3"));
        Assert.Contains("Play Games leaderboard LEADERBOARD_ID_PLACEHOLDER: best 4321", g.output);
    }
}
