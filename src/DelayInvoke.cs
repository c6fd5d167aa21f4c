/*
 * Runs an action after a delay in seconds through a coroutine on one hidden host object, which is
 * made on the first delayDo call and kept across scene loads.
 */
using System;
using System.Collections;
using UnityEngine;

public class DelayInvoke : MonoBehaviour {

    private static DelayInvoke instance;
    void Awake()
    {
		enabled = false;
        instance = this;
    }

    private static bool hasInit = false;
    public static void delayDo(Action action, float delayTime)
    {
        if (!hasInit) {
            hasInit = true;
            var manager = new GameObject("DelayInvoke");
            // AddComponent runs Awake at once, which sets instance before StartCoroutine is called
            // below.
            manager.AddComponent<DelayInvoke>();
            DontDestroyOnLoad(manager);
        }
        instance.StartCoroutine(DelayInvoke.start(action, delayTime));
    }

    public static IEnumerator start(Action action, float delayTime)
    {
        // WaitForSeconds uses scaled time, so a timeScale of 0 holds the action back.
        yield return new WaitForSeconds(delayTime);
        if (null != action) {
            action();
        }
    }
}
