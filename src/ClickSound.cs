/*
 * Plays a set clip whenever the Button on the same object is clicked, using an AudioSource it adds
 * at start.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClickSound : MonoBehaviour
    {
    AudioSource audS;
    public AudioClip soundFile;

    void Start()
        {
        audS = gameObject.AddComponent<AudioSource>();
        audS.clip = soundFile;
        GetComponent<Button>().onClick.AddListener( delegate { PlaySound(); } );
        }
    public void PlaySound()
        {
        audS.Play();
        }
    }
