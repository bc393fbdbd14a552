using UnityEngine;

/// <summary>
/// The gems that fly into the gem counter when gems are credited.
/// </summary>
public class ImplodingEmitter : MonoBehaviour
{
    public void StartCoinsParticle(int index)
    {
        ParticleSystem particles = GetComponent<ParticleSystem>();
        if (particles) particles.Play();
    }
}
