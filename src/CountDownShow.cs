/*
 * Pre-game countdown popup: Show slides the tapToGo prompt in, and a click while unpaused slides
 * it out. Update then shows each entry of nums in turn with a bounce and a sound, and Hide starts
 * the game or ends the ad-resume flow. The startCountDown flag lets only one number animate at a
 * time, and tween callbacks set it back.
 */
using UnityEngine;
using System.Collections.Generic;
using NorvaDex.Interfaces;
using NorvaDex.Patterns;
using NorvaDex.Utils;

public class CountDownShow : BasePopupUI
{
	bool isTouchToGo = false;
	int idxNum = 0;//nums index
	public Transform tapToGo;
	public List<GameObject> nums;
	bool startCountDown = false;

	public override void Show ()
	{
		base.Show ();

		// Update stays off until the 0.4s slide-in completes, so a click during it is ignored.
		enabled = false;
		Transform trans = transform;
		tapToGo.localPosition = new Vector3 (1000, 0, 0);
		Go.to (tapToGo, 0.4f, new GoTweenConfig ().localPosition (Vector3.zero, false).setEaseType (GoEaseType.BackOut).onComplete ((c) => {
			enabled = true;
		}
		)
		);

		foreach (GameObject obj in nums) {
			obj.SetActive (false);
		}
	}

	public override void Hide ()
	{
		isTouchToGo = false;
		gameObject.SetActive (false);
		enabled = false;
		if (addShowList && _showList.Contains (this)) {
			_showList.Remove (this);
		}

		if (!Game.Instance.isWatchAdResume) {
			Facade.Instance.SendNotification (Notifications.START_GAME);
		} else if (Game.Instance.isWatchAdResume) {
			Game.Instance.WatchAdEnd ();
		}
	}

	void Update ()
	{
		if (!Global.m_gamePause && !isTouchToGo && Input.GetMouseButtonDown (0)) {
			StartCountDown ();
			idxNum = 0;
		} else if (!Global.m_gamePause && startCountDown) {
			ShowNum ();
		} else if (Global.m_gamePause) {
			// While paused, the start sound is stopped on every frame and the countdown flags are
			// left unchanged, so the countdown resumes after unpause.
			Facade.Instance.SendNotification (Notifications.STOP_SOUND, Global.AU_GAME.start);
		}
	}

	/// <summary>
	/// Starts the count down.
	/// </summary>
	void StartCountDown ()
	{
		isTouchToGo = true;
		Go.to (tapToGo, 0.3f, new GoTweenConfig ().localPosition (new Vector3 (-2000, 0, 0), false).setEaseType (GoEaseType.BackIn).onComplete ((c) => {
			startCountDown = true;
		}
		)
		);
	}

	/// <summary>
	/// Shows the number.
	/// </summary>
	void ShowNum ()
	{
		Facade.Instance.SendNotification (Notifications.PLAY_SOUND, Global.AU_GAME.start);
		// Cleared first so that later frames skip ShowNum until this number's bounce and a 0.3s
		// empty tween finish.
		startCountDown = false;
		nums [idxNum].SetActive (true);

		Transform trans = nums [idxNum].transform;
		trans.localPosition = new Vector3 (0, 1000, 0);

		Go.to (trans, 0.6f, new GoTweenConfig ().localPosition (new Vector3 (0, 0, 0), false).setEaseType (GoEaseType.BounceOut).onComplete ((c) => {
			Go.to (transform, 0.3f, new GoTweenConfig ().onComplete ((cc) => {
				trans.gameObject.SetActive (false);
				startCountDown = true;
				idxNum++;

				// With three entries in nums, idxNum reaches 3 after the last one, which ends the
				// countdown and hides the popup.
				if (idxNum >= nums.Count) {
					startCountDown = false;
					Hide ();
				}
			}));
		})
		);
	}
}
