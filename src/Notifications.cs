/// <summary>
/// Integer notification ids passed to Facade.Instance.SendNotification, as RankDlg and SoundButton
/// do. The ids run consecutively from 0 to 24 with no duplicates, so a new id should take the next
/// free number; reusing a value would make two notifications indistinguishable to whoever handles
/// them.
/// </summary>
public sealed class Notifications {
	public const int SHOW_COUNTDOWN				= 0;
	public const int PLAY_SOUND					= 1;
	public const int STOP_SOUND					= 2;
	public const int PLAY_MUSIC					= 3;
	public const int PLAY_BGMUSIC				= 4;
	public const int SHOW_MAIN					= 5;
	public const int HIDE_MAIN					= 6;
	public const int SHOW_HELP					= 7;
	public const int HIDE_HELP					= 8;
	public const int SHOW_RANK					= 9;
	public const int SHOW_RATE					= 10;
	public const int LOAD_GAME					= 11;
	public const int SHOW_SELECT_CAR			= 12;
	public const int HIDE_SELECT_CAR			= 13;
	public const int SHOW_NOT_ENOUGH_GOLD		= 14;
	public const int SHOW_EXIT					= 15;
	public const int START_GAME					= 16;
	public const int RESTART_GAME				= 17;
	public const int PAUSE_GAME					= 18;
	public const int GAME_OVER					= 19;
	public const int RESUME_GAME				= 20;
	public const int WATCH_AD_RESUME_GAME		= 21;
	public const int SOUND_OFF					= 22;
	public const int SHOW_FREE_DLG				= 23;
	public const int SHOW_GAME_OVER_DLG			= 24;
}
