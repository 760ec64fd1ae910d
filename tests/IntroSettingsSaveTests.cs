/*
 * Covers the intro screens and what outlives a session: the settings file, the save files and the
 * message of the day fetched over HTTP. File reads straight from the Game's temporary data folder,
 * so the JSON on disk is compared exactly. Game.Restart quits the host and starts another on the
 * same folder, which is how settings and saves are checked in a second run. Platform calls are
 * observed as lines the host writes to output, such as the Android intent calls and OpenURL.
 */
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class IntroSettingsSaveTests
{
    static string File(Game g, string name)
    {
        return System.IO.File.ReadAllText(Path.Combine(g.data, name));
    }

    [Fact]
    public void IntroScreensSwitchAndShareAndPagePrint()
    {
        using var g = new Game();
        Assert.Equal("Thanks for playing!", g.Text("IntroMenu/Motd"));
        // Support replaces the Play screen, and Back brings it back; only one screen exists under
        // ScreenHolder at a time.
        g.Do("click BtnSupport");
        Assert.Equal("Support", g.Text("IntroMenu/Title"));
        Assert.Null(GameObject.Find("ScreenHolder/Play"));
        g.Do("click BtnShare", "click BtnOpenPage", "click Support/BtnBack");
        Assert.Equal("Play", g.Text("IntroMenu/Title"));
        Assert.Null(GameObject.Find("ScreenHolder/Support"));
        Assert.Contains("Android: android.content.Intent.setType(\"text/plain\")", g.output);
        Assert.Contains(g.output, l => l.Contains("putExtra(\"android.content.Intent.EXTRA_SUBJECT\", \"Secret of the Cores\")"));
        Assert.Contains(g.output, l => l.Contains("createChooser(android.content.Intent, \"Share Via\")"));
        Assert.Contains(g.output, l => l.StartsWith("Android: com.unity3d.player.UnityPlayer.currentActivity.startActivity"));
        Assert.Contains("OpenURL: http://studio.example/productions/games/secret-of-the-cores/", g.output);
    }

    [Fact]
    public void MessageOfTheDayComesThroughTheProxySetting()
    {
        // Port 0 lets the OS choose a free loopback port; the task answers one request with the
        // 15-byte body that Content-Length declares, then closes.
        var server = new TcpListener(IPAddress.Loopback, 0);
        server.Start();
        string request = null;
        Task serve = Task.Run(() =>
        {
            using TcpClient client = server.AcceptTcpClient();
            NetworkStream s = client.GetStream();
            var buffer = new byte[4096];
            request = Encoding.ASCII.GetString(buffer, 0, s.Read(buffer, 0, buffer.Length));
            byte[] reply = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 15\r\nConnection: close\r\n\r\nNew core found!");
            s.Write(reply, 0, reply.Length);
        });
        IWebProxy before = HttpClient.DefaultProxy;
        // Setting HttpClient.DefaultProxy routes the host's HTTP request through the listener, so
        // the request line carries the absolute URL as a proxy receives it.
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port);
        try
        {
            using var g = new Game();
            // The reply body is expected on screen as soon as the Game is built.
            Assert.Equal("New core found!", g.Text("IntroMenu/Motd"));
            Assert.StartsWith("GET http://studio.example/productions/games/secret-of-the-cores/motd.txt", request);
        }
        finally
        {
            // Restored in finally so later tests get the previous proxy even when an assert fails.
            HttpClient.DefaultProxy = before;
            server.Stop();
        }
    }

    [Fact]
    public void FirstStartWritesDefaultSettingsAndChangesAreKeptForTheNextStart()
    {
        using var g = new Game();
        // The first start writes the default settings; controlScheme 1 shows as Touchstick.
        Assert.Equal("{\"controlScheme\":1,\"ads\":true,\"fastMenu\":false,\"volume\":0.8,\"musicVolume\":0.8}", File(g, "gameSettings.gd"));
        g.Do("click BtnSettings");
        Assert.Equal("Touchstick", g.Text("Settings/BtnControlScheme/Text"));
        Assert.Equal("0.80", g.Text("Settings/Volume/Value"));
        Assert.Equal("0.80", g.Text("Settings/Music/Value"));
        // Changes apply at once: volume to AudioListener.volume, music to the player's source,
        // each shown to two decimals.
        g.Do("click BtnAds", "click BtnFastUI", "slide Settings/Volume/Slider 0.5", "slide Settings/Music/Slider 0.3");
        Assert.Equal("Ads: Off", g.Text("Settings/BtnAds/Text"));
        Assert.Equal("Fast UI: On", g.Text("Settings/BtnFastUI/Text"));
        Assert.Equal(0.5f, AudioListener.volume);
        Assert.Equal("0.50", g.Text("Settings/Volume/Value"));
        Assert.Equal(0.3f, g.Get<MusicPlayer>("LvMan/Music").audS.volume);
        Assert.Equal("0.30", g.Text("Settings/Music/Value"));
        g.Do("click Settings/BtnBack", "click BtnTesting");
        Assert.Equal("Testing: True", g.Text("Play/BtnTesting/Text"));

        // The second run reads the file written by the first.
        g.Restart();
        g.Do("click BtnSettings");
        Assert.Equal("Ads: Off", g.Text("Settings/BtnAds/Text"));
        Assert.Equal("Fast UI: On", g.Text("Settings/BtnFastUI/Text"));
        Assert.Equal("0.50", g.Text("Settings/Volume/Value"));
        Assert.Equal(0.3f, g.Get<MusicPlayer>("LvMan/Music").audS.volume);

        // Defaults resets the values and rewrites the file to the first-start JSON.
        g.Do("click BtnDefaults");
        Assert.Contains("[DEFAULT SETTINGS RESTORED]", g.Notes);
        Assert.Equal("Ads: On", g.Text("Settings/BtnAds/Text"));
        Assert.Equal("Fast UI: Off", g.Text("Settings/BtnFastUI/Text"));
        Assert.Equal("0.80", g.Text("Settings/Volume/Value"));
        Assert.Equal("{\"controlScheme\":1,\"ads\":true,\"fastMenu\":false,\"volume\":0.8,\"musicVolume\":0.8}", File(g, "gameSettings.gd"));
    }

    [Fact]
    public void ClosingTheInGameMenuWritesTheSettings()
    {
        using var g = new Game();
        // Changing the scheme in-game leaves the file at 1; the 2 is written only once the menu
        // closes.
        g.Do("click BtnStart", "wait 1").Tab("SETTINGS").Do("click BtnControlScheme");
        Assert.Contains("\"controlScheme\":1", File(g, "gameSettings.gd"));
        g.Do("click BtnMenu", "wait 1");
        Assert.Contains("\"controlScheme\":2", File(g, "gameSettings.gd"));
    }

    [Fact]
    public void SaveFilesStartClearAndLoad()
    {
        using var g = new Game();
        // Clearing an unused file only reports it empty.
        g.Do("click BtnFile2", "click BtnClear");
        Assert.Equal(new[] { "[NOW USING FILE 2]", "[FILE 2 ALREADY EMPTY]" }, g.Notes);

        g.Do("click BtnStart", "wait 1");
        Assert.Contains("[NEW GAME STARTED ON FILE 2]", g.Notes);
        // A new game starts with 100 credits, score 0 and quest 0, and is written to disk at once.
        Assert.Equal((100, 0, 0), (g.Save.Credits, g.Save.Score, g.Save.current.currentQuestNum));
        Assert.Contains("\"credits\":100", File(g, "savedGame2.gd"));

        g.Save.Credits = 750;
        g.Save.current.currentQuestNum = 1;
        g.Shop.WepLv = 1;
        g.Inv.loots[0].held = 2;
        // The values set here reappear after Restart, so Exit writes them before returning to the
        // intro screen.
        g.Tab("SETTINGS").Do("click BtnExit", "wait 1");
        Assert.Equal("Play", g.Text("IntroMenu/Title"));
        Assert.True(g.Ship == null);

        g.Restart();
        g.Do("click BtnFile2", "click BtnStart", "wait 1");
        Assert.DoesNotContain("[NEW GAME STARTED ON FILE 2]", g.Notes);
        Assert.Equal((750, 1), (g.Save.Credits, g.Shop.WepLv));

        g.Tab("SETTINGS").Do("click BtnLoad", "wait 1");
        // After Load in play the credits read 375, half the 750 that were saved.
        Assert.Equal(375, g.Save.Credits);
        g.Do("wait 7");

        System.IO.File.Delete(Path.Combine(g.data, "savedGame2.gd"));
        g.Tab("SETTINGS").Do("click BtnLoad");
        Assert.Contains("[NO SAVE FOUND ON FILE 2]", g.Notes);
        // Clear takes two clicks: the first only asks for confirmation and the file remains.
        g.Do("click BtnExit", "click BtnClear");
        Assert.Contains("[CLICK AGAIN TO CONFIRM CLEAR OF FILE 2]", g.Notes);
        Assert.True(System.IO.File.Exists(Path.Combine(g.data, "savedGame2.gd")));
        g.Do("click BtnClear");
        Assert.Contains("[FILE 2 CLEARED]", g.Notes);
        Assert.False(System.IO.File.Exists(Path.Combine(g.data, "savedGame2.gd")));
    }

    [Fact]
    public void TestingModeStartsWithThreeOfEachItemOnQuestThree()
    {
        using var g = new Game();
        g.Do("click BtnTesting", "click BtnStart", "wait 1");
        // Testing mode starts on quest 3 with three of each item, shown as x3.
        Assert.Equal((3, 3, 3, 3), (g.Save.current.itemRepair, g.Save.current.itemRecharge, g.Save.current.itemTele, g.Save.current.currentQuestNum));
        Assert.Equal("x3", g.Text("Items/BtnUseRecharge/Text"));
    }
}
