/*
 * Gives subclasses one Transform to place and toggle. The Set methods change a single axis of
 * local or world position, and SetActive records the flag before switching the GameObject. After
 * Dispose drops the Transform, members that go through it throw.
 */
using UnityEngine;

// A plain object wrapping one scene Transform. active is its own flag: a flashing car toggles the
// GameObject while staying active.
public abstract class DeObject
{
	private Transform _transform;
	private bool _active;

	public DeObject(Transform trans)
	{
		_transform = trans;
	}

	public Transform transform
	{
		get { return _transform; }
		set { _transform = value; }
	}

	public GameObject gameObject
	{
		get { return _transform.gameObject; }
	}

	public bool active
	{
		get { return _active; }
	}

	public virtual void SetActive(bool value)
	{
		_active = value;
		_transform.gameObject.SetActive(value);
	}

	public virtual void Dispose()
	{
		_transform = null;
	}

	public void SetX(float value, bool isLocal)
	{
		// The whole vector is copied and written back, since a Transform's position cannot be set
		// one component at a time.
		Vector3 pos = isLocal ? _transform.localPosition : _transform.position;
		pos.x = value;
		SetPos(pos, isLocal);
	}

	public void SetY(float value, bool isLocal)
	{
		Vector3 pos = isLocal ? _transform.localPosition : _transform.position;
		pos.y = value;
		SetPos(pos, isLocal);
	}

	public void SetZ(float value, bool isLocal)
	{
		Vector3 pos = isLocal ? _transform.localPosition : _transform.position;
		pos.z = value;
		SetPos(pos, isLocal);
	}

	private void SetPos(Vector3 pos, bool isLocal)
	{
		if (isLocal) {
			_transform.localPosition = pos;
		} else {
			_transform.position = pos;
		}
	}

	/// <summary>
	/// Both getters read world position, whatever space the setters used.
	/// </summary>
	public float GetX()
	{
		return _transform.position.x;
	}

	public float GetZ()
	{
		return _transform.position.z;
	}
}
