using UnityEngine;
using NorvaDex.Interfaces;

// Handles what the race scene sends (registered by GameUI.Start).
public class GameMediator : IMediator
{
	public int[] ListNotificationInterests()
	{
		return new int[] {
			Notifications.SHOW_COUNTDOWN, Notifications.PLAY_SOUND, Notifications.PLAY_MUSIC, Notifications.STOP_SOUND,
			Notifications.PLAY_BGMUSIC, Notifications.START_GAME, Notifications.PAUSE_GAME, Notifications.GAME_OVER,
			Notifications.SOUND_OFF
		};
	}

	public void HandleNotification(int id, object body)
	{
		switch (id) {
		case Notifications.SHOW_COUNTDOWN:
			// The countdown view is inactive until shown, so it is looked up among all objects.
			((CountDownShow)Resources.FindObjectsOfTypeAll(typeof(CountDownShow))[0]).Show();
			break;
		case Notifications.PLAY_SOUND:
		case Notifications.PLAY_MUSIC:
			// PLAY_MUSIC carries the engine's looping "run" sound on speed-up.
			AudioPlayer.instance.playSound(body.ToString());
			break;
		case Notifications.STOP_SOUND:
			AudioPlayer.instance.stopSound(body.ToString());
			break;
		case Notifications.PLAY_BGMUSIC:
			AudioPlayer.instance.playMusic(Global.AU_GAME.bg1.ToString());
			break;
		case Notifications.START_GAME:
			Game.Instance.StartGame();
			break;
		case Notifications.PAUSE_GAME:
			Global.m_gamePause = true;
			break;
		case Notifications.GAME_OVER:
			LocalDB.addScore(Global.DEFAULT_PLAYER_NAME, (int)Global.m_score);
			LocalDB.save();
			GameObject.Find("/GameGUI/Canvas").transform.Find("GameDlg/OverDlg").gameObject.SetActive(true);
			break;
		case Notifications.SOUND_OFF:
			bool off = (bool)body;
			AudioPlayer.instance.updateAudioState(!off);
			// The facade outlives the race scene; outside it there is no Game.
			if (Game.Instance != null) {
				Game.Instance.SoundOff = off;
			}
			break;
		}
	}
}
