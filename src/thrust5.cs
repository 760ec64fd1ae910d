/*
 * Drives both glow and shower particles from thrust, with each parameter linear in thrustAmount.
 */
using UnityEngine;

public class thrust5 : Thruster
{
    private ParticleSystem pThrustGlow;
    private ParticleSystem pThrustShower;
    private ParticleSystem.EmissionModule pThrustShowerEmit;

    protected override void Start()
    {
        base.Start();
        pThrustGlow = gameObject.transform.Find("Glow").gameObject.GetComponent<ParticleSystem>();
        pThrustShower = gameObject.transform.Find("Shower").gameObject.GetComponent<ParticleSystem>();
        pThrustShowerEmit = gameObject.transform.Find("Shower").gameObject.GetComponent<ParticleSystem>().emission;
    }

    protected override void Update()
    {
        base.Update();
        // At thrust 1, the glow has lifetime 0.7, size 1.7 and speed 6, and the shower has size 1,
        // speed 7 and 120 particles per second. At thrust 0, the shower has size 0 and no
        // emission.
        pThrustGlow.startLifetime = (thrustAmount * 0.4f) + 0.3f;
        pThrustGlow.startSize = (thrustAmount * 0.7f + 1f);
        pThrustGlow.startSpeed = (thrustAmount * 4f + 2f);
        pThrustShower.startSize = (thrustAmount * 1f);
        pThrustShower.startSpeed = (thrustAmount * 5f + 2f);
        pThrustShowerEmit.rate = new ParticleSystem.MinMaxCurve(((thrustAmount * 120)));
    }
}
