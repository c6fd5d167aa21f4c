// Stand-in for Unity's UnityEvent and UnityAction (the engine is not rebuilt): runtime listeners called in the order added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent
    {
        List<UnityAction> calls;
        List<UnityAction> Calls { get { return calls ?? (calls = new List<UnityAction>()); } }

        public void AddListener(UnityAction call) { Calls.Add(call); }
        /// <summary>
        /// Runs only AddListener listeners; Unity's UnityEvent also runs inspector-set (persistent)
        /// ones, which this stub lacks.
        /// </summary>
        public void Invoke() { foreach (UnityAction c in Calls.ToArray()) c(); }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        List<UnityAction<T0>> calls;
        List<UnityAction<T0>> Calls { get { return calls ?? (calls = new List<UnityAction<T0>>()); } }

        public void AddListener(UnityAction<T0> call) { Calls.Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> c in Calls.ToArray()) c(arg0); }
    }
}
