/*
 * Deactivates its GameObject once more than delayHideTime seconds have passed since it was last
 * enabled; re-enabling restarts the count.
 */
using UnityEngine;

/// <summary>
/// AutoHide.
/// 功能描述： 延迟隐藏带該腳本的GameObject
/// </summary>
public class AutoHide : MonoBehaviour {

	private float time;

	public float delayHideTime = 1.0f;

	void Start () {
    }
	 
	void OnEnable ()
    {
        time = 0;

    }

	void Update ()
    {
        // Time.deltaTime is scaled, so a timeScale of 0 freezes the countdown.
        time += Time.deltaTime;

        if (time > delayHideTime)
        {
            time = 0 ;
            gameObject.SetActive(false);
        }

	}
}
