namespace NorvaDex.Utils
{
	public static class TimeUtil
	{
		// "mm:ss" (or "hh:mm:ss"), then "." and the first decimals digits of the second's fraction:
		// (65300, 2, false) gives "01:05.30".
		public static string FormatMilliSecondsToString(int ms, int decimals, bool showHours)
		{
			int seconds = ms / 1000;
			int minutes = seconds / 60;
			string text = showHours
				? string.Format("{0:00}:{1:00}:{2:00}", minutes / 60, minutes % 60, seconds % 60)
				: string.Format("{0:00}:{1:00}", minutes, seconds % 60);
			if (decimals > 0) {
				text += "." + (ms % 1000).ToString("000").Substring(0, decimals);
			}
			return text;
		}
	}
}
