/*
 * Sets the glow particle start size from thrust, from 1.5 at thrust 0 up to 3 at thrust 1.
 */
using UnityEngine;

public class thrust1 : Thruster
{
    private ParticleSystem pThrustGlow;

    protected override void Start()
    {
        base.Start();
        pThrustGlow = gameObject.transform.Find("Glow").gameObject.GetComponent<ParticleSystem>();
    }

    protected override void Update()
    {
        base.Update();
        pThrustGlow.startSize = ((thrustAmount * 1.5f) + 1.5f);
    }
}
