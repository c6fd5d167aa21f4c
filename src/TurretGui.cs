/*
 * Draws an immediate-mode control panel for two turrets and a spawner, rebuilt on every OnGUI
 * pass. Start finds both turrets and the spawner by object name. Each pass reads their properties
 * into toggles, labels and sliders and writes the returned values straight back, so the controls
 * edit the live turrets. GUI.color carries over between controls, so each tint is set before the
 * controls it should cover and reset after them.
 */
using UnityEngine;

public class TurretGui : MonoBehaviour
{
    public GUISkin mySkin;
    private LSTurret gunTurret;
    private LSTurret missileTurret;
    private SpawnInvader spawn;
    private bool showGunProperties = true;
    private bool showMissileProperties = true;
    // Use this for initialization
    void Start()
    {
        // The scene must hold active objects named GunTurret, MissileTurret and Spawn with these
        // components. GameObject.Find returns null otherwise, and the GetComponent call then
        // throws.
        gunTurret = GameObject.Find("GunTurret").GetComponent<LSTurret>();
        missileTurret = GameObject.Find("MissileTurret").GetComponent<LSTurret>();
        spawn = GameObject.Find("Spawn").GetComponent<SpawnInvader>();
       

    }
    /// <summary>
    /// Unity may call this several times a frame, once per GUI event. Every control is rebuilt on
    /// each call, and a click is reported only on the call that handles it.
    /// </summary>
    void OnGUI()
    {   
        TurretGunGUI();
        TurretTrackingGUI();      
        // Without this, the label and menu button would take on the tint left by
        // TurretTrackingGUI.
        GUI.color = Color.white;                 
        GUI.Label(new Rect(Screen.width/2-50, Screen.height - 30, 250, 25), "Click on Spawn button");
        
        if (GUI.Button(new Rect(380, 10, 200, 50), "Back to main menu"))
        {
            Application.LoadLevel("MainMenu");
        }     
    }

    /// <summary>
    /// Lays out the gun turret's controls at fixed pixel positions on the left, with the life and
    /// ammunition boxes placed from Screen.height so they follow the window's bottom edge.
    /// </summary>
    void TurretGunGUI()
    {
        // Toggle returns the flag unchanged unless it is clicked, so assigning it back each pass
        // keeps the panel open or closed.
        showGunProperties = GUI.Toggle(new Rect(5, 5, 300, 20), showGunProperties, "Show some properties for example");

        if (showGunProperties)
        {
            GUI.Box(new Rect(5, 25, 260, 240), string.Empty);
            // Every turret property below uses this pattern: the turret's current value drives the
            // control, and the result is stored back. A value changed elsewhere therefore appears
            // on the next pass.
            gunTurret.EnableRadar = GUI.Toggle(new Rect(10, 30, 200, 20), gunTurret.EnableRadar, "Activated Radar");
            gunTurret.DistancePriority = GUI.Toggle(new Rect(30, 55, 120, 20), gunTurret.DistancePriority, "Distance priority");
            gunTurret.ThreatPriority = GUI.Toggle(new Rect(30, 80, 120, 20), gunTurret.ThreatPriority, "Threat priority");
            
            GUI.Label(new Rect(10, 105, 200, 25), "Yaw speed : " + gunTurret.YawSpeed.ToString("F1"));
            gunTurret.YawSpeed = GUI.HorizontalSlider(new Rect(130, 110, 125, 20), gunTurret.YawSpeed, 0, 200);
            
            GUI.Label(new Rect(10, 130, 200, 25), "Pitch speed : " + gunTurret.PitchSpeed.ToString("f1"));
            gunTurret.PitchSpeed = GUI.HorizontalSlider(new Rect(130, 135, 125, 20), gunTurret.PitchSpeed, 0, 200);           
            
            gunTurret.AlternatedFire = GUI.Toggle(new Rect(10, 160, 120, 20), gunTurret.AlternatedFire, "Alternate shooting");
           
            GUI.Label(new Rect(10, 185, 150, 25), "Firing rate : " + gunTurret.FiringRate.ToString("f2")+ "s");
            gunTurret.FiringRate = GUI.HorizontalSlider(new Rect(130, 190, 125, 20), gunTurret.FiringRate, 0, 2);

            GUI.Label(new Rect(10, 210, 120, 25), "Bullet speed : " + gunTurret.BulletSpeed.ToString("f2"));
            gunTurret.BulletSpeed = GUI.HorizontalSlider(new Rect(130, 215, 125, 20), gunTurret.BulletSpeed, 1, 20);

            GUI.Label(new Rect(10, 235, 120, 25), "Bullet power :" + gunTurret.ProjectileDamagePower.ToString("f2"));
            gunTurret.ProjectileDamagePower = GUI.HorizontalSlider(new Rect(130, 240, 125, 20), gunTurret.ProjectileDamagePower, 0, 500);           
        }

        // These boxes are measured up from the bottom. On a 768-pixel-high screen this box starts
        // at y 513 and the ammunition box at 613.
        GUI.Box(new Rect(5, Screen.height - 255, 130, 90), string.Empty);
        GUI.Label(new Rect(10, Screen.height - 250, 200, 25), "Max Life : " + gunTurret.MaxLife.ToString("f0"));
        // Red only when life is exactly 0. The tint covers the Life label and the Heal button, and
        // is set back to white after them.
        if (gunTurret.Life == 0)
        {
            GUI.color = Color.red;
        }

        GUI.Label(new Rect(10, Screen.height - 225, 200, 25), "Life :" + gunTurret.Life.ToString("f0"));

        if (GUI.Button(new Rect(10, Screen.height - 200, 120, 25), "Heal"))
        {
            // A click calls Heal once with 1000. The Life label above was already drawn with the
            // old value, so the change shows on the next pass.
            gunTurret.Heal(1000);
        }

        GUI.color = Color.white;

        GUI.Box(new Rect(5, Screen.height - 155, 130, 90), string.Empty);
        GUI.Label(new Rect(10, Screen.height - 150, 200, 25), "Max Aminution : " + gunTurret.DefaultAmmunitionCount.ToString("f0"));

        GUI.color = Color.white;
        if (gunTurret.AmmunitionCount == 0)
        {
            GUI.color = Color.red;
        }
        GUI.Label(new Rect(10, Screen.height - 125, 200, 25), "Aminution : " + gunTurret.AmmunitionCount.ToString("f0"));

        if (GUI.Button(new Rect(10, Screen.height - 100, 120, 25), "Reload"))
        {
            gunTurret.Reload(20);
        }
        GUI.color = Color.white;

        GUI.color = Color.green;
        if (GUI.Button(new Rect(5, Screen.height - 30, 250, 25), "Spawn turret enemies guns"))
        {
            // Two calls ask for five enemies each, from prefab slots 0 and 2, so the enemies array
            // needs at least three entries. Spawn checks its limit of 30 once per call, before its
            // loop. With the count at 28, the first call reaches 33 and the second adds none.
            spawn.Spawn(5, 0);
            spawn.Spawn(5, 2);
        }           
        GUI.color = Color.white;
    }

