using UnityEngine;
using System.Collections.Generic;

public abstract class BaseUI : MonoBehaviour
{
	public bool addShowList = true;

	/// <summary>
	/// The _show list. status：show
	/// </summary>
	protected static List<BaseUI> _showList = new List<BaseUI> ();

	public virtual void Show ()
	{
		gameObject.SetActive (true);
		enabled = true;

		if (addShowList && !_showList.Contains (this)) {
			_showList.Add (this);
		}
	}

	public virtual void Hide ()
	{
		gameObject.SetActive (false);

		if (addShowList) {
			_showList.Remove (this);
		}
	}

	protected virtual void _OnBackCommand ()
	{
		Hide ();
	}

	/// <summary>
	/// Android clk the return key statement.
	/// </summary>
	public static void OnBackCommand ()
	{
		// Back targets the most recently shown screen; inactive leftovers are dropped and the
		// search repeats, ending on an empty list.
		if (_showList.Count > 0) {
			BaseUI tmpUi = _showList [_showList.Count - 1];
			if (tmpUi.gameObject.activeSelf) {
				tmpUi._OnBackCommand ();
			} else {
				_showList.RemoveAt (_showList.Count - 1);
				OnBackCommand ();
			}
		}
	}

	/// <summary>
	/// Clears the show list.
	/// </summary>
	public static void ClearShowList ()
	{
		_showList.Clear ();
	}
}
