/*
 * Plays one random clip from clips through a newly added PlaySound component, then destroys its
 * object five seconds later.
 */
using System.Collections.Generic;
using UnityEngine;

public class RandomExplosionMan : MonoBehaviour {
    public List<AudioClip> clips;

    void OnEnable() {
        PlaySound ps = gameObject.AddComponent<PlaySound>();
        ps.NewRandom(clips);
        Invoke("DestroySelf", 5);
    }

    void DestroySelf() {
        Destroy(gameObject);
    }
}
