/*
 * Keeps this object under the mouse, two units in front of the main camera, makes it the turret's
 * target and fires while Space or the left button is held. It calls SpawnInvader.Spawn(10,0) at
 * start and again whenever no object named enemy is found.
 */
using UnityEngine;

public class Player : MonoBehaviour 
{
	public LSTurret turret;
	public Texture2D crossHair;
	private SpawnInvader spawn;
	void Start () 
	{
		turret.SetTarget(gameObject, true);

        spawn = GameObject.Find("Spawn").GetComponent<SpawnInvader>();
        spawn.Spawn(10,0);
	}
	
	void Update () 
	{
		transform.position = Camera.main.ScreenToWorldPoint( new Vector3(Input.mousePosition.x, Input.mousePosition.y, 2));
		
		if(Input.GetKey(KeyCode.Space) || Input.GetMouseButton(0))
		{
			turret.Fire();
		}
		
		if( GameObject.Find("enemy") == null)	// if all enemies are dead...
		{
			spawn.Spawn(10,0);	// ...spawn new enemies
		}
	}
	
	void OnGUI()
	{
		GUI.color = Color.red;
		GUI.DrawTexture(new Rect(Input.mousePosition.x-37.5f, Screen.height-Input.mousePosition.y-37.5f,75,75), crossHair);
		GUI.color = Color.white;

		if(GUI.Button(new Rect(380,10,200,50),"Back to main menu"))
		{
			Application.LoadLevel("MainMenu");
		}

        GUI.Label(new Rect(380, Screen.height - 30, 200, 30), "[Space] or left mousse to shoot");

	} 
}
