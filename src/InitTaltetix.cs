/*
 * One-time startup: only the first instance enables the SDK listener, calls
 * NetUtil.checkConnection and starts RiseSdk after a 0.5s timer.
 */
using UnityEngine;
using NorvaDex.Utils;
using NorvaDex.Core;

public class InitTaltetix : MonoBehaviour
{
	static bool hasInit = false;

	void Awake ()
	{
		if (hasInit) {
			enabled = false;
			return;
		} else {
			hasInit = true;
		}

		RiseSdkListener.Instance.enabled = true;
		NetUtil.checkConnection (null, 3);

		IceTimer.Start (0.5f, 1, null, () => {
			RiseSdk.Instance.Init ();
		}, true);
	}

	static System.Action hb;

	void Update ()
	{
		enabled = false;
	}
}
