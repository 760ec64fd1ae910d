/*
 * Hides the particle renderer whenever the system has no live particles, in edit mode as well as
 * in play.
 */
using UnityEngine;

[ExecuteInEditMode, RequireComponent( typeof( ParticleSystem ) )]
public class DisableInactiveParticles : MonoBehaviour
    {
    ParticleSystemRenderer pRend;
    /// <summary>
    /// One slot is enough because only whether the count is above zero matters.
    /// </summary>
    ParticleSystem.Particle[] particleBuffer = new ParticleSystem.Particle[ 1 ];

    void Awake()
        {
        pRend = GetComponent<ParticleSystemRenderer>();
        // Starts hidden until LateUpdate finds a live particle.
        pRend.enabled = false;
        }

    void LateUpdate()
        {
        if ( GetComponent<ParticleSystem>().GetParticles( particleBuffer ) > 0 )
            {  pRend.enabled = true;  }
        else
            {  pRend.enabled = false;  }
        }

    }