    /// <summary>
    /// Mirrors TurretGunGUI on the right side, placed from Screen.width. It swaps the firing-rate
    /// and bullet sliders for missile lock, wait, flight, speed, turn and power settings.
    /// </summary>
    void TurretTrackingGUI()
    {
        GUI.color = Color.white;
         showMissileProperties = GUI.Toggle(new Rect(Screen.width-260, 5, 300, 25), showMissileProperties, "Show some properties for example");

        if (showMissileProperties)
        {
            // On a 1280-wide screen this panel starts at x 1020, and each slider at 1145, ending
            // 10 pixels from the edge.
            GUI.Box(new Rect(Screen.width-260, 25, 255, 315), string.Empty);
            missileTurret.EnableRadar = GUI.Toggle(new Rect(Screen.width - 250, 30, 200, 20), missileTurret.EnableRadar, "Activated Radar");
            missileTurret.DistancePriority = GUI.Toggle(new Rect(Screen.width - 250, 55, 120, 20), missileTurret.DistancePriority, "Distance priority");           
            missileTurret.ThreatPriority = GUI.Toggle(new Rect(Screen.width - 250, 80, 120, 20), missileTurret.ThreatPriority, "Threat priority");
           
           
            GUI.Label(new Rect(Screen.width - 250, 105, 200, 25), "Yaw speed : " + missileTurret.YawSpeed.ToString("F1"));
            missileTurret.YawSpeed = GUI.HorizontalSlider(new Rect(Screen.width - 135, 110, 125, 20), missileTurret.YawSpeed, 0, 200);

            GUI.Label(new Rect(Screen.width - 250, 130, 200, 25), "Pitch speed : " + missileTurret.PitchSpeed.ToString("f1"));
            missileTurret.PitchSpeed = GUI.HorizontalSlider(new Rect(Screen.width - 135, 135, 125, 20), missileTurret.PitchSpeed, 0, 200);
           
            missileTurret.AlternatedFire = GUI.Toggle(new Rect(Screen.width - 250, 160, 120, 20), missileTurret.AlternatedFire, "Alternate shooting");

            // Lock, wait and flying times are shown in seconds with two decimals. Lock and wait
            // slide from 0 to 3, and flying time from 1 to 20.
            GUI.Label(new Rect(Screen.width - 250, 185, 150, 25), "Lock time : " + missileTurret.LockTime.ToString("f2") + "s");
            missileTurret.LockTime= GUI.HorizontalSlider(new Rect(Screen.width - 135, 190, 125, 20), missileTurret.LockTime, 0, 3);

            GUI.Label(new Rect(Screen.width - 250, 210, 150, 25), "Wait time : " + missileTurret.MissileWaitingTime.ToString("f2") + "s");
            missileTurret.MissileWaitingTime = GUI.HorizontalSlider(new Rect(Screen.width - 135, 215, 125, 20), missileTurret.MissileWaitingTime, 0, 3);
            
            GUI.Label(new Rect(Screen.width - 250, 235, 150, 25), "Flying time :" + missileTurret.FlyingTime.ToString("f2") + "s");
            missileTurret.FlyingTime = GUI.HorizontalSlider(new Rect(Screen.width - 135, 240, 125, 20), missileTurret.FlyingTime, 1, 20);

            GUI.Label(new Rect(Screen.width - 250, 260, 150, 25), "Missile speed :" + missileTurret.MissileSpeed.ToString("f2"));
            missileTurret.MissileSpeed = GUI.HorizontalSlider(new Rect(Screen.width - 135, 265, 125, 20), missileTurret.MissileSpeed, 1, 20);

            GUI.Label(new Rect(Screen.width - 250, 285, 150, 25), "Turn speed :" + missileTurret.MissileRotationSpeed.ToString("f2"));
            // This range is far wider than the others: on the 125-pixel track, one pixel moves the
            // turn speed by about 8 units.
            missileTurret.MissileRotationSpeed = GUI.HorizontalSlider(new Rect(Screen.width - 135, 290, 125, 20), missileTurret.MissileRotationSpeed, 1, 1000);

            GUI.Label(new Rect(Screen.width - 250, 310, 120, 25), "Missile power :" + missileTurret.ProjectileDamagePower.ToString("f0"));
            missileTurret.ProjectileDamagePower = GUI.HorizontalSlider(new Rect(Screen.width - 135, 315, 125, 20), missileTurret.ProjectileDamagePower, 0, 500);
        }

        GUI.color = Color.white;
        GUI.Box(new Rect(Screen.width - 140, Screen.height - 255, 130, 90), string.Empty);
        GUI.Label(new Rect(Screen.width - 135, Screen.height - 250, 200, 25), "Max Life : " + missileTurret.MaxLife.ToString("f0"));
        if (missileTurret.Life == 0)
        {
            GUI.color = Color.red;
        }

        GUI.Label(new Rect(Screen.width - 135, Screen.height - 225, 200, 25), "Life :" + missileTurret.Life.ToString("f0"));

        if (GUI.Button(new Rect(Screen.width - 135, Screen.height - 200, 120, 25), "Heal"))
        {
            missileTurret.Heal(1000);
        }

        GUI.color = Color.white;

        GUI.Box(new Rect(Screen.width - 135, Screen.height - 155, 130, 90), string.Empty);
        GUI.Label(new Rect(Screen.width - 135, Screen.height - 150, 200, 25), "Max Aminution : " + missileTurret.DefaultAmmunitionCount.ToString("f0"));

        GUI.color = Color.white;
        if (missileTurret.AmmunitionCount == 0)
        {
            GUI.color = Color.red;
        }
        GUI.Label(new Rect(Screen.width - 135, Screen.height - 125, 200, 25), "Aminution : " + missileTurret.AmmunitionCount.ToString("f0"));

        if (GUI.Button(new Rect(Screen.width - 135, Screen.height - 100, 120, 25), "Reload"))
        {
            missileTurret.Reload(20);
        }
        GUI.color = Color.white;

        // This magenta tint stays set after the method returns, until OnGUI resets it.
        GUI.color = new Color(1, 0, 1);
        
        if (GUI.Button(new Rect(Screen.width - 255, Screen.height - 30, 250, 25), "Spawn turret enemies missile"))
        {
            // Asks for five enemies each from prefab slots 1 and 2, sharing slot 2 with the
            // gun-side button. The second batch is skipped if the first pushes the count to 30 or
            // more.
            spawn.Spawn(5, 1);
            spawn.Spawn(5, 2);
        }
    }
}
