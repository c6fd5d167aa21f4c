/*
 * Draws a checkbox that switches line of sight on the scene object named Turret, and a button that
 * loads the main menu.
 */
using UnityEngine;

public class GuiLOS : MonoBehaviour {

	private LSTurret turret;
    public GuiLOS()
    {
    }
	
	void Start () 
	{
		turret = GameObject.Find("Turret").GetComponent<LSTurret> ();
	}

	 void OnGUI()
	 {
			turret.LineOfSight = GUI.Toggle(new Rect(10,10,200,20),turret.LineOfSight,"Activated line of sight");
			if(GUI.Button(new Rect(380,10,200,50),"Back to main menu"))
			{
				Application.LoadLevel("MainMenu");
           }            
	}
}
