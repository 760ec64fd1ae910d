/*
 * Scales glow lifetime and shower emission with thrust.
 */
using UnityEngine;

public class thrust4 : Thruster
{
    private ParticleSystem pThrustGlow;
    private ParticleSystem.EmissionModule pThrustShowerEmit;

    protected override void Start()
    {
        base.Start();
        pThrustGlow = gameObject.transform.Find("Glow").gameObject.GetComponent<ParticleSystem>();
        pThrustShowerEmit = gameObject.transform.Find("Shower").gameObject.GetComponent<ParticleSystem>().emission;
    }

    protected override void Update()
    {
        base.Update();
        // At thrust 1, lifetime is 0.5 s and the shower emits 20 particles per second; at thrust
        // 0, lifetime is 0.2 s and there is no shower emission.
        pThrustGlow.startLifetime = (thrustAmount * 0.3f) + 0.2f;
        pThrustShowerEmit.rate = new ParticleSystem.MinMaxCurve(((thrustAmount * 20)));
    }
}
