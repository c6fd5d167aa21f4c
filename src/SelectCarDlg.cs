/*
 * Shows the car-selection dialog with the player's gold from LocalDB, refreshed on each Show;
 * backing out sends SHOW_MAIN, which UIMediator answers by showing MainMenu again.
 */
using UnityEngine;
using UnityEngine.UI;
using NorvaDex.Patterns;

public class SelectCarDlg : BaseUI
{
	public Text goldTxt;

	private static SelectCarDlg _instance;

	// Found among all objects, so it works while the dialog is still inactive.
	public static SelectCarDlg Instance
	{
		get
		{
			if (_instance == null) {
				// Throws when no SelectCarDlg is loaded, since the array is then empty.
				_instance = (SelectCarDlg)Resources.FindObjectsOfTypeAll(typeof(SelectCarDlg))[0];
			}
			return _instance;
		}
	}

	public override void Show()
	{
		base.Show();
		RefreshGold();
	}

	protected override void _OnBackCommand()
	{
		base._OnBackCommand();
		Facade.Instance.SendNotification(Notifications.SHOW_MAIN);
	}

	public void RefreshGold()
	{
		goldTxt.text = LocalDB.gold.ToString();
	}
}
