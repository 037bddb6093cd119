// Stand-in for Unity's ParticleSystem: simulates and draws no particles. Play starts emission for
// `duration` seconds of game time (until Stop when looping); the system stays alive a further
// `startLifetime` after emission ends (Stop or enableEmission = false end it early). It does not play
// on awake. Play/Stop/IsAlive include child systems by default, as in Unity.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Adds nothing to Renderer in this stub, while Unity's ParticleSystemRenderer carries its
    /// particle drawing settings.
    /// </summary>
    public class ParticleSystemRenderer : Renderer
    {
    }

    public class ParticleSystem : Component
    {
        /// <summary>
        /// Holds only velocity here, while Unity's Particle also carries position, size, color and
        /// lifetimes.
        /// </summary>
        public struct Particle
        {
            public Vector3 velocity;
        }

        public float duration = 1f;
        public bool loop;
        public float startLifetime = 1f;

        [System.NonSerialized] bool m_Playing;
        [System.NonSerialized] bool m_Played;
        bool m_Emission = true;
        [System.NonSerialized] float m_EmitEnd;
        [System.NonSerialized] float m_EmissionOffAt = float.PositiveInfinity;
        [System.NonSerialized] Particle[] m_Particles = new Particle[0];

        static float Now { get { return Time.time; } }

        float AliveUntil { get { return Mathf.Min(m_EmitEnd, m_EmissionOffAt) + startLifetime; } }

        public bool enableEmission
        {
            get { return m_Emission; }
            set
            {
                if (m_Emission == value) return;
                m_Emission = value;
                m_EmissionOffAt = value ? float.PositiveInfinity : Now;
            }
        }

        /// <summary>
        /// Counts only what SetParticles last stored, since nothing is emitted here; Unity counts
        /// the live simulated particles.
        /// </summary>
        public int particleCount { get { return m_Particles.Length; } }

        bool AliveSelf { get { return m_Played && gameObject.activeInHierarchy && Now < AliveUntil; } }

        List<ParticleSystem> Systems(bool withChildren)
        {
            var list = new List<ParticleSystem>();
            if (withChildren) list.AddRange(GetComponentsInChildren<ParticleSystem>());
            if (!list.Contains(this)) list.Insert(0, this);
            return list;
        }

        public void Play() { Play(true); }

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                if (ps.m_Playing && ps.AliveSelf) continue;
                ps.m_Playing = true;
                ps.m_Played = true;
                ps.m_EmitEnd = ps.loop ? float.PositiveInfinity : Now + ps.duration;
                ps.m_EmissionOffAt = ps.m_Emission ? float.PositiveInfinity : Now;
            }
        }

        public void Stop() { Stop(true); }

        public void Stop(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.m_Playing = false;
                ps.m_EmitEnd = Mathf.Min(ps.m_EmitEnd, Now);
            }
        }

        public bool IsAlive() { return IsAlive(true); }

        public bool IsAlive(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
                if (ps.AliveSelf) return true;
            return false;
        }

        public int GetParticles(Particle[] particles)
        {
            int n = Mathf.Min(particles.Length, m_Particles.Length);
            System.Array.Copy(m_Particles, particles, n);
            return n;
        }

        /// <summary>
        /// Stored particles never move or expire here, unlike Unity, which simulates them until
        /// their lifetime ends.
        /// </summary>
        public void SetParticles(Particle[] particles, int size)
        {
            size = Mathf.Clamp(size, 0, particles.Length);
            m_Particles = new Particle[size];
            System.Array.Copy(particles, m_Particles, size);
        }
    }
}
