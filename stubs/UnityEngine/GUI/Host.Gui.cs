// Host part for the GUI (no Unity counterpart): queue OnGUI clicks, read what OnGUI drew, tap and drag UI objects.
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static partial class Host
    {
        public static void QueueGui(string text) { GUI.Queue(text); }

        public static List<string> GuiDrawn { get { return GUI.Last; } }

        public static bool Tap(string path)
        {
            GameObject go = GameObject.Find(path);
            Collider collider = go != null ? go.GetComponent<Collider>() : null;
            if (go == null || collider != null && !collider.enabled) return false; // the raycast does not reach it
            Button button = go.GetComponent<Button>();
            if (button != null && button.enabled) { button.onClick.Invoke(); return true; }
            Toggle toggle = go.GetComponent<Toggle>();
            if (toggle != null && toggle.enabled) { toggle.isOn = !toggle.isOn; return true; }
            if (collider == null) return false;
            UICamera.lastHit = new RaycastHit { c = collider, p = go.transform.position };
            go.SendMessageUpwards("OnClick", null, SendMessageOptions.DontRequireReceiver);
            return true;
        }

        public static bool Drag(string path, float dx, float dy)
        {
            GameObject go = GameObject.Find(path);
            EventTrigger trigger = go != null ? go.GetComponent<EventTrigger>() : null;
            if (trigger == null) return false;
            trigger.Send(EventTriggerType.InitializePotentialDrag, new PointerEventData());
            trigger.Send(EventTriggerType.BeginDrag, new PointerEventData());
            Frames(1);
            if (trigger == null) return true;
            PointerEventData data = new PointerEventData { delta = new Vector2(dx, dy) };
            trigger.Send(EventTriggerType.Drag, data);
            trigger.Send(EventTriggerType.EndDrag, data);
            return true;
        }
    }
}
