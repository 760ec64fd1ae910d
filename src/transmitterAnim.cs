/*
 * Loops a transmitter blink started in Start: the on sprite with its sound for 0.7 s, then the off
 * sprite for 2.3 s, giving a 3 s cycle.
 */
using UnityEngine;
using System.Collections;

public class transmitterAnim : MonoBehaviour {
    public Sprite TransOff;
    public Sprite TransOn;

    SpriteRenderer rend;
    AudioSource aud;

    void Start()
    {
        // Needs an AudioSource and a SpriteRenderer on the same object before the loop first runs.
        aud = gameObject.GetComponent<AudioSource>();
        rend = GetComponent<SpriteRenderer>();
        StartCoroutine("ActiveCRout");
    }

    private IEnumerator ActiveCRout()
    {
        while (true)
        {
            rend.sprite = TransOn;
            aud.Play();
            yield return new WaitForSeconds(0.7f);
            rend.sprite = TransOff;
            yield return new WaitForSeconds(2.3f);
        }
    }
}
