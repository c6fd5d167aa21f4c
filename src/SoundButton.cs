/*
 * Keeps a sound toggle and two indicator objects in step with LocalDB.soundOff, and sends
 * SOUND_OFF on each change.
 */
using UnityEngine;
using System.Collections.Generic;
using NorvaDex.Patterns;
using NorvaDex.Interfaces;

public class SoundButton : MonoBehaviour
{
    public List<GameObject> btns = new List<GameObject>(3);

    // Use this for initialization
    void Awake()
    {
        enabled = true;
    }

    /// <summary>
    /// Runs once after Awake: it syncs the toggle and indicators from storage, then disables
    /// itself.
    /// </summary>
    void Update()
    {
        soundOff = LocalDB.soundOff;
        transform.GetComponent<UnityEngine.UI.Toggle>().isOn = !LocalDB.soundOff;
        enabled = false;
    }

    public void BtnOnClick(GameObject obj)
    {
        
    }

    public void ToggleValueChange()
    {
        if (transform.GetComponent<UnityEngine.UI.Toggle>().isOn)
            soundOff = false;
        else
            soundOff = true;
    }

    public bool soundOff
    {
        set
        {
            LocalDB.soundOff = value ;
            // btns[0] shows when sound is on and btns[1] when it is off, so the list needs at
            // least two entries.
            btns[0].SetActive(!value);
            btns[1].SetActive(value);
            Facade.Instance.SendNotification(Notifications.SOUND_OFF, value);
        }
    }
}
