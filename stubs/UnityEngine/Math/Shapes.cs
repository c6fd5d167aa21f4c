// Stand-in for Unity's Rect, Bounds, Ray, AnimationCurve, Keyframe, LayerMask and Space (the engine is not rebuilt).
using System;

namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    [Serializable]
    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public float xMin => x;
        public float yMin => y;
        public float xMax => x + width;
        public float yMax => y + height;
    }

    public struct Ray
    {
        Vector3 o, d;
        public Ray(Vector3 origin, Vector3 direction) { o = origin; d = direction.normalized; }
        public Vector3 origin { get => o; set => o = value; }
        public Vector3 direction { get => d; set => d = value.normalized; }
        public Vector3 GetPoint(float distance) => o + d * distance;
    }

    [Serializable]
    public struct Bounds
    {
        Vector3 c, e;
        public Bounds(Vector3 center, Vector3 size) { c = center; e = size * 0.5f; }
        public Vector3 center { get => c; set => c = value; }
        public Vector3 size { get => e * 2f; set => e = value * 0.5f; }
        public Vector3 min { get => c - e; set => SetMinMax(value, max); }
        public Vector3 max { get => c + e; set => SetMinMax(min, value); }
        public void SetMinMax(Vector3 min, Vector3 max) { e = (max - min) * 0.5f; c = min + e; }
        public void Encapsulate(Vector3 p) => SetMinMax(Vector3.Min(min, p), Vector3.Max(max, p));

        public bool Contains(Vector3 p)
        {
            Vector3 a = min, b = max;
            return p.x >= a.x && p.x <= b.x && p.y >= a.y && p.y <= b.y && p.z >= a.z && p.z <= b.z;
        }

        public bool Intersects(Bounds o)
        {
            Vector3 a = min, b = max, oa = o.min, ob = o.max;
            return a.x <= ob.x && b.x >= oa.x && a.y <= ob.y && b.y >= oa.y && a.z <= ob.z && b.z >= oa.z;
        }

        public bool IntersectRay(Ray ray) => Enter(ray, out _, out float exit) && exit >= 0f;

        // Slab test: the distances along the ray where it enters and leaves the box (enter < 0 when inside).
        internal bool Enter(Ray ray, out float enter, out float exit)
        {
            float t0 = float.NegativeInfinity, t1 = float.PositiveInfinity;
            Vector3 o = ray.origin, d = ray.direction, a = min, b = max;
            for (int i = 0; i < 3; i++)
            {
                float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z;
                float ai = i == 0 ? a.x : i == 1 ? a.y : a.z, bi = i == 0 ? b.x : i == 1 ? b.y : b.z;
                if (Math.Abs(di) < 1e-12f) { if (oi < ai || oi > bi) { enter = exit = 0; return false; } continue; }
                float u = (ai - oi) / di, v = (bi - oi) / di;
                if (u > v) (u, v) = (v, u);
                if (u > t0) t0 = u;
                if (v < t1) t1 = v;
            }
            enter = t0; exit = t1;
            return t0 <= t1;
        }

        public override string ToString() => "Center: " + c + ", Extents: " + e;
    }

    [Serializable]
    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] Keyframe[] m_Keys;
        public AnimationCurve() { m_Keys = new Keyframe[0]; }
        public AnimationCurve(params Keyframe[] keys) { m_Keys = (Keyframe[])keys.Clone(); }

        /// <summary>
        /// Interpolates linearly between neighbouring keys here, so keys (0, 0) and (2, 10) give
        /// 2.5 at time 0.5. Unity's curve instead follows each key's in and out tangents, and this
        /// Keyframe has no tangents at all.
        /// </summary>
        public float Evaluate(float time)
        {
            Keyframe[] k = m_Keys;
            if (k.Length == 0) return 0f;
            if (time <= k[0].time) return k[0].value;
            for (int i = 1; i < k.Length; i++)
                if (time <= k[i].time)
                    return k[i - 1].value + (k[i].value - k[i - 1].value) * (time - k[i - 1].time) / (k[i].time - k[i - 1].time);
            return k[k.Length - 1].value;
        }
    }

    [Serializable]
    public struct LayerMask
    {
        [SerializeField] int m_Mask;
        public int value { get => m_Mask; set => m_Mask = value; }
        public static implicit operator int(LayerMask m) => m.m_Mask;
        public static implicit operator LayerMask(int i) => new LayerMask { m_Mask = i };
    }
}
