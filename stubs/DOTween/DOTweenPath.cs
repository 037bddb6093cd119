// Stand-in for DOTween Pro's DOTweenPath (Unity plug-in, not in the repo): a path through the waypoints
// `wps` (world points, or parent-space points when isLocal), Linear or CatmullRom, whose tween gives
// points along it by fraction of its length (PathGetPoint) and, when played, moves this transform along it.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenPath : MonoBehaviour
    {
        public List<Vector3> wps = new List<Vector3>();
        public bool isLocal;
        public PathType pathType = PathType.CatmullRom;
        public float duration = 1f;
        public Ease easeType = Ease.Linear;
        // The game only samples the path, so the tween is created paused unless this is set.
        public bool autoPlay;

        [System.NonSerialized]
        public Tween tween;

        void Awake()
        {
            tween = new PathTweener(this);
            tween.autoKill = false;
            tween.playing = autoPlay;
        }
    }

    internal sealed class PathTweener : Tweener
    {
        const int Subdivisions = 20;
        readonly DOTweenPath owner;
        readonly Transform transform;
        readonly List<Vector3> samples = new List<Vector3>();
        readonly List<float> lengths = new List<float>();
        bool built;

        internal PathTweener(DOTweenPath owner)
        {
            this.owner = owner;
            transform = owner.transform;
            target = transform;
            duration = owner.duration;
        }

        internal override void Startup()
        {
            duration = owner.duration;
            ease = owner.easeType;
            Build();
        }

        // Samples the curve densely and keeps the running length, so points go by length.
        void Build()
        {
            built = true;
            samples.Clear();
            lengths.Clear();
            var p = owner.wps;
            if (p.Count == 0) return;
            samples.Add(p[0]);
            lengths.Add(0f);
            for (int i = 0; i < p.Count - 1; i++)
            {
                int steps = owner.pathType == PathType.Linear ? 1 : Subdivisions;
                for (int s = 1; s <= steps; s++)
                {
                    Vector3 pt = s == steps ? p[i + 1] : Segment(p, i, (float)s / steps);
                    lengths.Add(lengths[lengths.Count - 1] + (pt - samples[samples.Count - 1]).magnitude);
                    samples.Add(pt);
                }
            }
        }

        static Vector3 Segment(List<Vector3> p, int i, float t)
        {
            Vector3 p0 = p[i > 0 ? i - 1 : i], p1 = p[i], p2 = p[i + 1], p3 = p[i + 2 < p.Count ? i + 2 : i + 1];
            float t2 = t * t, t3 = t2 * t;
            return 0.5f * ((2f * p1) + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
        }

        public override Vector3 PathGetPoint(float pathPercentage)
        {
            if (!built) Build();
            if (samples.Count == 0) return Vector3.zero;
            float total = lengths[lengths.Count - 1];
            if (pathPercentage <= 0f || total <= 0f) return samples[0];
            if (pathPercentage >= 1f) return samples[samples.Count - 1];
            float len = pathPercentage * total;
            int k = lengths.BinarySearch(len);
            if (k >= 0) return samples[k];
            k = ~k;
            float seg = lengths[k] - lengths[k - 1];
            float f = seg > 0f ? (len - lengths[k - 1]) / seg : 0f;
            return samples[k - 1] + (samples[k] - samples[k - 1]) * f;
        }

        internal override void Apply(float fraction, bool atEnd)
        {
            Vector3 p = PathGetPoint(atEnd ? 1f : fraction);
            if (owner.isLocal) transform.localPosition = p; else transform.position = p;
        }

        internal override void MakeFrom() { }
    }
}
