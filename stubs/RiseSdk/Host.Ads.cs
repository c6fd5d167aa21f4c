// RiseSdk: a stand-in for the ad SDK (not rebuilt); the host's part: the next rewarded ad's result, server extra data.
namespace UnityEngine
{
	public static partial class Host
	{
		public static void NextAd(bool finished)
		{
			RiseSdk.SetNextAd(finished);
		}

		public static void ServerExtra(string json)
		{
			RiseSdk.HandServerExtra(json);
		}
	}
}
