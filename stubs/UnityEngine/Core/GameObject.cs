// Stand-in for Unity's GameObject (the engine is not rebuilt): components, activation, Find, messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool isAsset, keep, act = true;

        public Transform transform { get; }
        public GameObject gameObject => this;
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            isAsset = CoreWorld.assetDepth > 0;
            CoreWorld.objects.Add(this);
            transform = (Transform)Attach(typeof(Transform));
        }

        public bool activeSelf => act;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; !(t is null); t = t.p) if (!t.gameObject.act) return false;
                return true;
            }
        }

        public bool active { get => activeInHierarchy; set => SetActive(value); }

        public void SetActive(bool value)
        {
            if (act != value) CoreWorld.ChangeActive(this, () => act = value);
        }

        public void SetActiveRecursively(bool state) => CoreWorld.ChangeActive(this, () => SetAll(transform, state));

        static void SetAll(Transform t, bool state)
        {
            t.gameObject.act = state;
            foreach (Transform k in t.kids) SetAll(k, state);
        }

        public static GameObject Find(string name)
        {
            bool rooted = name.StartsWith("/");
            string[] parts = name.Substring(rooted ? 1 : 0).Split('/');
            foreach (GameObject g in CoreWorld.objects)
            {
                if (g.destroyed || g.isAsset || !g.activeInHierarchy) continue;
                Transform t = g.transform;
                int i = parts.Length - 1;
                while (i >= 0 && !(t is null) && t.name == parts[i]) { t = t.p; i--; }
                if (i < 0 && (!rooted || t is null)) return g;
            }
            return null;
        }

        internal Component Attach(Type type)
        {
            GameObject before = CoreWorld.pendingOwner;
            CoreWorld.pendingOwner = this;
            Component c = (Component)Activator.CreateInstance(type, true);
            CoreWorld.pendingOwner = before;
            c.m_GameObject = this;
            comps.Add(c);
            CoreWorld.comps.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (!r.m_Type0.IsAbstract && GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            Component c = Attach(componentType);
            if (!isAsset && activeInHierarchy) CoreWorld.Activate(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (Component c in comps) if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in comps) if (c.GetType().Name == type) return c;
            return null;
        }

        public T[] GetComponents<T>() => Arr<T>(Gather(typeof(T), false, true));

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Arr<T>(Gather(typeof(T), true, includeInactive));

        List<Component> Gather(Type type, bool children, bool inactive)
        {
            var l = new List<Component>();
            Gather(transform, type, children, inactive, l);
            return l;
        }

        static void Gather(Transform t, Type type, bool children, bool inactive, List<Component> l)
        {
            if (!inactive && !t.gameObject.activeInHierarchy) return;
            foreach (Component c in t.gameObject.comps) if (type.IsInstanceOfType(c)) l.Add(c);
            if (children) foreach (Transform k in t.kids) Gather(k, type, true, inactive, l);
        }

        static T[] Arr<T>(List<Component> l)
        {
            var a = new T[l.Count];
            for (int i = 0; i < a.Length; i++) a[i] = (T)(object)l[i];
            return a;
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!Deliver(methodName, value, false) && options == SendMessageOptions.RequireReceiver) NoReceiver(methodName);
        }

        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool any = false;
            for (Transform t = transform; !(t is null); t = t.p) any |= t.gameObject.Deliver(methodName, value, false);
            if (!any && options == SendMessageOptions.RequireReceiver) NoReceiver(methodName);
        }

        internal void SendPhysicsMessage(string method, object arg) => Deliver(method, arg, true);

        void NoReceiver(string methodName) => Debug.LogError("SendMessage " + methodName + " has no receiver!");

        /// <summary>
        /// SendMessage and SendMessageUpwards pass false for disabledToo, so they skip disabled
        /// MonoBehaviours in this stub, unlike Unity, which also calls the method on disabled
        /// scripts; only SendPhysicsMessage reaches disabled ones here.
        /// </summary>
        bool Deliver(string method, object arg, bool disabledToo)
        {
            if (destroyed || isAsset || !activeInHierarchy) return false;
            bool any = false;
            foreach (Component c in comps.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && (disabledToo || mb.enabled))
                    any |= CoreWorld.Send(mb, method, arg);
            return any;
        }
    }
}
