// Stand-in for Unity's Physics (the engine is not rebuilt): ray and sphere tests against collider boxes, a plain step.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public struct RaycastHit
    {
        internal Vector3 p;
        internal float d;
        internal Collider c;
        public Vector3 point => p;
        public Collider collider => c;
        public Rigidbody rigidbody => c == null ? null : c.attachedRigidbody;
    }

    public static class Physics
    {
        const int DefaultRaycastLayers = ~4;
        static List<(Collider, Collider)> touching = new List<(Collider, Collider)>();

        static HashSet<int> ignored = new HashSet<int>();

        internal static void ResetState() { touching = new List<(Collider, Collider)>(); ignored = new HashSet<int>(); }

        // The layer collision matrix: a pair of layers set here meets in no trigger or collision.
        public static void IgnoreLayerCollision(int layer1, int layer2) => ignored.Add(1 << layer1 | 1 << layer2);

        static bool Live(Collider c) => c != null && c.enabled && c.gameObject.activeInHierarchy;

        static List<Collider> Colliders(int mask)
        {
            List<Collider> l = new List<Collider>();
            foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
            {
                Collider c = (Collider)o;
                if (c.enabled && ((1 << c.gameObject.layer) & mask) != 0) l.Add(c);
            }
            return l;
        }

        /// <summary>
        /// Rays meet each collider's world axis-aligned box, not its shape, so the corners of a
        /// sphere's box count as hits, unlike Unity, which tests the collider's real shape.
        /// </summary>
        static bool Cast(Ray ray, float maxDistance, int layerMask, out RaycastHit hit)
        {
            hit = default;
            float best = float.PositiveInfinity;
            foreach (Collider c in Colliders(layerMask))
                if (c.bounds.Enter(ray, out float enter, out _) && enter >= 0f && enter <= maxDistance && enter < best)
                {
                    best = enter;
                    hit = new RaycastHit { p = ray.GetPoint(enter), d = enter, c = c };
                }
            return hit.c != null;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
            => Cast(ray, maxDistance, layerMask, out hitInfo);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
            => Cast(new Ray(origin, direction), maxDistance, layerMask, out hitInfo);

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers)
            => Cast(new Ray(start, end - start), (end - start).magnitude, layerMask, out _);

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = ~0)
        {
            return Colliders(layerMask).Select(c => (c, d: SqrDistance(c.bounds, position)))
                .Where(x => x.d <= radius * radius).OrderBy(x => x.d).Select(x => x.c).ToArray();
        }

        static float SqrDistance(Bounds b, Vector3 p)
        {
            Vector3 a = b.min, z = b.max;
            Vector3 q = new Vector3(Mathf.Clamp(p.x, a.x, z.x), Mathf.Clamp(p.y, a.y, z.y), Mathf.Clamp(p.z, a.z, z.z));
            return (q - p).sqrMagnitude;
        }

        // One fixed step: move the rigidbodies, then report the box overlaps that began or ended.
        internal static void Step(float dt)
        {
            // Overlapping solid boxes are only reported here: nothing pushes them apart, and no
            // Stay messages or OnCollisionExit are sent, and trigger messages need no rigidbody.
            // Unity moves bodies out of each other, sends those messages and wants a rigidbody on
            // one side.
            foreach (Object o in Object.FindObjectsOfType(typeof(Rigidbody))) ((Rigidbody)o).Integrate(dt);
            List<Collider> cs = Colliders(~0);
            Bounds[] bs = cs.Select(c => c.bounds).ToArray();
            List<(Collider, Collider)> now = new List<(Collider, Collider)>();
            for (int i = 0; i < cs.Count; i++)
                for (int j = i + 1; j < cs.Count; j++)
                    if (cs[i].transform.root != cs[j].transform.root && bs[i].Intersects(bs[j])
                        && !ignored.Contains(1 << cs[i].gameObject.layer | 1 << cs[j].gameObject.layer)) now.Add((cs[i], cs[j]));
            HashSet<(Collider, Collider)> was = new HashSet<(Collider, Collider)>(touching, PairComparer.It);
            HashSet<(Collider, Collider)> isNow = new HashSet<(Collider, Collider)>(now, PairComparer.It);
            List<(Collider, Collider)> kept = new List<(Collider, Collider)>();
            foreach ((Collider a, Collider b) in touching)
            {
                if (isNow.Contains((a, b))) continue;
                if (Live(a) && Live(b) && (a.isTrigger || b.isTrigger))
                {
                    a.gameObject.SendPhysicsMessage("OnTriggerExit", b);
                    b.gameObject.SendPhysicsMessage("OnTriggerExit", a);
                }
            }
            foreach ((Collider a, Collider b) in now)
            {
                if (was.Contains((a, b))) { kept.Add((a, b)); continue; }
                if (!Live(a) || !Live(b)) continue;
                kept.Add((a, b));
                if (a.isTrigger || b.isTrigger)
                {
                    a.gameObject.SendPhysicsMessage("OnTriggerEnter", b);
                    b.gameObject.SendPhysicsMessage("OnTriggerEnter", a);
                }
                else if (a.attachedRigidbody != null || b.attachedRigidbody != null)
                {
                    a.gameObject.SendPhysicsMessage("OnCollisionEnter", new Collision(b));
                    b.gameObject.SendPhysicsMessage("OnCollisionEnter", new Collision(a));
                }
            }
            touching = kept;
        }

        sealed class PairComparer : IEqualityComparer<(Collider, Collider)>
        {
            internal static readonly PairComparer It = new PairComparer();
            public bool Equals((Collider, Collider) x, (Collider, Collider) y)
                => (ReferenceEquals(x.Item1, y.Item1) && ReferenceEquals(x.Item2, y.Item2)) || (ReferenceEquals(x.Item1, y.Item2) && ReferenceEquals(x.Item2, y.Item1));
            public int GetHashCode((Collider, Collider) p) => RuntimeHelpers.GetHashCode(p.Item1) ^ RuntimeHelpers.GetHashCode(p.Item2);
        }
    }
}
