/*
 * Gives the attached Rigidbody2D one small clockwise torque impulse at start.
 */
using UnityEngine;

public class RandomForce : MonoBehaviour {
    void Start () {
        GetComponent<Rigidbody2D>().AddTorque(-0.05f, ForceMode2D.Impulse);
    }
}
