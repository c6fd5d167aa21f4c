// RiseSdk: a stand-in for the ad SDK's listener (not rebuilt): static events carry ad results and server extra data.
using System;
using UnityEngine;

public class RiseSdkListener : MonoBehaviour
{
	static RiseSdkListener instance;

	public static event Action<RiseSdk.AdEventType, int, string, int> OnAdEvent;
	public static event Action<string> OnReceiveServerExtra;

	public static RiseSdkListener Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject go = new GameObject("RiseSdkListener");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<RiseSdkListener>();
			}
			return instance;
		}
	}

	internal static void RaiseAdEvent(RiseSdk.AdEventType result, int rewardId)
	{
		if (OnAdEvent != null) OnAdEvent(result, rewardId, "Default", 1);
	}

	internal static void RaiseServerExtra(string json)
	{
		if (OnReceiveServerExtra != null) OnReceiveServerExtra(json);
	}
}
