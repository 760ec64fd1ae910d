/*
 * Plays an audio log and displays its message. While the log plays, a stop icon replaces the play
 * icon and the music is quieted. The Playing setter applies these changes and restarts ResetPlay,
 * which polls each second and clears the state once the sound ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LogMan : MonoBehaviour {

    public string mes;
    public AudioClip aud;
    public Text textBox;

    [HideInInspector]
    public PlaySound ps;

    public HudMan hudMan;

    public GameObject icnPlay;
    public GameObject icnStop;

    MusicPlayer musicPlayer;
    
    bool playing;

    bool Playing {

        set {
            // Stopping and restarting by name keeps a single poller running; when ResetPlay itself
            // clears Playing, the fresh copy exits at once.
            StopCoroutine("ResetPlay");
            playing = value;

            icnPlay.SetActive(!playing);
            icnStop.SetActive(playing);
            musicPlayer.Quiet = playing;
            StartCoroutine("ResetPlay");
        }

    }

    // Use this for initialization
    void Start () {
        ps = gameObject.AddComponent<PlaySound>();
        musicPlayer = FindObjectOfType<MusicPlayer>();
    }

    public void NewLog(string m, AudioClip a)
    {
        mes = m;
        aud = a;
        textBox.text = mes;
    }

    public void PlayLog()
    {
        Playing = true;
        ps.ClearAllSounds();
        hudMan.SwitchTab(3);
        hudMan.MenuOpenFast();
        ps.NewSound(aud);
    }

    IEnumerator ResetPlay()
    {
        while (playing)
        {
            yield return new WaitForSeconds(1);
            // IsPlaying turns false once the clip ends or is cleared, which resets the icons and
            // the music.
            if (!ps.IsPlaying)
            {
                Playing = false;
            }
        }
    }

    public void ClearAud()
    {
        Playing = false;
        ps.ClearAllSounds();
    }

    public void LogBtn()
    {
        if (!playing)
        {
            PlayLog();
        }
        else
        {
            ClearAud();
        }
    }
}
