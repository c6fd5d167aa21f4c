/*
 * In-game HUD for a driving game, kept as a singleton. Score and gold are stored in their Text
 * fields. The speed setter drives the speedometer, the gauge and the high-speed timers. Update
 * counts down the combo timer and makes the car flash while the god power wears off.
 * brushPastNpcCar, the magnet and god show/hide pairs, and the nitro, fuel and station bars are
 * called from game code. The nitro and brake buttons forward to Game.Instance. Start registers
 * GameMediator before calling Game.Instance.FirstStart.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NorvaDex.Patterns;
using NorvaDex.Interfaces;
using NorvaDex.Utils;
using System;
using UnityEngine.UI;

public class GameUI : MonoBehaviour {
	public GameObject hitRoadSideEffect;
	public Text scoreTxt;
	public Text goldTxt;
	public Text timeTxt;
	public Text speedTxt;
	public Image accSprite;
	public GameObject dieEffect;

	/// <summary>
	/// Set in Awake; Instance falls back to FindObjectOfType when it is read before then.
	/// </summary>
	private static GameUI _instance;
	private int selectCar;
	public Transform addScore;
	private List<Transform> addScoreTxtList=new List<Transform>();
	private Transform attentionSprite;
	private Transform speedUpSprite;
	public Text lifeText;
	private Image magnet;
	private Image god;
	public GameObject highSpeedTipObj;
	public Text highScoreSpeedTimeTxt;
	private int _timeNum;
	private int _lifeNum;
	private float _speedNum;
	public GameObject comboTipObj;
	public Text comboTxt;
	public Image comboBar;
	private Slider nitroBar;
	private Animation nitroAnim;
	[HideInInspector]
	public float totalHighSpeedTime;
	[HideInInspector]
	public int curComboTimes;
	private float highScoreSpeedTime;
	private float comboTime;
	private bool flashingCar;
	private float flashInterval = 0.2f;
    public Slider stationBar;
    public Image fuelBar;

	void Awake(){
		_instance = this;
		selectCar = LocalDB.selectCar;
	}
	// Use this for initialization
	void Start () {
		BaseUI.ClearShowList ();
		Transform tr=transform;
		magnet = tr.Find ("Magnet").GetComponent<Image> ();
		god = tr.Find ("God").GetComponent<Image> ();
		attentionSprite = tr.Find ("Attention");
		speedUpSprite = tr.Find ("SpeedUp");
		nitroBar = tr.Find ("NitroBar").GetComponent<Slider> ();
		nitroAnim = nitroBar.GetComponent<Animation> ();
		// The pool holds only the addScore transform. ShowAddScoreTxt uses the first inactive
		// entry, so a popup requested while one is animating is not shown.
		addScoreTxtList.Add (addScore);
		for (int i = 0; i < addScoreTxtList.Count; i++) {
			addScoreTxtList [i].gameObject.SetActive (false);
		}
		hideDieEffect ();
		// Assigning through the property also refreshes the speed text and the gauge.
		speed = Global.instance.myCars [LocalDB.selectCar].minSpeed;
		Facade.Instance.RegisterMediator (new GameMediator ());
		Game.Instance.FirstStart ();


	}
	void Update(){
		if (flashingCar) {
			flashCar ();
		}
		// The timer runs down every frame. brushPastNpcCar refills it to
		// Global.instance.comboTime, and the bar shows the remaining fraction: 1.5 left of 3 gives
		// a fill of 0.5. Once it drops below zero, the combo count resets and the tip hides.
		comboTime-=Time.deltaTime;
		if (comboTipObj.activeSelf) {
			comboBar.fillAmount = comboTime / Global.instance.comboTime;
			if (comboTime < 0) {
				curComboTimes = 0;
				comboTipObj.SetActive (false);
			}
		}
	}

	/// <summary>
	/// Only resetAll clears score, gold and total high-speed time; otherwise they carry over. Speed
	/// is set to the car's minimum, then tweened to the same value over 0.1 s.
	/// </summary>
	public void Reset(bool resetAll){
		hideDieEffect();
		Global.isShowMagnet = false;
		Global.isShowGod = false;
		ShowBlood (0);
		if (resetAll) {
			score = 0;
			gold = 0;
			totalHighSpeedTime = 0;
		}
		speed = Global.instance.myCars [LocalDB.selectCar].minSpeed;
		Go.to (this, 0.1f, new GoTweenConfig ().floatProp ("speed", Global.instance.myCars [LocalDB.selectCar].minSpeed));
		comboTipObj.gameObject.SetActive (false);
		highSpeedTipObj.gameObject.SetActive (false);
		curComboTimes = 0;
		highScoreSpeedTime = 0;
	}

	public void StartGame(){
		speed = Global.instance.myCars [LocalDB.selectCar].minSpeed;
		Go.to (this, 0.1f, new GoTweenConfig ().floatProp ("speed", Global.instance.myCars [LocalDB.selectCar].minSpeed));
	}

	/// <summary>
	/// A positive alpha shows the effect and applies that alpha to every child UISprite; zero or
	/// less hides it.
	/// </summary>
	public void ShowBlood(float alpha = 1){
		if (hitRoadSideEffect == null) {
			return;
		}
		if (alpha > 0) {
			if (!hitRoadSideEffect.activeSelf) {
				hitRoadSideEffect.SetActive (true);
			}
		UISprite[] sprites= hitRoadSideEffect.GetComponentsInChildren<UISprite> ();
		for (int i = sprites.Length-1; i >= 0; i--) {
             sprites[i].alpha= alpha; 
		}} else {
			if (hitRoadSideEffect.activeSelf) {
				hitRoadSideEffect.SetActive (false);
			}
		}

	}

	/// <summary>
	/// The text starts at x = targetX*50 and moves 100 units toward the centre. targetX 2 goes from
	/// 100 to 0, and targetX -1 goes from -50 to 50.
	/// </summary>
	public void ShowAddScoreTxt(float targetX, int scoreNum){
		for (int i = 0; i < addScoreTxtList.Count; i++) {
			if(!addScoreTxtList[i].gameObject.activeSelf){
				addScoreTxtList[i].position =new Vector3(targetX*50 , -30, 0);
				addScoreTxtList[i].gameObject.SetActive(true);
				addScoreTxtList[i].GetComponent<Text>().text="+"+scoreNum;
				float targetPos;
				if(targetX>0){
					targetPos=targetX*50-100;
				}
				else if(targetX<0){
					targetPos=targetX*50+100;
				}
				else{
					targetPos=0;
				}

				Go.to(addScoreTxtList[i] , 0.5f ,new GoTweenConfig().localPosition(new Vector3(targetPos , 0, 0),false).
					setEaseType(GoEaseType.BackOut).
					onComplete(c=>{
						addScoreTxtList[i].gameObject.SetActive(false);
					}));
				break;
			}
		}

	}

	/// <summary>
	/// A positive targetX uses entry 2, a negative one entry 0, and zero entry 1. The animation is
	/// rewound and replayed from the start.
	/// </summary>
	public void ShowAttentionSprite(float targetX,bool value){
		if(!value){
			attentionSprite.gameObject.SetActive(false);
		}
		else{
			if(targetX>0){
				attentionSprite.localPosition=Global.ATTENTION_SPRITE_POSITION[2];
			}
			else if(targetX<0){
				attentionSprite.localPosition=Global.ATTENTION_SPRITE_POSITION[0];
			}
			else{
				attentionSprite.localPosition=Global.ATTENTION_SPRITE_POSITION[1];
			}
			attentionSprite.gameObject.SetActive(true);
			Animation anim=attentionSprite.GetComponent<Animation>();
			if(anim!=null){
                anim[anim.clip.name].normalizedTime = 0;
                anim.PlayQueued(anim.clip.name, QueueMode.PlayNow, PlayMode.StopAll);
			}
		}
	}

	/// <summary>
	/// The sprite is switched off 3 s later whatever value was passed, and each call starts a new
	/// coroutine.
	/// </summary>
	public void ShowSpeedUpSprite(bool value){
		speedUpSprite.gameObject.SetActive(value);
		StartCoroutine(WaitForSecondsSetFalse(3f,speedUpSprite.gameObject));
	}

	IEnumerator WaitForSecondsSetFalse(float second, GameObject targetGameObject){
		yield return new WaitForSeconds(second);
		targetGameObject.SetActive(false);
		}





	/// <summary>
	/// Toggles the sprite every 0.5 s forever, until the coroutine is stopped.
	/// </summary>
	IEnumerator  FlashSprite(UISprite targeSprite){
		while (true) {
			targeSprite.enabled =false;
			yield return new WaitForSeconds(0.5f);
			targeSprite.enabled =true;
			yield return new WaitForSeconds(0.5f);
		}


	}

	/// <summary>
	/// The text is the only storage, so the getter needs it to hold a plain integer.
	/// </summary>
	public int score{
		get{
			return int.Parse(scoreTxt.text);
		}
		set{
			scoreTxt.text=value.ToString();
		}
	}

	public int gold{
		get{
			return int.Parse(goldTxt.text);
		}
		set{
			goldTxt.text=value.ToString();
		}
	}

	/// <summary>
	/// Clamps to the selected car's maxSpeed and shows twice the speed, truncated: 37.6 shows as
	/// 75. Each set above highSpeed adds one Time.deltaTime to the streak and the total, so the
	/// timers grow per call. The streak is shown rounded to 0.1 s. Falling back resets the streak
	/// but not the total.
	/// </summary>
	public float speed{
		get{
			return _speedNum;
		}
		set{
			float max = Global.instance.myCars [selectCar].maxSpeed;
			_speedNum = value > max ? max : value;
			speedTxt.text = ((int)(_speedNum * 2)).ToString ();
			accSprite.fillAmount = _speedNum / max;
			if(_speedNum 	> Global.instance.highSpeed){
                //计算check点数据 精确到0.1s
				highScoreSpeedTime += Time.deltaTime;
				totalHighSpeedTime += Time.deltaTime;
				highScoreSpeedTimeTxt.text = Math.Round (highScoreSpeedTime,1)+"s";
				if(!highSpeedTipObj.activeSelf){
					highSpeedTipObj.SetActive(true);
				}
			}else{
				highScoreSpeedTime = 0;
				if(highSpeedTipObj.activeSelf){
					highSpeedTipObj.SetActive(false);
				}
			}
		}
	}
//总时长
	public int time{
		get{
			return _timeNum;
		}
		set{
			// The stored value is shown through TimeUtil.FormatMilliSecondsToString.
			_timeNum = value;
			timeTxt.text = TimeUtil.FormatMilliSecondsToString(_timeNum,2,false);
		}
	}


	public string timeStr {
		get {
			return timeTxt.text;
		} 
	}

	public int life{
		get{
			return _lifeNum;
		}
		set{
			_lifeNum = value;
			lifeText.text =_lifeNum.ToString();
		}
	}
	public void nitroPress(){
		Game.Instance.updateSpeedUpState (true);
	}

	public void nitroRelease(){
		Game.Instance.updateSpeedUpState (false);
	}

	public void brakePress(){
		Game.Instance.updateBrakeState (true);
	}
	
	public void brakeRelease(){
		Game.Instance.updateBrakeState (false);
	}

	public void OnClickPause(){
		// The pause notification is sent only when the game is not already paused.
		if(!Global.m_gamePause){
			Facade.Instance.SendNotification(Notifications.PAUSE_GAME);
		}
	}

	public void ShowManget(){
		// Killing pending tweens stops an earlier HideMagnet timer from hiding the refreshed icon;
		// the fade animation is stopped and alpha restored to full.
		Go.killAllTweensWithTarget (magnet.gameObject);
		Animation anim = magnet.GetComponent<Animation>();
		if(anim!=null){
			anim.Stop();
		}
		magnet.transform.GetComponent<CanvasRenderer> ().SetAlpha (1f);
		magnet.gameObject.SetActive (true);
		Global.isShowMagnet = true;
	}

	public void HideMagnet(float duration){
		Animation anim = magnet.GetComponent<Animation>();

		if(anim!=null){
            anim[anim.clip.name].normalizedTime = 0;
            anim.PlayQueued(anim.clip.name, QueueMode.PlayNow, PlayMode.StopAll);
        }
        // An empty tween lasting duration acts as a timer; at its end the icon hides and the
        // magnet flag clears.
        Go.to(magnet.gameObject, duration, new GoTweenConfig()).setOnCompleteHandler(c => {
			magnet.gameObject.SetActive (false);
			Global.isShowMagnet = false;
		});
	}

	public void ShowGod(){
		Go.killAllTweensWithTarget (god.gameObject);
		Animation anim = god.GetComponent<Animation>();
		if(anim!=null){
			anim.Stop();
		}
		god.transform.GetComponent<CanvasRenderer> ().SetAlpha (1f);
		god.gameObject.SetActive (true);
		Global.isShowGod = true;

		// A HideGod in progress may have left the car hidden mid-blink, so flashing stops and the
		// car is forced visible.
		flashingCar = false;
		Game.Instance.mycarTrans.gameObject.SetActive (true);
	}

	public void HideGod(float duration, Action callback){
		Animation anim = god.GetComponent<Animation>();
		
		if(anim!=null){
            anim[anim.clip.name].normalizedTime = 0;
            anim.PlayQueued(anim.clip.name, QueueMode.PlayNow, PlayMode.StopAll);
		}
		// While this flag is set, Update blinks the car. The completion handler turns it off,
		// shows the car and then invokes the optional callback.
		flashingCar = true;
        Go.to(god.gameObject, duration, new GoTweenConfig()).setOnCompleteHandler(c => {
			god.gameObject.SetActive (false);
			Global.isShowGod = false;
			flashingCar = false;
			Game.Instance.mycarTrans.gameObject.SetActive (true);
			if(callback != null){
				callback();
			}
		});
	}

	/// <summary>
	/// Toggles car visibility whenever more than 0.2 s has built up. Because flashInterval starts
	/// at 0.2, the first call toggles at once.
	/// </summary>
	void flashCar(){
		flashInterval += Time.deltaTime;
		if (flashInterval > 0.2f) {
			flashInterval = 0f;
			Game.Instance.mycarTrans.gameObject.SetActive (!Game.Instance.mycarTrans.gameObject.activeSelf);
		}
	}

	public static GameUI Instance{
		get{
			if(_instance==null){
				_instance=FindObjectOfType(typeof(GameUI)) as GameUI;
			}

			return _instance;
		}
	}

	public void showDieEffect()
	{
        dieEffect.SetActive(true);
	}

	public void hideDieEffect()
	{
        dieEffect.SetActive(false);
	}

	public void updateNitroBarValue(float num){
		nitroBar.value = num;
		// A value of 0.99 or more counts as full and starts the animation if idle; anything lower
		// stops it.
		if (num >= 0.99f) {
			if(!nitroAnim.isPlaying){
                nitroAnim.PlayQueued(nitroAnim.clip.name, QueueMode.PlayNow, PlayMode.StopAll);
			}
		} else {
			if(nitroAnim.isPlaying){
				nitroAnim.Stop();
			}
		}
	}

	public void updateNitroBarState(bool state){
		if (state) {
			nitroBar.transform.GetComponent<CanvasRenderer>().SetAlpha(1f);
		} else {
			// When disabled, the bar is dimmed to 20% alpha rather than hidden.
			nitroBar.transform.GetComponent<CanvasRenderer>().SetAlpha(0.2f);
		}
	}

	/// <summary>
	/// Each pass raises the combo and pays 10 × combo, so the third straight pass pays 30. The gold
	/// goes both to the HUD and to LocalDB.gold, but LocalDB.save is not called here.
	/// </summary>
	public void brushPastNpcCar(){
		curComboTimes++;
		comboTime = Global.instance.comboTime;
		comboTipObj.SetActive (true);
		comboTxt.text ="x" + curComboTimes;
		comboBar.fillAmount=1;
        Facade.Instance.SendNotification (Notifications.PLAY_SOUND, Global.AU_GAME.passcar);
		ShowAddScoreTxt (Game.Instance.mycarTrans.position.x, 10 * curComboTimes);
		gold += 10 * curComboTimes;
		LocalDB.gold += 10 * curComboTimes;
	}

    public void updateFuelBar(float amount)
    {
        fuelBar.fillAmount =amount ;
    }

    public void updateStationBar(float amount)
    {
        stationBar.value = amount;
    }
}
