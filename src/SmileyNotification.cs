/*
 * Recolors material slots 1, 3 and 4 of this object's renderer to show a turret's state: yellow on
 * lock, orange on fire, red when hit, and the colors cached at start on unlock. The renderer needs
 * at least five materials.
 */
using UnityEngine;

/// <summary>Smiley notifications. This class is used to shows to players the state of a gun</summary>
public class SmileyNotification : MonoBehaviour
{
    private Color color0;
    private Color color1;
    private Color color2;
    // Use this for initialization
    void Start()
    {
        // Start caches the original colors before any handler changes them. On_TurretUnLock is the
        // only handler that puts them back, so the red from a hit stays until the next unlock.
        color0 = GetComponent<Renderer>().materials[4].color;               
        color1 = GetComponent<Renderer>().materials[3].color;
        color2 = GetComponent<Renderer>().materials[1].color;	
    }   

    void On_TurretLock(GameObject turret)
    {
        GetComponent<Renderer>().materials[4].color = Color.yellow;
        GetComponent<Renderer>().materials[3].color = Color.yellow;
        GetComponent<Renderer>().materials[1].color = Color.yellow;
    }

    void On_TurretUnLock(GameObject turret)
    {
        GetComponent<Renderer>().materials[4].color = color0;
        GetComponent<Renderer>().materials[3].color = color1;
        GetComponent<Renderer>().materials[1].color = color2;
    }

    void On_TurretFire(GameObject turret)
    {        
        GetComponent<Renderer>().materials[4].color = new Color(1.0f, 0.5f, 0);
        GetComponent<Renderer>().materials[3].color = new Color(1.0f, 0.5f, 0);
        GetComponent<Renderer>().materials[1].color = new Color(1.0f, 0.5f, 0);
    }

    void On_HitByTurret(LSHit hit)
    {
        GetComponent<Renderer>().materials[4].color = new Color(1.0f, 0, 0);
        GetComponent<Renderer>().materials[3].color = new Color(1.0f, 0, 0);
        GetComponent<Renderer>().materials[1].color = new Color(1.0f, 0, 0);
    }
}
