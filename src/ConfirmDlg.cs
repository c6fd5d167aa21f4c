/*
 * Dialog that slides its Background in from above over a parent object and turns off every
 * BoxCollider under that parent until the slide-out tween has hidden it. Button names choose
 * confirm or cancel, and subclasses fill in OnConfirm.
 */
using UnityEngine;
using System;
using NorvaDex.Interfaces;
using NorvaDex.Patterns;

public class ConfirmDlg : BasePopupUI
{
	GameObject parent;

	public virtual void ShowOn (GameObject parent)
	{
		base.Show ();

		this.parent = parent;
		// The parent must be stored before this call, since SetParentBtnEnabled does nothing when
		// parent is null.
		SetParentBtnEnabled (false);

		transform.localPosition = new Vector3 (0, 0, -1);
		transform.Find ("Background").localPosition = new Vector3 (0, 1200, -1);

		Go.to (transform.Find ("Background"), 0.3f, new GoTweenConfig ().localPosition (new Vector3 (0, 0, -1), false).setEaseType (GoEaseType.BackOut));
	}

	public override void Hide ()
	{
		// Base Hide, re-enabling the parent's colliders and clearing parent all wait for this 0.2s
		// tween, so the dialog stays active while it moves off to y 1200.
		Go.to (transform, 0.2f, new GoTweenConfig ().localPosition (new Vector3 (0, 1200, -1), false)
			.onComplete ((c) => {
			base.Hide ();
			SetParentBtnEnabled (true);
			parent = null;
		})
		);
	}

	/// <summary>
	/// Raises the btn click event.
	/// ComfirmBtn or CancelBtn
	/// </summary>
	/// <param name="obj">Object.</param>
	public virtual void OnBtnClick (GameObject obj)
	{
		Facade.Instance.SendNotification (Notifications.PLAY_SOUND, Global.AU_MAIN.click);

		switch (obj.name) {
		case "ComfirmBtn":
			OnConfirm ();
			break;
		case "CancelBtn":
			Debug.Log ("cancel");
			OnCancel ();
			break;
		}
	}

	/// <summary>
	/// Enable parent button click
	/// </summary>
	/// <param name="value">Value.</param>
	private void SetParentBtnEnabled (bool value)
	{
		if (parent == null) {
			return;
		}

		BoxCollider[] bcs = parent.GetComponentsInChildren<BoxCollider> ();
		foreach (BoxCollider bc in bcs) {
			bc.enabled = value;
		}
	}

	/// <summary>
	/// On confirm event
	/// </summary>
	protected virtual void OnConfirm ()
	{
	
	}

	/// <summary>
	/// On cancel event
	/// </summary>
	protected virtual void OnCancel ()
	{
		Hide ();
	}

}
