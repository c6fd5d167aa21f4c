/*
 * Holds the chosen world Euler axes of its object at the rotation recorded in Awake by rewriting
 * them on every frame, and fixAll restores all three.
 */
using UnityEngine;

/// <summary>
/// axis: fix rotate
/// </summary>
public class FixedAxis : MonoBehaviour
{
	public bool fixAll;

	public bool fixX;
	public bool fixY;
	public bool fixZ;

	private Vector3 originAngle = Vector3.zero;

	Transform trans;

	void Awake ()
	{
		trans = transform;
		originAngle = trans.eulerAngles;
	}

	void Update ()
	{
		if (fixAll) {
			trans.eulerAngles = originAngle;
		} else {
			Vector3 ea = trans.eulerAngles;

			if (fixX) {
				ea.x = originAngle.x;
			}

			if (fixY) {
				ea.y = originAngle.y;
			}

			if (fixZ) {
				ea.z = originAngle.z;
			}

			trans.eulerAngles = ea;
		}
	}
}
