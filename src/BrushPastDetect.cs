/*
 * Reports a near miss when a collider leaves this trigger above high speed, unless the collider's
 * root has a CheckStation.
 */
using UnityEngine;

public class BrushPastDetect : MonoBehaviour
{
	void Awake ()
	{
		enabled = false;
	}

	void OnTriggerExit (Collider col)
	{
		if (Game.Instance.moveSpeed.z > Global.instance.highSpeed &&
			col.transform.root.GetComponent<CheckStation> () == null) {
			GameUI.Instance.brushPastNpcCar ();
		}
    
	}
}
