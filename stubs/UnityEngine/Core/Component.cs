// Stand-in for Unity's Component, Behaviour and MonoBehaviour (the engine is not rebuilt): coroutines, Invoke, messages.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool m_Awoken, m_Waking, m_Started;

        public Component() { m_GameObject = CoreWorld.pendingOwner; }

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject.transform;
        internal override string GetName() => m_GameObject.name;
        internal override void SetName(string value) => m_GameObject.name = value;

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public Component GetComponent(Type type) => m_GameObject.GetComponent(type);
        public Component GetComponent(string type) => m_GameObject.GetComponent(type);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
            => m_GameObject.SendMessage(methodName, value, options);
        public void SendMessage(string methodName, SendMessageOptions options) => m_GameObject.SendMessage(methodName, null, options);
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
            => m_GameObject.SendMessageUpwards(methodName, value, options);
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (m_Awoken && !m_Waking && !destroyed && !m_GameObject.isAsset && m_GameObject.activeInHierarchy) CoreWorld.Message(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (m_GameObject.isAsset || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = this };
            co.stack.Push(routine);
            CoreWorld.routines.Add(co);
            CoreWorld.Resume(co);
            return co;
        }

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0f);

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            CoreWorld.invokes.Add(new CoreWorld.Invocation { owner = this, name = methodName, due = Time.t + time, rate = repeatRate, frame = Time.frameCount });
        }
    }
}
