/*
 * Checks that the start button begins a new game on save file 1: it writes that file, shows the
 * HUD, hides the intro menu and places the player at (0, 25) above core zero.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartButtonStartsNewGameOnFileOneAboveCoreZero()
    {
        using var g = new Game();
        Assert.Equal("Play", g.Text("IntroMenu/Title"));
        Assert.StartsWith("Version ", g.Text("Play/Version"));
        g.Do("click BtnStart", "wait 5");
        Assert.Contains("[NEW GAME STARTED ON FILE 1]", g.Notes);
        Assert.Equal(100, g.Save.Credits);
        Assert.True(File.Exists(Path.Combine(g.data, "savedGame1.gd")));
        Assert.True(GameObject.Find("LvMan/HUD") != null);
        Assert.Equal(new Vector3(0, 25, 0), GameObject.Find("LvMan/player").transform.position);
        Assert.False(g.host.root.transform.Find("IntroMenu").gameObject.activeSelf);
    }
}
