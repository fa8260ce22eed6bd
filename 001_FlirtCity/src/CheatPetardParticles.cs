/*
 * Collects all child particle systems once and starts them together, each with its own start delay
 * drawn from startDelay, or stops them all.
 */
using UnityEngine;

public class CheatPetardParticles : MonoBehaviour
{
    public Diapasone startDelay;
    private ParticleSystem[] m_Particles;

    private void Awake()
    {
        m_Particles = GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem particle in m_Particles)
        {
            // 5000 is the top of Unity's render queue range, so these materials draw after the
            // other queued ones.
            particle.GetComponent<Renderer>().material.renderQueue = 5000;
        }
    }

    public void Run()
    {
        foreach (ParticleSystem particle in m_Particles)
        {
            particle.startDelay = startDelay.Generate();
            particle.Play();
        }
    }

    public void Terminate()
    {
        foreach (ParticleSystem particle in m_Particles)
        {
            particle.Stop();
        }
    }
}
