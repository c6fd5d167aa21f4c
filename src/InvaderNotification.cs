/*
 * Keeps a rolling log of the turret events that reach this object by message (hits, locks, unlocks
 * and fire) and draws it in a box at the top right of the screen. Each handler appends a typed
 * entry, and OnGUI drops the oldest entry while there are more than ten and fades the older lines.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InvaderNotification : MonoBehaviour
{

    protected struct eventText
    {
        public int type;
        public String text;
    }
    List<eventText> messages = new List<eventText>();

    void On_HitByTurret(LSHit hit)
    {
        AddMessageToList(4, "Invader hit by " + hit.owner.name + "  for : " + hit.power + "pts");
    }

    void On_TurretLock(GameObject turret)
    {
        AddMessageToList(1, "Lock by " + turret.name);
    }

    void On_TurretUnLock(GameObject turret)
    {
        AddMessageToList(2, "Unlock by " + turret.name);
    }

    void On_TurretFire(GameObject turret)
    {
        AddMessageToList(3, "Under fire " + turret.name);
    }

    void AddMessageToList(int id, String text)
    {
        eventText message = new eventText();
        message.type = id;
        message.text = text;
        messages.Add(message);
    }

    /// <summary>
    /// Ten blank type-0 entries fill the log first, so it starts full and each new message pushes
    /// the oldest one out.
    /// </summary>
    void Awake()
    {
        for (int i = 1; i <= 10; i++)
        {
            AddMessageToList(0, String.Empty);
        }
    }

    void OnGUI()
    {
        GUI.Box(new Rect(Screen.width - 255, 5, 250, 210), "Messages received by the purple invader");
        float alpha = 0f;
        if (messages.Count > 10)
        {
            messages.RemoveAt(0);
        }

        for (int i = 0; i < messages.Count; i++)
        {
            // Alpha grows with the index, so older entries fade: with ten entries, index 0 (the
            // oldest) has alpha 0 and index 9 (the newest) has 0.9.
            alpha = i / 10f;
            switch(messages[i].type)
            {
                case 0: GUI.color = new Color(0.3f,0.3f,0.3f,alpha); break;
                case 1: GUI.color = new Color(0f, 1f, 1f, alpha); break;
                case 2: GUI.color = new Color(0f, 1f, 1f, alpha); break;
                case 3: GUI.color = new Color(1f, 1f, 0.5f, alpha); break;
                case 4: GUI.color = new Color(1f, 0.5f, 0, alpha); break;
            }
            GUI.Label(new Rect(Screen.width - 250, 10 + 20 * i, 300, 20), messages[i].text);
        }
    }
}
