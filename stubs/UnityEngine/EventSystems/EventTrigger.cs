// Stand-in for Unity's EventSystems part that the scripts use (the engine is not rebuilt): EventTrigger entries reached by the host's pointer events.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour { }

    /// <summary>
    /// Only five of Unity's event types exist here, keeping Unity's numeric values.
    /// </summary>
    public enum EventTriggerType { PointerClick = 4, Drag = 5, InitializePotentialDrag = 12, BeginDrag = 13, EndDrag = 14 }

    public class BaseEventData
    {
        internal BaseEventData() { }
    }

    public class PointerEventData : BaseEventData
    {
        internal PointerEventData() { }
        public Vector2 delta { get; set; }
    }

    public class EventTrigger : MonoBehaviour
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        List<Entry> entries;

        public List<Entry> triggers
        {
            get { return entries ?? (entries = new List<Entry>()); }
        }

        internal void Send(EventTriggerType id, BaseEventData data)
        {
            foreach (Entry e in triggers.ToArray())
                if (e.eventID == id && e.callback != null) e.callback.Invoke(data);
        }
    }
}
