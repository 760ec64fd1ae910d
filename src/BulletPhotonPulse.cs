/*
 * Bullet type that adds nothing to BulletMan and behaves exactly like it.
 */
using UnityEngine;

public class BulletPhotonPulse : BulletMan
    {
    }
