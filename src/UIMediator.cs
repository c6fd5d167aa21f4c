using UnityEngine;
using NorvaDex.Interfaces;

// Handles what the menu scene sends (registered by MainMenu.Start).
public class UIMediator : IMediator
{
	public int[] ListNotificationInterests()
	{
		return new int[] {
			Notifications.PLAY_SOUND, Notifications.SHOW_SELECT_CAR, Notifications.SHOW_MAIN, Notifications.SHOW_EXIT,
			Notifications.SOUND_OFF
		};
	}

	public void HandleNotification(int id, object body)
	{
		switch (id) {
		case Notifications.PLAY_SOUND:
			AudioPlayer.instance.playSound(body.ToString());
			break;
		case Notifications.SHOW_SELECT_CAR:
			SelectCarDlg.Instance.Show();
			break;
		case Notifications.SHOW_MAIN:
			// The menu is hidden (inactive) when this arrives, so it is looked up among all objects.
			((MainMenu)Resources.FindObjectsOfTypeAll(typeof(MainMenu))[0]).Show();
			break;
		case Notifications.SHOW_EXIT:
			Application.Quit();
			break;
		case Notifications.SOUND_OFF:
			AudioPlayer.instance.updateAudioState(!(bool)body);
			break;
		}
	}
}
