/*
 * Applies a wind velocity, scaled by VelocityMultiplier, to the ParticleSystem and Animator on the
 * same GameObject.
 */
using UnityEngine;

public class WindVelocityReciever : MonoBehaviour {
    public float VelocityMultiplier = 1.0f;
    public float AnimationSpeedMultiplier = 1.0f;

    private float Velocity = 1.0f;
    /// <summary>
    /// The parameter hash is computed once and shared by all instances.
    /// </summary>
    private static int WindSpeedID = Animator.StringToHash("WindSpeed");

    public void ChangeVelocity(float new_velocity) {
        Velocity = new_velocity * VelocityMultiplier;
        ParticleSystem ps = GetComponent<ParticleSystem>();
        if (ps != null)
            ChangeVelocityOfParticle(ps);

        Animator anim = GetComponent<Animator>();
        if (anim != null)
            ChangeVelocityOfAnimator(anim);
    }

    private void ChangeVelocityOfAnimator(Animator anim) {
        anim.SetFloat(WindSpeedID, Velocity);
        float vel = Velocity * AnimationSpeedMultiplier;
        // Animator speed rises with the size of the scaled velocity but never falls below 1. For
        // example, Velocity 10 with multiplier 1 gives 1 + 0.2 = 1.2, and -10 gives the same.
        anim.speed = 1 + Mathf.Abs(vel * 0.02f);
    }

    /// <summary>
    /// Only particles alive at call time get their x velocity overwritten, and y and z are kept.
    /// Particles emitted later start with their own velocity until the next call.
    /// </summary>
    private void ChangeVelocityOfParticle(ParticleSystem ps) {
        ParticleSystem.Particle[] particles = new ParticleSystem.Particle[ps.particleCount];
        int count = ps.GetParticles(particles);

        for (int i = 0; i < count; ++i) {
            Vector3 vel = particles[i].velocity;
            particles[i].velocity = new Vector3(Velocity, vel.y, vel.z);
        }

        ps.SetParticles(particles, count);
    }
}
