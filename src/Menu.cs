/*
 * Keeps this object under the mouse, two units in front of the main camera, and makes it the
 * turret's target. It fires the turret while Space or the left button is held and draws buttons
 * that load the demo scenes.
 */
using UnityEngine;

public class Menu : MonoBehaviour 
{
	public LSTurret turret;
	public Texture2D crossHair;
	
	void Start () 
	{
		turret.SetTarget(gameObject, true);
	}
	
	void Update () 
	{
		transform.position = Camera.main.ScreenToWorldPoint( new Vector3(Input.mousePosition.x, Input.mousePosition.y, 2));
		
		if(Input.GetKey(KeyCode.Space) || Input.GetMouseButton(0))
		{
			turret.Fire();
		}
	}


	
	void OnGUI()
	{
		GUI.color = Color.red;
		// GUI y runs downward, so the mouse y is flipped, and 37.5 is half of the 75-pixel
		// crosshair, which centres it on the cursor.
		GUI.DrawTexture(new Rect(Input.mousePosition.x-37.5f, Screen.height-Input.mousePosition.y-37.5f,75,75), crossHair);
		GUI.color = Color.white;
		
		if(GUI.Button(new Rect(10,10,200,50),"All turrets demo"))
		{
			Application.LoadLevel("Demo");
		}
		
		if(GUI.Button(new Rect(260,10,200,50),"Events demo"))
		{
			Application.LoadLevel("Example-Event-Moving");
		}
		
		if(GUI.Button(new Rect(500,10,200,50),"Line of sight demo"))
		{
			Application.LoadLevel("Example-LineOfSight-BeamWeapon");
		}
		
		if(GUI.Button(new Rect(750,10,200,50),"Manual control Demo"))
		{
			Application.LoadLevel("Example-manual-control");
		}            

	} 
}
