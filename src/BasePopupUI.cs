/*
 * Popup base that caches the scene root's UIPanel on first Show, so hasPopupShow can report
 * whether that panel holds any widgets.
 */
using UnityEngine;

public abstract class BasePopupUI : BaseUI
{
	private static UIPanel rootPanel = null;

	public override void Show ()
	{
		base.Show ();

		if (rootPanel == null) {
			rootPanel = transform.root.GetComponent<UIPanel> ();
		}
	}

	public override void Hide ()
	{
		base.Hide ();
	}

	public static bool hasPopupShow ()
	{
		if (rootPanel == null) {
			return false;
		}

		return rootPanel.widgets.Count > 0;
	}
}
