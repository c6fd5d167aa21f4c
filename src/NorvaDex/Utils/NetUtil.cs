using System;
using UnityEngine;

namespace NorvaDex.Utils
{
	public static class NetUtil
	{
		// Asks for the network up to tries times, one second apart; calls back true at the first
		// reachable answer, false after the last.
		public static void checkConnection(Action<bool> callback, int tries)
		{
			TimerObj timer = null;
			timer = IceTimer.Start(1f, tries, () => {
				if (Application.internetReachability != NetworkReachability.NotReachable) {
					IceTimer.Destroy(timer);
					if (callback != null) {
						callback(true);
					}
				}
			}, () => {
				if (callback != null) {
					callback(false);
				}
			});
		}
	}
}
