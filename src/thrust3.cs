/*
 * Makes the glow live shorter and grow larger as thrust rises: from thrust 0 to 1, lifetime goes
 * from 1 to 0.5 and size from 1 to 2.
 */
using UnityEngine;

public class thrust3 : Thruster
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
        pThrustGlow.startLifetime = (1 - (thrustAmount * 0.5f));
        pThrustGlow.startSize = ((thrustAmount * 1f) + 1f);
    }
}
