/*
 * Keeps a physics body spinning about one chosen local axis and lets the user spin it by dragging.
 * Start hooks a UI EventTrigger region to DragBegin, Drag and DragEnd. While manualRot is set,
 * FixedUpdate stops enforcing a minimum spin. Meanwhile, Drag turns the transform directly and
 * records drag speeds, which DragEnd averages into the body's angular velocity. RotateToEulerAngle
 * also sets manualRot and tweens to a fixed angle over half a second.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

[RequireComponent(typeof(Rigidbody))]
public class DragRotate : MonoBehaviour {
	public enum  Axis { X, Y, Z};
	public Axis axis = Axis.Y;
	public float minAngularSpeed = 10f;
	public float dragSensitivity = 0.3f;
	public EventTrigger dragRegion;
	/// <summary>
	/// Recent drag speeds in degrees per second, pushed by Drag and averaged by DragEnd.
	/// </summary>
	private CircleQueue<float> lastAngularSpeeds = new CircleQueue<float>(5);
	private Rigidbody rigid;
	private float lastDragTime;
	[HideInInspector]
	public bool manualRot =false;
	/// <summary>
	/// Start-up Euler angles; Drag and RotateToEulerAngle pin the two untouched axes to these.
	/// </summary>
	private Vector3 originAngle;
	// Use this for initialization
	void Start () {
		if (dragRegion == null) {
			// Falls back to a lookup by object name; if nothing is found, no drag handlers are
			// registered.
			GameObject drag = GameObject.Find ("DragRegion");
			if (drag != null) {
				dragRegion = drag.GetComponent<EventTrigger> ();
			}
		}
		originAngle = transform.localEulerAngles;
		rigid = GetComponent<Rigidbody> ();
		rigid.useGravity = false;
		// Gravity off and centre of mass at the origin, so the body spins in place.
		rigid.centerOfMass =Vector3.zero;
		if (dragRegion != null) {
			EventTrigger.Entry entry = new EventTrigger.Entry ();
			entry.eventID = EventTriggerType.InitializePotentialDrag;
			entry.callback = new EventTrigger.TriggerEvent ();
			entry.callback.AddListener (
				DragBegin
			);
			dragRegion.triggers.Add (entry);

			entry = new EventTrigger.Entry ();
			entry.eventID = EventTriggerType.Drag;
			entry.callback = new EventTrigger.TriggerEvent ();
			entry.callback.AddListener (
				Drag
			);
			dragRegion.triggers.Add (entry);

			entry = new EventTrigger.Entry ();
			entry.eventID = EventTriggerType.EndDrag;
			entry.callback = new EventTrigger.TriggerEvent ();
			entry.callback.AddListener (
				DragEnd
			);
			dragRegion.triggers.Add (entry);
		}

	}


	/// <summary>
	/// Raises any speed on the chosen axis below minAngularSpeed in magnitude to that magnitude,
	/// keeping its sign, and zeroes the other axes. For example, with a minimum of 10, a y speed of
	/// -3 becomes -10. An exact zero becomes positive.
	/// </summary>
	void FixedUpdate()
	{
		if (manualRot)
			return;
		switch (axis) {
		case Axis.X:
			if (rigid.angularVelocity.x >= 0 && rigid.angularVelocity.x < minAngularSpeed)
				rigid.angularVelocity = new Vector3 (minAngularSpeed, 0, 0);
			else if (rigid.angularVelocity.x <= 0 && rigid.angularVelocity.x > -minAngularSpeed)
				rigid.angularVelocity = new Vector3 (-minAngularSpeed, 0, 0);
			break;
		case Axis.Y:
			if (rigid.angularVelocity.y >= 0 && rigid.angularVelocity.y < minAngularSpeed)
				rigid.angularVelocity = new Vector3 (0, minAngularSpeed, 0);
			else if (rigid.angularVelocity.y <= 0 && rigid.angularVelocity.y > -minAngularSpeed)
				rigid.angularVelocity = new Vector3 (0, -minAngularSpeed, 0);
			break;
		case Axis.Z:
			if (rigid.angularVelocity.z >= 0 && rigid.angularVelocity.z < minAngularSpeed)
				rigid.angularVelocity = new Vector3 (0,0, minAngularSpeed);
			else if (rigid.angularVelocity.z <= 0 && rigid.angularVelocity.z > -minAngularSpeed)
				rigid.angularVelocity = new Vector3 (0,0, -minAngularSpeed);
			break;
		}
	}

	public float AngularSpeed
	{
		get{
			switch (axis) {
			case Axis.X:
				return rigid.angularVelocity.x;
			case Axis.Y:
				return rigid.angularVelocity.y;
			case Axis.Z:
				return rigid.angularVelocity.z;
			}
			// Reached only if axis holds a value outside the enum.
			throw new InvalidProgramException ();
		}
		set{
			// Hands control back to physics, so FixedUpdate's minimum applies again.
			manualRot = false;
			switch (axis) {
			case Axis.X:
				rigid.angularVelocity = new Vector3 (value, 0, 0);
				break;
			case Axis.Y:
				rigid.angularVelocity = new Vector3 (0, value, 0);
				break;
			case Axis.Z:
				rigid.angularVelocity = new Vector3 (0, 0, value);
				break;
			}
		}
	}

	/// <summary>
	/// Angle is in degrees. manualRot stays true after the tween, so the body stays still until
	/// AngularSpeed is set or a drag ends.
	/// </summary>
	public void RotateToEulerAngle(float angle)
	{
		manualRot = true;
		rigid.angularVelocity = Vector3.zero;
		switch (axis) {
		case Axis.X:
			iTween.RotateTo (this.gameObject, new Vector3 (angle, originAngle.y, originAngle.z), 0.5f);
			break;
		case Axis.Y:
			iTween.RotateTo (this.gameObject, new Vector3 (originAngle.x, angle, originAngle.z), 0.5f);
			break;
		case Axis.Z:
			iTween.RotateTo (this.gameObject, new Vector3 (originAngle.x, originAngle.y, angle), 0.5f);
			break;
		}
	}

	public void DragBegin(BaseEventData eventData)
	{
		manualRot = true;
		rigid.angularVelocity = Vector3.zero;
		// Drag measures its first time step from this press.
		lastDragTime = Time.time;
	}



	public void Drag(BaseEventData eventData)
	{
		PointerEventData pointerData = eventData as PointerEventData;
		float delta;
		switch (axis) {
		case Axis.X:
			// Vertical pointer motion turns X and horizontal motion turns Y, both inverted and
			// scaled. Dragging about Z throws.
			delta = -pointerData.delta.y *dragSensitivity;
			transform.localEulerAngles = new Vector3 (transform.localEulerAngles.x + delta , originAngle.y, originAngle.z);
			break;
		case Axis.Y:
			delta = -pointerData.delta.x *dragSensitivity;
			transform.localEulerAngles = new Vector3 (originAngle.x, transform.localEulerAngles.y + delta, originAngle.z);
			break;
		case Axis.Z:
		default:
			throw new System.NotSupportedException ();
		}

		// Time.time is fixed within a frame, so two drag events in one frame give zero elapsed
		// time and an infinite speed, which DragEnd skips.
		float delatTime = Time.time - lastDragTime;
		lastDragTime = Time.time;
		lastAngularSpeeds.Push (delta / delatTime);
	}

	public void DragEnd(BaseEventData eventData)
	{
		manualRot = false;
		float speed = 0;
		int count = 0;
		for(int i=0;i<lastAngularSpeeds.Count;i++)
		{
			if (!float.IsInfinity (lastAngularSpeeds[i]))
			{
				speed += lastAngularSpeeds[i];
				count++;
			}
		}
		float newSpeed = 0f;
		if (count > 0) {
			newSpeed = speed / count;
			// Converts degrees per second to radians per second, e.g. 180 becomes about 3.14.
			newSpeed = newSpeed * 2f * 3.1415926f / (360f);
		}
		// A zero average still goes through, and FixedUpdate then lifts it to the minimum.
		AngularSpeed = newSpeed;
	}

}
