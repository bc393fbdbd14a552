/*
 * Starts or stops every listed particle system as a group; passing true also plays or stops each
 * system's child systems.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticlesHolder : MonoBehaviour
{
    public List<ParticleSystem> Particles;

    public void Play()
    {
        foreach (var particle in Particles)
        {
            particle.Play(true);
        }
    }

    public void Stop()
    {
        foreach (var particle in Particles)
        {
            particle.Stop(true);
        }
    }
}
