/*
 * A coin-reward popup. The back button closes it, the watch button asks Global.getFreeCoin for a
 * video reward, and the rate button pays a one-time rating reward that is saved in LocalDB.
 */
using NorvaDex.Patterns;
using NorvaDex.Utils;
using UnityEngine;

public class FreeDlg:BasePopupUI {
    public override void Show() {
        base.Show();
        // The rate button stays hidden once LocalDB records the game as rated, so the rating
        // reward can be claimed only once.
        transform.Find ("RateBtn").gameObject.SetActive (!LocalDB.gameRated);
    }


    public void OnClick(){
        Facade.Instance.SendNotification (Notifications.PLAY_SOUND, Global.AU_MAIN.click);
        // Buttons are told apart by the name of the collider the UI camera last hit, so the
        // GameObject names must match these cases.
        GameObject go = UICamera.lastHit.collider.gameObject;
        switch (go.name) {
		case "backBtn":
			Hide ();
			break;
		case "WatchBtn":
			Global.getFreeCoin (delegate(int gold) {
				if(gold > 0){
					LocalDB.gold += Global.WATCH_VIDEO_GOLD;
					LocalDB.save ();
					SelectCarDlg.Instance.RefreshGold ();
				}

			});
			break;
		case "RateBtn":
			RiseSdk.Instance.Rate ();
			LocalDB.gold += Global.RATE_GAME_GOLD;
			LocalDB.updateGameRated (true);
			LocalDB.save ();
			SelectCarDlg.Instance.RefreshGold ();
			transform.Find ("RateBtn").gameObject.SetActive (false);
			break;
        }
    }
}
