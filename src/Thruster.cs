/*
 * Base class for thruster effects. It finds the PlMan above it and copies PlMan.ThrustAmount into
 * thrustAmount each frame, for subclasses to read after calling base.Update.
 */
using UnityEngine;

public class Thruster : MonoBehaviour
{
    protected PlMan plMan;
    protected float thrustAmount;

    protected virtual void Start()
    {
        plMan = gameObject.GetComponentInParent<PlMan>();
    }

    protected virtual void Update()
    {
        thrustAmount = plMan.ThrustAmount;
    }
}
