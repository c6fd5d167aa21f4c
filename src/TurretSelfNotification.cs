/*
 * Logs the events the turret sends to its own object (locks, shots, reload needs, reloads, hits,
 * destruction and healing) and draws the last ten in a box at the top left, fading the older ones.
 * A need-reload or destroyed event also shows a Reload or Repair button. That button calls the
 * LSTurret on this object and hides again once pressed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TurretSelfNotification : MonoBehaviour 
{

    /// <summary>
    /// Shown from On_TurretNeedReload until Reload is pressed.
    /// </summary>
    bool reloadButton;
    /// <summary>
    /// Shown from On_TurretDestroyed until Repair is pressed.
    /// </summary>
    bool repairButton;
    protected struct eventText
    {
        public int type;
        public String text;
    }
	List<eventText> messages = new List<eventText>();

    public TurretSelfNotification()
    {
    }
	void Awake()
	{			
		// Ten blank entries make the log start full, so new messages push the oldest out.
		for(int i=1;i<=10;i++)
		{
			AddMessageToList(0,String.Empty);
		}
	}

    void On_TargetLock(GameObject target)
	{
		AddMessageToList(1,target.name+ " is lock");
	}
	
	void On_TargetUnLock(GameObject target)
	{
        AddMessageToList(2, target.name + " is unlock");
	}
	
	void On_TurretShot(GameObject weapon)
	{
        // Logs the weapon's world position with three decimals, for example 1.500,0.250,-3.000.
        AddMessageToList(3, "Turret shot : weapon : " + weapon.transform.position.x.ToString("f3") + "," + weapon.transform.position.y.ToString("f3") + "," + weapon.transform.position.z.ToString("f3"));
	}

	void On_TurretNeedReload()
	{
        AddMessageToList(4, "Turret must be reload");
		reloadButton = true;
	}

    void On_TurretReload(int ammuniction)
    {
        AddMessageToList(5, "Turret reload by " + ammuniction);
    }
	
	void On_TurretUnderFire(LSHit hit)
	{
        AddMessageToList(6, "Turret hit by " + hit.owner.name + "  for : " + hit.power + "pts");
	}
	
	void On_TurretDestroyed()
	{
        AddMessageToList(7, "Turret is destroyed");
        repairButton = true;
	}
	
	void On_TurretHeal(float heal)
	{
        AddMessageToList(8, "Turret heal by " + heal);
	}

	void AddMessageToList(int id, String text)
	{
        eventText message = new eventText();
		message.type = id;
        message.text = text;
		messages.Add(message);
	}
	
	
	void OnGUI()
	{
		GUI.Box(new Rect(5,5,250, 210), "Messages received by the turret");
		float alpha =0f;
		if(messages.Count > 10)
		{
			messages.RemoveAt(0);
		}
		
		for(int i=0;i<messages.Count;i++)
		{
			// Older entries fade: with ten entries, index 0 has alpha 0 and index 9 has 0.9.
			alpha = i/10f;
			switch(messages[i].type)
			{
				case 0: GUI.color = new Color(0.3f,0.3f,0.3f,alpha); break;
				case 1: GUI.color = new Color(0f, 1f, 1f, alpha); break;
				case 2: GUI.color = new Color(0f, 1f, 1f, alpha); break;
				case 3: GUI.color = new Color(0.5f, 0.5f, 0.5f, alpha); break;
				case 4: GUI.color = new Color(1f, 1f, 0f, alpha); break;
				case 5: GUI.color = new Color(0f, 1f, 0f, alpha); break;
				case 6: GUI.color = new Color(1f, 0.5f, 0f, alpha); break;
				case 7: GUI.color = new Color(1f, 0f, 0f, alpha); break;
				case 8: GUI.color = new Color(0f, 1f, 0f, alpha); break;
			}
            GUI.Label(new Rect(10, 10 + 20 * i, 300, 20), messages[i].text);
		}

        if (reloadButton)
        {
			// Each button sets its own colour over the last message tint, and white is restored
			// before the menu button.
			GUI.color = Color.yellow;
            if (GUI.Button(new Rect(5, 220, 100, 20), "Reload"))
            {
                GetComponent<LSTurret>().Reload();
                reloadButton = false;
            }
        }

        if (repairButton)
        {
			GUI.color = Color.red;
            if (GUI.Button(new Rect(120, 220, 100, 20), "Repair"))
            {
                GetComponent<LSTurret>().Heal();
                repairButton = false;
            }
        }

		GUI.color = Color.white;
        if (GUI.Button(new Rect(380, 10, 200, 50), "Back to main menu"))
        {
            Application.LoadLevel("MainMenu");
        }
	}
}
