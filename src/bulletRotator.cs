/*
 * Spins a bullet from a random starting angle of 0 to 359 degrees at a random 3 to 7 degrees per
 * frame, not scaled by time.
 */
using UnityEngine;

public class bulletRotator : MonoBehaviour {
    private int speed;
	
	void Start () 
    {
        transform.Rotate(0, 0, Random.Range(0, 360));
        this.speed = Random.Range(3, 8);
	}
	
	void Update () 
    {
        transform.Rotate(0, 0, speed);
	}
}
