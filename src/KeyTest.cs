/*
 * Draws two on-screen buttons that move the object named mycar one unit left or right along x per
 * click.
 */
using UnityEngine;

public class KeyTest : MonoBehaviour
{
	private void OnGUI()
	{
		if (GUI.Button(new Rect(10f, 10f, 100f, 50f), "left"))
		{
			GameObject.Find("mycar").transform.position += new Vector3(-1f, 0f, 0f);
		}
		if (GUI.Button(new Rect(10f, 60f, 100f, 50f), "right"))
		{
			GameObject.Find("mycar").transform.position += new Vector3(1f, 0f, 0f);
		}
	}
}
