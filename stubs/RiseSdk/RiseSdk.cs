// RiseSdk: a stand-in for the ad SDK, which is not rebuilt: it shows nothing, logs each call and reports results.
using UnityEngine;

public enum EM_Align
{
	BottomCenter
}

public class RiseSdk
{
	public enum AdEventType
	{
		FINISHED,
		FAILED
	}

	static RiseSdk instance;
	static bool nextFinished;
	static bool inited;
	static string pendingExtra;

	public static RiseSdk Instance
	{
		get { return instance ?? (instance = new RiseSdk()); }
	}

	internal static void ResetState()
	{
		instance = null;
		nextFinished = false;
		inited = false;
		pendingExtra = null;
	}

	internal static void SetNextAd(bool finished)
	{
		nextFinished = finished;
	}

	internal static void HandServerExtra(string json)
	{
		pendingExtra = json;
		if (inited) DeliverExtra();
	}

	static void DeliverExtra()
	{
		string json = pendingExtra;
		pendingExtra = null;
		Debug.Log("RiseSdk: server extra data received");
		RiseSdkListener.RaiseServerExtra(json);
	}

	public void Init()
	{
		Debug.Log("RiseSdk: Init");
		inited = true;
		if (pendingExtra != null) DeliverExtra();
	}

	public void ShowBanner(EM_Align align)
	{
		Debug.Log("RiseSdk: ShowBanner " + align);
	}

	public void CloseBanner()
	{
		Debug.Log("RiseSdk: CloseBanner");
	}

	public void ShowMore()
	{
		Debug.Log("RiseSdk: ShowMore");
	}

	public void Rate()
	{
		Debug.Log("RiseSdk: Rate");
	}

	public void Toast(string text)
	{
		Debug.Log("RiseSdk: Toast " + text);
	}

	public void ShowRewardAd(int rewardId)
	{
		AdEventType result = nextFinished ? AdEventType.FINISHED : AdEventType.FAILED;
		nextFinished = false;
		Debug.Log("RiseSdk: ShowRewardAd " + rewardId + " -> " + result);
		RiseSdkListener.RaiseAdEvent(result, rewardId);
	}
}
