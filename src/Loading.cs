/*
 * Loading popup kept out of the back-key list. Load shows it and starts the async level load, and
 * Update writes the progress as a whole percent.
 */
using UnityEngine;
using NorvaDex.Utils;
using NorvaDex.Core;

/// <summary>
/// Loading UI.
/// </summary>
public class Loading : BasePopupUI
{
	const string MAX_PROGRESS = "100%";

	public UnityEngine.UI.Text num;

	void Awake ()
	{
		enabled = false;
		addShowList = false;
	}

	public void Load (string level)
	{
		Show ();
		NorvaDexCore.InitBehaviour (this);
		enabled = true;
		AsyncUtil.AsyncLoadLevel (level);
	}

	void Update ()
	{
		int progress = (int)(AsyncUtil.async.progress * 100);
		num.text = string.Format ("{0}%", progress);
	}
}
