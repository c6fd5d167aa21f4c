using UnityEngine;
using NorvaDex.Interfaces;
using NorvaDex.Patterns;

public class HelpDlg : BaseUI
{
	void OnClick ()
	{
		Facade.Instance.SendNotification (Notifications.PLAY_SOUND, Global.AU_MAIN.click);

		// Reads the object hit by the latest UI tap to find which button was pressed.
		GameObject obj = UICamera.lastHit.collider.gameObject;
		if (obj.name.Equals ("backBtn")) {
			Facade.Instance.SendNotification (Notifications.SHOW_MAIN);
			Hide ();
		}
	}

	protected override void _OnBackCommand ()
	{
		base._OnBackCommand ();

		// Back key both hides the help screen and sends SHOW_MAIN, like backBtn.
		Facade.Instance.SendNotification (Notifications.SHOW_MAIN);
	}
}
