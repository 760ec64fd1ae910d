/*
 * Drives a shower particle effect from thrust: the shape radius grows from 0.2, and the emission
 * rate follows the thrust.
 */
using UnityEngine;

public class thrust0 : Thruster
{
    private ParticleSystem shower;
    private ParticleSystem.EmissionModule pThrustShowerEmit;

    protected override void Start()
    {
        base.Start();
        shower = gameObject.transform.Find("Shower").gameObject.GetComponent<ParticleSystem>();
        // Holds the emission module of the same Shower particle system, and writing its rate
        // changes that system.
        pThrustShowerEmit = gameObject.transform.Find("Shower").gameObject.GetComponent<ParticleSystem>().emission;
    }

    protected override void Update()
    {
        base.Update();
        ParticleSystem.ShapeModule shape = shower.shape;
        shape.radius = ((thrustAmount / 2) + 0.2f);
        // For example, thrust 1 gives 15 particles per second and thrust 0.4 gives 0.
        pThrustShowerEmit.rate = new ParticleSystem.MinMaxCurve(((thrustAmount * 25) - 10));
    }
}
