// Stand-in for Unity's Transform (the engine is not rebuilt): parent and children, local and world pose.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform p;
        internal readonly List<Transform> kids = new List<Transform>();
        internal Vector3 lp, ls = Vector3.one;
        internal Quaternion lr = Quaternion.identity;

        internal Transform() { }

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = N(value); }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = N(Quaternion.Euler(value)); }

        public Vector3 position
        {
            get => p is null ? lp : p.TransformPoint(lp);
            set => lp = p is null ? value : p.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => p is null ? lr : p.rotation * lr;
            set => lr = N(p is null ? value : Quaternion.Inverse(p.rotation) * value);
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        internal Vector3 lossyScale => p is null ? ls : Vector3.Scale(p.lossyScale, ls);

        public Transform parent { get => p; set => SetParent(value); }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (!(t.p is null)) t = t.p;
                return t;
            }
        }

        public int childCount => kids.Count;
        public Transform GetChild(int index) => kids[index];
        /// <summary>
        /// Enumerates a copy of the child list taken when the loop starts, so reparenting children
        /// inside a foreach does not disturb the loop in this stub. Unity's enumerator walks the
        /// live child list by index, so it can skip children moved away mid-loop.
        /// </summary>
        public IEnumerator GetEnumerator() => kids.ToArray().GetEnumerator();

        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = null;
                foreach (Transform k in t.kids) if (k.name == part) { next = k; break; }
                if (next is null) return null;
                t = next;
            }
            return t;
        }

        public Transform FindChild(string name) => Find(name);

        // Keeps the world pose; (de)activates the subtree when the parent's active state differs.
        void SetParent(Transform np)
        {
            if (ReferenceEquals(np, p)) return;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            CoreWorld.ChangeActive(gameObject, () =>
            {
                if (!(p is null)) p.kids.Remove(this);
                p = np;
                if (!(np is null)) np.kids.Add(this);
                lp = np is null ? wp : np.InverseTransformPoint(wp);
                lr = np is null ? wr : N(Quaternion.Inverse(np.rotation) * wr);
                ls = np is null ? ws : Div(ws, np.lossyScale);
            });
        }

        public void Translate(Vector3 translation) => position += TransformDirection(translation);

        public void Rotate(Vector3 eulerAngles) => lr = N(lr * Quaternion.Euler(eulerAngles));

        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.Self) lr = N(lr * Quaternion.AngleAxis(angle, axis));
            else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, Vector3.up);
        }

        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
        public Vector3 InverseTransformDirection(Vector3 direction) => Quaternion.Inverse(rotation) * direction;

        public Vector3 TransformPoint(Vector3 position)
        {
            Vector3 v = lp + lr * Vector3.Scale(ls, position);
            return p is null ? v : p.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 v = p is null ? position : p.InverseTransformPoint(position);
            return Div(Quaternion.Inverse(lr) * (v - lp), ls);
        }

        static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

        static Quaternion N(Quaternion q)
        {
            float m = Mathf.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return m < 1e-6f ? Quaternion.identity : new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
        }
    }
}
