/*
 * Groups the turret's power-up charge, muzzle flash and muzzle smoke particle systems.
 */
using UnityEngine;

public class TankTurret : MonoBehaviour {

    public ParticleSystem PowerUpChargedVFX;
    public ParticleSystem MuzzleVFX;
    public ParticleSystem MuzzleSmoke;
}
