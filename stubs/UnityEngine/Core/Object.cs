// Stand-in for Unity's Object (the engine is not rebuilt): destroyed-is-null, Destroy, Instantiate's deep copy, FindObjectsOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        string m_Name;
        internal bool destroyed;

        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => m_Name;
        internal virtual void SetName(string value) => m_Name = value;

        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void Destroy(Object obj, float t = 0f)
        {
            if (!(obj is null)) CoreWorld.doomed.Add(new KeyValuePair<Object, double>(obj, Time.t + t));
        }

        public static void DestroyImmediate(Object obj) => CoreWorld.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject g = target as GameObject ?? (target as Component)?.gameObject;
            if (!(g is null)) g.transform.root.gameObject.keep = true;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, false, Vector3.zero, Quaternion.identity);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, true, position, rotation);

        public static Object FindObjectOfType(Type type)
        {
            Object[] all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }

        public static Object[] FindObjectsOfType(Type type) => CoreWorld.FindAll(type, false);

        // Instantiate: components are made anew, then their serialized fields are copied; references into the copied
        // hierarchy point at the copies; the copy wakes up once it is whole.
        internal static Object Clone(Object o, bool place, Vector3 pos, Quaternion rot)
        {
            GameObject src = o as GameObject ?? (o as Component)?.gameObject;
            if (src is null)
            {
                // Anything that is neither a GameObject nor a Component is copied with a shallow
                // MemberwiseClone in this stub. Its arrays, lists and other reference fields stay
                // shared with the original, and non-serialized fields are copied too. Unity
                // instead builds the copy from the object's serialized data.
                Object c = (Object)o.MemberwiseClone();
                c.destroyed = false;
                c.m_Name = o.m_Name + "(Clone)";
                return c;
            }
            var map = new Dictionary<Object, Object>();
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CopyNode(src, null, map, pairs);
            root.name = src.name + "(Clone)";
            foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
            Transform t = root.transform;
            t.lp = place ? pos : src.transform.position;
            t.lr = place ? rot : src.transform.rotation;
            t.ls = src.transform.ls;
            if (src.activeSelf) root.SetActive(true);
            return map[o];
        }

        static GameObject CopyNode(GameObject s, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject g = new GameObject(s.name);
            g.act = parent != null && s.act;
            g.layer = s.layer;
            g.tag = s.tag;
            map[s] = g;
            map[s.transform] = g.transform;
            if (parent != null)
            {
                Transform t = g.transform, st = s.transform;
                t.p = parent;
                parent.kids.Add(t);
                t.lp = st.lp; t.lr = st.lr; t.ls = st.ls;
            }
            foreach (Component c in s.comps)
            {
                if (c is Transform) continue;
                Component d = g.Attach(c.GetType());
                map[c] = d;
                pairs.Add(new KeyValuePair<Component, Component>(c, d));
            }
            foreach (Transform k in s.transform.kids) CopyNode(k.gameObject, g.transform, map, pairs);
            return g;
        }

        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static void CopyFields(object s, object d, Dictionary<Object, Object> map)
        {
            for (Type t = s.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Storable(f.FieldType))
                        f.SetValue(d, CopyValue(f.GetValue(s), map));
        }

        static bool Storable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // A jagged array such as int[][], or a List of Lists through the check below, counts
            // as storable here because the element type is checked recursively. Unity does not
            // serialize nested arrays or lists, so Instantiate here copies fields that Unity would
            // leave at their defaults.
            if (t.IsArray) return t.GetArrayRank() == 1 && Storable(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Storable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t == typeof(object)) return false;
            if (t.Assembly == typeof(Object).Assembly) return true;
            return t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            // A null field stays null in the copy in this stub, unlike Unity, whose serializer
            // gives a null field of a [Serializable] custom class a new default instance.
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Array a)
            {
                Array r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map), i);
                return r;
            }
            if (v is IList l)
            {
                IList r = (IList)Activator.CreateInstance(t);
                foreach (object x in l) r.Add(CopyValue(x, map));
                return r;
            }
            if (!t.IsDefined(typeof(SerializableAttribute), false)) return v;
            object n = t.GetConstructor(Fields & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(v, n, map);
            return n;
        }
    }
}
