/*
 * Runs a play session. It spawns the player ship at a core and wires every component that needs
 * the new ship. It also watches how far the ship strays and ends the session on death, exit,
 * restart or the ending sequence. Death, exit, restart and the ending all go through
 * FinishSession, which saves, leaves bases, clears quests and hides the HUD. It handles Google
 * Play Games sign-in, achievements and leaderboard reports, and it counts respawns toward showing
 * an ad.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Events;
using UnityEngine.UI;
using System;


public class LvMan : MonoBehaviour {

    public GameObject fxHolder;

    MusicPlayer mp;

    [HideInInspector]
    public PlMan plMan;
    SaveMan saveMan;

    GameObject hud;
    GameObject menu;

    public GPSTargeted gpsT;

    private ShopMan shopMan { get { return GetComponent<ShopMan>(); } }

    /// <summary>
    /// Ten times the ship's distance from the world origin, truncated to int; a ship at (30, 40)
    /// gives 500. With no ship it returns -1.
    /// </summary>
    public int dist
    {
        get
        {
            if (plMan)
            {
                return (int)((Vector3.zero - plMan.transform.position).magnitude * 10);
            }
            return -1;
        }
    }

    public GameObject coreList(int i)
    {
       return gameObject.transform.FindChild("CoreList").GetChild(i).gameObject;
    }

    public Vector2 coreTrans()
    {
        return coreTrans(saveMan.current.lastCore);
    }

    /// <summary>
    /// The spawn point sits 25 units above the given core; coreTrans() uses the last core stored in
    /// the save.
    /// </summary>
    public Vector2 coreTrans(int num)
    {
        Vector2 core = coreList(num).transform.position;
        core.y += 25;
        return core;
    }

    [HideInInspector]
    public float rectHeight;

    public Image hullBtnImage;
    public Image energyBtnImage;
    public AudioClip dangerSound;
    public GameObject introMenu;

    public GameObject[] ControlTypes = new GameObject[3];
    public List<Text> controlSchemeText;
    float adsDeathCount;
    /// <summary>
    /// Each respawn adds 2 to 3, and reaching 5 shows an ad and resets to 0, dropping any excess.
    /// With 2.4, then 4.9, then 7.3, the ad shows on the third respawn.
    /// </summary>
    float AdsDeathCount
    {
        get
        {
            return adsDeathCount;
        }
        set
        {
            if(value >= 5)
            {
                GetComponent<ShowUnityAds>().ShowAd(true);
                adsDeathCount = 0;
            }
            else
            {
                adsDeathCount = value;
            }
        }
    }

    public int ControlScheme
    {
        get
        {
            return saveMan.gameSettings.controlScheme;
        }
        set
        {
            // Wraps by 3, so incrementing from 2 returns to 0. All three control objects are
            // turned off before one is turned on, so only the chosen scheme stays active.
            int newValue = value % 3;
            saveMan.gameSettings.controlScheme = newValue;
            ControlTypes[0].SetActive(false);
            ControlTypes[1].SetActive(false);
            ControlTypes[2].SetActive(false);

            string schemeText = string.Empty;
            switch (newValue)
            {
                case 0:
                    ControlTypes[0].SetActive(true);
                    schemeText = "Keyboard";
                    break;
                case 1:
                    ControlTypes[1].SetActive(true);
                    schemeText = "Touchstick";
                    break;
                case 2:
                    ControlTypes[2].SetActive(true);
                    schemeText = "Touchpad";
                    break;
            }
            foreach(Text t in controlSchemeText)
            {
                t.text = schemeText;
            }
        }
    }

    public Animator CreditsHolder;

    bool confirmDestruct;
    public Image selfDestructImg;

    private void Awake()
    {
        saveMan = GetComponent<SaveMan>();
    }
    void Start()
    {
        mp = GetComponentInChildren<MusicPlayer>();
        // Activate the Google Play Games platform
        GooglePlayGames.PlayGamesPlatform.Activate();
        hud = gameObject.transform.Find("HUD").gameObject;
        menu = gameObject.transform.Find("Menu/MenuConst").gameObject;
        rectHeight = GameObject.Find("Hull/Mask/Fill").GetComponent<RectTransform>().rect.height;
        // The HUD and menu stay hidden until PlayerSpawn shows them.
        hud.SetActive(false);
        menu.SetActive(false);

        // CheckDist runs every 5 seconds, starting 5 seconds in.
        InvokeRepeating("CheckDist", 5, 5);
    }

    public void GoogPlaySignInOut()
    {
        if (Social.localUser.authenticated)
        {
            GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
            ObjectFactory.NewNote("Signed Out");
        }
        else
        {
            GoogPlayLogin();
        }
    }
    public void GoogPlayLogin()
    {
        if (!Social.localUser.authenticated)
        {
            ObjectFactory.NewNote("Attempting Login...");

            // Authenticate reports back through the callback, and the note shows the outcome.
            Social.localUser.Authenticate((bool success) => {
                // handle success or failure
                if (success)
                {
                    ObjectFactory.NewNote("Login Successful!");
                }
                else
                {
                    ObjectFactory.NewNote("Not logged in");
                }
            });
        }
    }

    public void GoogPlayAchis()
    {
        if (Social.localUser.authenticated)
        {
            Social.ShowAchievementsUI();
        }
        else
        {
            GoogPlayLogin();
        }
    }

    public void GoogPlayLeaderboard()
    {
        if (Social.localUser.authenticated)
        {
            GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID_PLACEHOLDER");
        }
        else
        {
            GoogPlayLogin();
        }
    }
    public void PostHighscores()
    {
        Social.ReportScore(saveMan.current.score, "LEADERBOARD_ID_PLACEHOLDER", (bool success) => {
        });
    }

    public void BtnSwitchControlScheme()
    {
        ControlScheme++;
    }

    private void CheckDist()
    {
        if (plMan)
        {
            // dist counts ten per world unit, so dist/2 above 13000 means beyond about 2600 units
            // from the origin and kills the ship. Above 11000, about 2200 units, it only warns.
            if (dist/2 > 13000)
            {
                PlayerDeath();
                Social.ReportProgress("ACHIEVEMENT_ID_PLACEHOLDER_1", 100f, success => { });
            }
            else if (dist/2 > 11000)
            {
                ObjectFactory.NewNote("Turn back now");
                GetComponent<PlaySound>().NewSound(dangerSound);
            }

        }
    }

    public void PlayerRespawn()
    {
        if (saveMan.Ads)
        {
            // Only players with ads enabled build up the death counter.
            AdsDeathCount += UnityEngine.Random.Range(2f, 3f);
        }
        PlayerSpawn();
    }

    public void PlayerSpawn()
    {
        mp.audS.UnPause();
        introMenu.SetActive(false);
        GetComponentInChildren<AstSpawn>().DestroyAsteroids();
        GetComponentInChildren<AstSpawn>().active = true;
        GetComponent<WeaponMan>().DestroyBullets();
        // Any previous ship is destroyed before a new one is made from the prefab for the saved
        // hull level.
        if (plMan)
        {
            Destroy(plMan.gameObject);
        }

        hud.SetActive(true);
        menu.SetActive(true);

        GameObject go = Instantiate(shopMan.ships[saveMan.current.hullLv], coreTrans(), Quaternion.identity, transform);
        go.name = "player";
        plMan = go.GetComponent<PlMan>();

        // Re-assigning the saved scheme turns the active control object off and on again, so its
        // OnEnable binds the new ship; this must come after plMan is set.
        ControlScheme = ControlScheme;

        menu.GetComponentInChildren<FireButtonMan>().plMan = plMan;

        GetComponentInChildren<HudMan>().plman = plMan;

        foreach (baseMan b in GetComponentsInChildren<baseMan>())
        {
            b.plMan = plMan;
        }
        GetComponent<ShopMan>().plMan = plMan;

        GetComponentInChildren<GPSMan>().player = go;
        gpsT.player = go;
        GetComponentInChildren<GPSClosest>().player = go;
        GetComponentInChildren<CamMan>().player = go;

        GetComponentInChildren<AstSpawn>().player = plMan;
        GetComponentInChildren<QuestMan>().CurrentQuestNum = saveMan.current.currentQuestNum;

        GetComponent<InvMan>().plMan = plMan;
        GetComponent<InvMan>().RefreshUI();

        // FinishSession turns camera smoothing on, and it is turned off again two seconds after
        // spawning.
        Invoke("UnsmoothCam", 2);
    }

    void UnsmoothCam()
    {
        GetComponentInChildren<CamMan>().smooth = false;
    }

    public void TempEndButton()
    {
        StartCoroutine("FinalDeathCorout");
    }

    /// <summary>
    /// Ending sequence: saves without penalty, plays the explode animation on core 0 and stops the
    /// ship. After 9 seconds it kills the ship, after 3 more it plays the credits, and after 5 more
    /// it switches the music track.
    /// </summary>
    public IEnumerator FinalDeathCorout()
    {
        FinishSession(false);
        coreList(0).GetComponent<Animator>().Play("explodeCore");
        plMan.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        yield return new WaitForSeconds(9f);
        plMan.Kill(false);
        yield return new WaitForSeconds(3f);
        CreditsHolder.Play("Credits");
        yield return new WaitForSeconds(5f);
        mp.CurrentTrack = 1;
    }
    public void ContinueCredits()
    {
        Analytics.CustomEvent("gameOver", new Dictionary<string, object>
        {
            { "score", saveMan.current.score }
        });

        StartCoroutine("ContinueCreditsCorout");
    }
    /// <summary>
    /// Returns to the intro screen and reports the completion achievement, plus a further one if
    /// the score reaches 1000000; the leaderboard opens only if the score report succeeds.
    /// </summary>
    public IEnumerator ContinueCreditsCorout()
    {
        if (plMan)
        {
            Destroy(plMan.gameObject);
        }
        CreditsHolder.Play("CreditsEnd");
        yield return new WaitForSeconds(2f);
        introMenu.SetActive(true);
        gameObject.GetComponentInChildren<IntroMenuMan>().SwitchScreen(false);
        GetComponentInChildren<CamMan>().transform.position = new Vector3(0, 0, -10);
        GetComponent<ShowUnityAds>().ShowAd(false);

        Social.ReportProgress("ACHIEVEMENT_ID_PLACEHOLDER_2", 100f, success => { });
        
        if (saveMan.current.score >= 1000000)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_PLACEHOLDER_3", 100f, success => { });
        }
        
        Social.ReportScore(saveMan.current.score, "LEADERBOARD_ID_PLACEHOLDER", (bool success) => {
            // handle success or failure
            if (success)
            {
                GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID_PLACEHOLDER");
            }
        });

    }

    public void PlayerDeath()
    {
        // The penalty halves credits before saving, and the carried loot is cleared.
        FinishSession(true);
        plMan.Kill(true);
    }

    public void BtnSelfDestruct()
    {
        // Needs two presses within 3 seconds; the first tints the button orange, and resetDestruct
        // clears the tint.
        if (confirmDestruct)
        {
            PlayerDeath();
        }
        else
        {
            confirmDestruct = true;
            ObjectFactory.NewNote("Click again to confirm Self-Destruct");
            selfDestructImg.color = new Color(1f, .64f, 0, 1);
            Invoke("resetDestruct", 3);
        }
    }
    void resetDestruct()
    {
        confirmDestruct = false;
        selfDestructImg.color = Color.white;
    }

    public void StartGame()
    {
        if (!mp.audS.isPlaying)
        {
            mp.audS.Play();
        }
        GoogPlayLogin();
        GetComponentInChildren<QuestMan>().EndGameHolder.SetActive(false);

        PlayerSpawn();
    }

    public void ExitGame()
    {
        FinishSession(false);
        introMenu.SetActive(true);
        gameObject.GetComponentInChildren<IntroMenuMan>().SwitchScreen(true);
        Destroy(plMan.gameObject);
        GetComponentInChildren<CamMan>().transform.position = new Vector3(0, 0, -10);
    }

    public void RefreshGame()
    {
        // No penalty and loot kept, so a restart carries the cargo into the new ship.
        FinishSession(false, false);
        Destroy(plMan.gameObject);
        PlayerSpawn();
    }

    void FinishSession(bool penalty)
    {
        FinishSession(penalty, true);
    }
    void FinishSession(bool penalty, bool clearLoot)
    {
        mp.audS.Pause();
        if (plMan)
        {
            plMan.ThrustAmount = 0;
        }
        GetComponentInChildren<CamMan>().smooth = true;

        // Credits are halved before Save, so the reduced balance is what gets saved.
        if (penalty)
        {
            saveMan.Credits /= 2;
        }

        saveMan.Save();
        LeaveBase();
        GetComponentInChildren<QuestMan>().ClearQuests();
        if (clearLoot)
        {
            GetComponentInChildren<InvMan>().ClearLoot();
        }
        GetComponentInChildren<AstSpawn>().active = false;
        // The menu is closed through HudMan before it is hidden.
        this.menu.GetComponentInParent<HudMan>().MenuClose();
        this.menu.SetActive(false);
        this.hud.SetActive(false);
    }

    /// <summary>
    /// Every base component among the children is told that the player has left.
    /// </summary>
    public void LeaveBase()
    {
        foreach (baseMan b in GetComponentsInChildren<baseMan>())
        {
            b.EnterExit(false);
        }
    }

}
