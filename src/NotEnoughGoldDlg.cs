/*
 * Confirming asks for free coins, then credits, saves and displays any positive amount. Either
 * button closes the dialog.
 */
using UnityEngine;

public class NotEnoughGoldDlg : ConfirmDlg {
    protected override void OnConfirm() {
		Global.getFreeCoin (delegate(int gold) {
			if(gold > 0){
				LocalDB.gold += gold;
				LocalDB.save ();
				SelectCarDlg.Instance.RefreshGold ();
			}
		});
        gameObject.SetActive(false);
    }

    protected override void OnCancel() {
        gameObject.SetActive(false);
    }
}
