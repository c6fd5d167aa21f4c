/*
 * Boots the app and the main menu. Awake sets the frame rate and initialises LocalDB and the SDK.
 * Start shows the menu only on the first entry in the process; later entries jump straight to car
 * selection. Button presses do nothing until LocalDB reports that extra data has been fetched.
 */
using UnityEngine;
using NorvaDex.Patterns;
using NorvaDex.Interfaces;

public class MainMenu : BaseUI {
    /// <summary>
    /// Being static, this survives scene reloads, so only the first Start shows the menu.
    /// </summary>
    private static bool firstEnter = true;
    void Awake() {
		Application.targetFrameRate = Global.FRAME_RATE;
        LocalDB.Init();
		RiseSdk.Instance.Init();
    }

    void Start()
    {
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Application.runInBackground = false;
		BaseUI.ClearShowList ();
        Facade.Instance.RegisterMediator(new UIMediator());
		if(firstEnter){
			firstEnter = false;
			Show();
		}else{
			Facade.Instance.SendNotification(Notifications.SHOW_SELECT_CAR);
			RiseSdk.Instance.CloseBanner();
			Hide();
		}
		parseExtraData();
    }



    protected override void _OnBackCommand(){
        Facade.Instance.SendNotification(Notifications.SHOW_EXIT);
	}

	public override void Show(){
		base.Show ();
		transform.Find ("PlayBtn").gameObject.GetComponent<Animation> ().Play("biu");
		RiseSdk.Instance.CloseBanner ();

	}

    public void BtnOnClick(GameObject obj) {
        if(!LocalDB.extraDataGetted){
            return;
        }
		IFacade facade = Facade.Instance;
		facade.SendNotification(Notifications.PLAY_SOUND , Global.AU_MAIN .click );
		switch (obj.name) {
		
        case "PlayBtn":
			facade.SendNotification(Notifications.SHOW_SELECT_CAR);
			RiseSdk.Instance.CloseBanner ();
			Hide ();
			break;
        case "MoreBtn":
            RiseSdk.Instance.ShowMore();
            break;
		}
    }

    private void parseExtraData() {
        // When the data arrives, a promotion-URL update message is broadcast; the data string
        // itself is not read.
        LocalDB.initExtraData(delegate(string data) {
            MsgFacade.sendMsg(MsgFacade.MsgType.UpdatePromotionUrl, null, null);
        });
    }
}
