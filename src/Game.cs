/*
 * Runs an endless driving game as one camera-attached MonoBehaviour singleton. Update dispatches
 * on an integer state: the car drives in behind the camera, cruises in a demo, runs under tilt
 * control, tumbles after a crash, then resets. In the running states it moves NPC and police cars,
 * applies tilt steering and speed changes, checks car and item hits, and updates distance, score,
 * fuel and station progress. FirstStart must be called first: it caches the camera, UI, scene,
 * shaders and police car, then InitGame loads the chosen car and starts the countdown. Speed and
 * lives are routed through clamping properties that also update the UI, and one name-keyed pool
 * recycles both NPC cars and check stations.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using NorvaDex.Utils;
using NorvaDex.Patterns;

public class Game : MonoBehaviour {
	/// <summary>
	/// Values kept in _curState and dispatched in Update; ST_RUN, ST_MAGNETIC and ST_GOD share one
	/// per-frame branch, while ST_OVER and ST_PAUSE have no branch, so the car stops moving in
	/// them.
	/// </summary>
	public const int ST_START = 0, ST_RUN = 1, ST_OVER = 2, ST_ANIMATION = 4, ST_AFTER_COLLIDE = 5, ST_PAUSE = 6, ST_RESET = 7, ST_MAGNETIC = 8, ST_GOD = 9, ST_COUNTDOWN = 10, ST_DEMO = 11;
	private const int FORWARD = 0, LEFT = 1, RIGHT = 2;

	private delegate void Callback();

	/// <summary>
	/// Chooses the acceleration UpdateMyCarByGravitySense applies: NORMAL eases toward
	/// baseCarSpeed, SPEED_UP climbs to maxSpeed, SLOW_DOWN falls back to base and then switches
	/// itself to NORMAL, BRAKE falls to the car's minSpeed.
	/// </summary>
	public enum SPEED_STATE {
		NORMAL = 0,
		SPEED_UP,
		SLOW_DOWN,
		BRAKE
	}

	public enum ANIM_STATE {
		None = 0,
		Idle,
		Acc_01,
		Acc_02,
		Brake_01,
		Brake_02
	}
	[Serializable]
	public class CameraSet {
		public bool followX = true;
		public Vector3 angle = Vector3.zero;
		public float height = 5.0f;          
		public float normalDistance = 7.0f;
		public float nitroDistance = 8.0f;
		public float followSpeed = 4f;
		public float normalFOV = 60f;
		public float nitroFOV = 75f;
	}
	public CameraSet cameraSet;
	
	public Transform policeCar;
	public Transform[] weather;
	
	[HideInInspector] public bool isWatchAdResume = false;
	
	public static Vector3 cameraInitialPos;
	public static float cameraCarInitDistance = 0f;
	public static float maxSpeed = 0f;
	public static float acc_DirX;
	private static Vector3 mycarInitialPos;
	private static Vector3 mycarInitAngle;
	private static Quaternion mycarInitRotation;
	[HideInInspector] public Transform mycarTrans;
	private Collider mycarCollider;
	[HideInInspector] public Transform cameraTrans;
	private List<Material> mycar_solidShader_materials = new List<Material>();
	private List<Material> mycar_alphaShader_materials = new List<Material>();
	private List<Material> mycarAllMaterials = new List<Material>(); //用于完成变透明效果
	/// <summary>
	/// Index-matched with mycarAllMaterials, so SetCarUnHiding can restore material i to shader i;
	/// checkCarMaterial always adds to both lists together.
	/// </summary>
	private List<Shader> mycarOriginShaders = new List<Shader>();
	/// <summary>
	/// -1 until the first state is set; Update matches no case for it.
	/// </summary>
	private int _curState = -1;
	private float camStartZ = 30f;
	private static Vector3 cameraMove;
	private static Vector3 cameraInitOffset;
	/// <summary>
	/// Subtracted from the forward speed once per frame, not per second, while in ST_AFTER_COLLIDE.
	/// </summary>
	private float speed_after_collide = 0f;
	private static int selectCar = 0;
	/// <summary>
	/// Set to Time.time on pickup and to float.MaxValue once the expiry warning fires, so the
	/// warning is sent only once per pickup.
	/// </summary>
	private float last_magnetic_time = 0f;
	private float last_god_time = 0f;
	private Shader alphaColor_shader, solid_shader, alpha_shader;
	private static Game _instance;
	/// <summary>
	/// Shared by NPC cars and check stations, so an object's GameObject name decides which list it
	/// returns to.
	/// </summary>
	private Dictionary<string, List<Transform>> objPool = new Dictionary<string, List<Transform>>();//对象池

	private GameUI ui;
	private GameScene scene;
	private SPEED_STATE _curSpeedState = SPEED_STATE.NORMAL;
	private Camera mainCam;
	private float last_sense_time = 0f;
	private float last_sense_x = 0f;
	private float curCamDis = 0;
	private Transform carEffects;
	private ParticleSystem goldEffect;
	private ParticleSystem toolEffect;
	private float gameTime = 0f;
	private ANIM_STATE curAnimState = ANIM_STATE.None;
	private Transform speedPointer, accPointer;
	/// <summary>
	/// Angle of the acceleration gauge needle, kept between Global.ACC_POINTER_MAX_ANGLE and 0 by
	/// updateState.
	/// </summary>
	private float accTime = 0f;
	private bool shakingCam = false;
	private Transform steerWheel;
	private Vector3 steerOriginAngle;
	private Transform carBody;
	private float npcLastGenerateTime = 0f;
	private float policeLastActiveTime = 0f;
	private Vector3 _moveAcc = Vector3.zero;
	private Vector3 _moveSpeed;
	private Vector3 _slowDownAcc = Vector3.zero;
	private Vector3 _brakeAcc = Vector3.zero;
	/// <summary>
	/// Lanes still free in the current NPC row; generateNpcCars starts a new row when this is
	/// empty.
	/// </summary>
	private List<int> npcRoadPosIdxMark = new List<int>();
	/// <summary>
	/// Row counter that pushes each new NPC row further ahead; reset to -1 on init and on every
	/// crash.
	/// </summary>
	private int curNpcMaxRowIdx = -1;
	/// <summary>
	/// Global.m_distance at the last crash or init; NPC count and spawn rate ramp up from this
	/// point.
	/// </summary>
	private float lastDieDistance = 0f;
	private Global.Car carSet;
	private PoliceCar police;
	private Vector3 baseCarSpeed;
	private float cameraOffsetX = 0f;
	/// <summary>
	/// How many distance-based random NPC turns have been triggered so far.
	/// </summary>
	private float randomNpcTurnCount = 0;
	
	//检测站
	private int curStationIdx = -1;
	/// <summary>
	/// Stations currently placed on the road; recycleCheckStation only pools stations found in this
	/// list.
	/// </summary>
	private List<Transform> checkStations = new List<Transform>();

	//油量
	private float maxFuel = 1;
	private float fuelConsume = 5;
	private float gameStartZ = 0;//开始时Z坐标
	private float totalFuel = 0;
	/// <summary>
	/// Distance from the car to the next station at the moment it was placed, used to turn the
	/// remaining distance into a 0..1 progress value.
	/// </summary>
	private float nextStationMaxDis = 1f;
	/// <summary>
	/// Stays at float.MaxValue from InitGame until StartGame places the first station.
	/// </summary>
	private float nextStationPosZ = 0;

	/// <summary>
	/// Shows exactly one randomly chosen weather object and hides the rest, and loads the selected
	/// car index before Start uses it.
	/// </summary>
	void Awake() {
		Application.targetFrameRate = Global.FRAME_RATE;
		
		if(weather != null) {
			int randomIdx = UnityEngine.Random.Range(0, weather.Length);
			for (int i = 0; i < weather.Length; i++)
			{
				if(i == randomIdx) {
					weather[i].gameObject.SetActive(true);
				} else {
					weather[i].gameObject.SetActive(false);
				}
			}
		}
		selectCar = LocalDB.selectCar;
	}

	void Start(){
		// Keeps the screen awake during play and stops the game from running while the app is in
		// the background.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Application.runInBackground = false;

		ShowBanner();

		carSet = Global.instance.myCars[selectCar];
	}

	/// <summary>
	/// Tests only x and z with inclusive edges, so height is ignored; for example, bounds from
	/// (0,0,0) to (2,1,2) contain (2,99,1).
	/// </summary>
	public bool IsPointInBounds(Bounds _bounds,Vector3 _point){
		bool flag = false;
		Vector3 _min = _bounds.min;
		Vector3 _max = _bounds.max;
		if (_point.x >= _min.x && _point.x <= _max.x &&
			_point.z >= _min.z && _point.z <= _max.z) {
			flag = true;
		}
		return flag;
	}

	private Vector3 GetScreenPoint(Vector3 worldPoint){
		return Camera.main.WorldToScreenPoint(worldPoint);
	}

	void Update () {
		// Escape pauses once and returns; later frames stop at the next check until something else
		// clears Global.m_gamePause.
		if(!Global.m_gamePause && Input.GetKeyDown(KeyCode.Escape)) {
			Global.m_gamePause = true;
			Facade.Instance.SendNotification(Notifications.PAUSE_GAME);
			return;
		}
		// scene stays null until FirstStart runs, so nothing moves before then.
		if (scene == null || Global.m_gamePause) {
			return;
		}
		switch (_curState) {
		// Order matters: NPCs move and spawn first, then tilt sets the new speed, car hits may
		// switch state, and updateState adds this frame's distance before the position is advanced
		// with the settled speed.
		case ST_RUN:
		case ST_MAGNETIC:
		case ST_GOD:
			UpdateCar ();
			UpdateMyCarByGravitySense ();
			UpdateDetectCollisionWithCars ();
			updateState ();
			mycarTrans.position += _moveSpeed * Time.deltaTime;
			
			if (_curSpeedState == SPEED_STATE.SPEED_UP) {
				camNitroFollow ();
			} else {
				camNormalFollow ();
			}
			DetectCollisionWithItems ();
			// After the warning delay, the UI is told to hide the magnet over the time still left,
			// so the effect lasts MAGNET_DURATION in total.
			if (Global.isShowMagnet && Time.time - last_magnetic_time > Global.MAGNET_DISAPPEAR_WARNNING) {
				last_magnetic_time = float.MaxValue;
				ui.HideMagnet (Global.MAGNET_DURATION - Global.MAGNET_DISAPPEAR_WARNNING);
			}
			if (Global.isShowGod && Time.time - last_god_time > Global.GOD_DISAPPEAR_WARNNING) {
				last_god_time = float.MaxValue;
				ui.HideGod (Global.GOD_DURATION - Global.GOD_DISAPPEAR_WARNNING, SetCarUnHiding);
			}
			scene.UpdateGround ();
			break;
		// Runs every frame while crashed: adds a Rigidbody on the first frame only, releases
		// constraints so gravity and the random torque make the car tumble, and lowers the forward
		// speed by 20 each frame.
		case ST_AFTER_COLLIDE:
			ShowCarGas (false);
			Rigidbody myRigidBody = mycarTrans.GetComponent<Rigidbody>();
			if (myRigidBody == null) {
				myRigidBody = mycarTrans.gameObject.AddComponent<Rigidbody>();
			}
			myRigidBody.useGravity = true;
			myRigidBody.constraints = RigidbodyConstraints.None;
			myRigidBody.mass = Global.instance.myCars[selectCar].carMass;
			myRigidBody.drag = Global.instance.myCars[selectCar].carDrag;
			myRigidBody.AddRelativeForce(new Vector3(0f, 0f, 10f));
			myRigidBody.AddTorque(new Vector3(0, UnityEngine.Random.Range(0, 360), 0));
			// Written straight to the field, bypassing the clamp, so it can go negative; with
			// minSpeed 30 it goes 10 and then -10 before being set to 0 below.
			_moveSpeed.z -= speed_after_collide;
			// The car keeps sliding forward only while it is less than 50 units ahead of the
			// camera.
			if (mycarTrans.position.z < cameraTrans.position.z + 50f) {
				mycarTrans.position += _moveSpeed * Time.deltaTime;
			}

			if (_moveSpeed.z <= 0) {
				_moveSpeed.z = 0;
				
				// The crash already took a life when this state was entered, so 0 here means no
				// lives remain.
				if (carLife <= 0) {
					state = ST_OVER;
				} else {
					state = ST_RESET;
				}
			}
			break;
		case ST_START:
			// The car drives in from behind the camera; once it is within 0.5 of normalDistance
			// ahead, normal running begins.
			if (mycarTrans.position.z+0.5f >= cameraTrans.position.z + cameraSet.normalDistance) {
				state = ST_RUN;
			} else {
				ShowMyCar ();
				updateState();
                UpdateCar();
			}
			break;
		case ST_COUNTDOWN:
			// Same drive-in as ST_START, but it ends in ST_DEMO, where the car only cruises until
			// StartGame switches to ST_RUN.
			if(mycarTrans.position.z + 0.5f > cameraTrans.position.z + cameraSet.normalDistance) {
				state = ST_DEMO;
			} else {
				ShowMyCar();
			}
			break;
		case ST_DEMO:
			mycarTrans.position += _moveSpeed * Time.deltaTime;
			camNormalFollow ();
			scene.UpdateGround ();
			break;
		case ST_RESET:
			// The car is not moved here; the camera advances at the car's speed until it reaches
			// the car's z, then the car is reset and drives in again.
			if (mycarTrans.position.z <= cameraTrans.position.z) {
				Reset ();
				state = ST_START;
			} else {
				camMoveForwardSelf ();
                UpdateCar();
                scene.UpdateGround ();
			}
			break;
		}
	}

	/// <summary>
	/// Puts each car material back on its original shader so god-mode transparency is undone.
	/// </summary>
	void OnDestroy() {
		SetCarUnHiding();
		_instance = null;
	}

	/// <summary>
	/// Falls back to a scene search when FirstStart has not yet stored this instance.
	/// </summary>
	public static Game Instance{
		get{
			if(_instance == null){
				_instance = FindObjectOfType(typeof(Game)) as Game;
			}
			return _instance;
        }
	}

	/// <summary>
	/// Setter only; ignored until FirstStart has created the police car.
	/// </summary>
	public bool SoundOff{
		set{
			if(police != null){
				police.soundOff = value;
			}
		}
	}

	/// <summary>
	/// Tilt steering: device x acceleration moves the car sideways, turns the wheel and leans the
	/// body, then the current speed state adjusts forward speed.
	/// </summary>
	private void UpdateMyCarByGravitySense(){
		if(Global.m_gamePause)
			return;
		float sense_x = 0f;
		// Shift per frame; a tilt of 0.5 at 60 fps moves the car about 0.5 × 0.0167 × 40 ≈ 0.33
		// units.
		sense_x = Input.acceleration.x * Time.deltaTime * 40f;
		float temp_sense_x = Mathf.Abs (sense_x);
		// Saved so the wheel can be put back if the new rotation turns it past
		// STEER_WHEEL_MAX_ANGLE.
		Vector3 angle = steerWheel.localEulerAngles;
		
		steerWheel.localRotation = Quaternion.Slerp(steerWheel.localRotation,Quaternion.Euler(new Vector3(steerOriginAngle.x, steerOriginAngle.y, -sense_x * Global.STEER_WHEEL_ANGLE_SPEED)),Time.deltaTime * 10f);
		if(Mathf.Abs(Mathf.DeltaAngle(0f, steerWheel.localEulerAngles.z)) > Global.STEER_WHEEL_MAX_ANGLE) {
			steerWheel.localEulerAngles = angle;
		}
		// Tilts under ±0.01 count as centred and ease the body back to level.
		if (sense_x > 0.01f) {
			carBody.localRotation = Quaternion.Slerp(carBody.localRotation, Quaternion.Euler(temp_sense_x * Global.RIGHT_SLOPE_ANGLE), Time.deltaTime * 10f);
		} else if (sense_x < -0.01f) {
			carBody.localRotation = Quaternion.Slerp(carBody.localRotation, Quaternion.Euler(temp_sense_x * Global.LEFT_SLOPE_ANGLE), Time.deltaTime * 10f);
		} else {
			carBody.localRotation = Quaternion.Slerp(carBody.localRotation, Quaternion.Euler(new Vector3(0, 0, 0)), Time.deltaTime * 10f);
		}
		
		if (temp_sense_x >= 0.1f)	{
			if(last_sense_time != 0 && Time.time - last_sense_time <= 0.1f && Mathf.Abs(sense_x - last_sense_x) >= 0.02f){
				last_sense_time = Time.time;
				last_sense_x = sense_x;
			}
		}
		// Published as a static so other classes can read the current tilt.
		acc_DirX = sense_x;
		
		float acc_x_tmp = sense_x;
		float deadZone = 0.01f;
		if(Mathf.Abs(acc_x_tmp) >= deadZone){
			if(acc_x_tmp > 0){
				acc_x_tmp  -= deadZone;
				if(acc_x_tmp < 0){
					acc_x_tmp = 0;
				}
			}
			else if(acc_x_tmp <= 0){
				acc_x_tmp += deadZone;
				if(acc_x_tmp > 0){
					acc_x_tmp = 0;
				}
			}
			float accValue = acc_x_tmp * 60;
			float dirMaxValue = 3.5f;
			accValue = (accValue >= dirMaxValue) ? dirMaxValue : (accValue <= -dirMaxValue) ? -dirMaxValue : accValue;
		}
		mycarTrans.position += new Vector3(sense_x, 0, 0);
		last_sense_time = Time.time;
		last_sense_x = sense_x;
		
		// Hitting either road edge pins the car there, shakes the camera and, while above the
		// car's minSpeed, bleeds speed at 1.5 times the current acceleration.
		Vector3 pos = mycarTrans.position;
		float xValue = Global.ROAD_HALF_SIZE - (pos.x > 0 ? pos.x : -pos.x);
		if(xValue <= 0) {
			if(pos.x > 0) {
				pos.x = Global.ROAD_HALF_SIZE;
			} else {
				pos.x = -Global.ROAD_HALF_SIZE;
			}
			mycarTrans.position = pos;
			shakeCam(0.2f);
			if(_moveSpeed.z > Global.instance.myCars[selectCar].minSpeed) {
				moveSpeed = _moveSpeed - moveAcc * 1.5f * Time.deltaTime;
			}
		}
		
		switch (_curSpeedState) {
		case SPEED_STATE.NORMAL:
			// A band one frame of acceleration wide sits around the base speed; outside it speed
			// moves toward base at 3× acceleration, inside it snaps to base. With moveAcc 60 at 60
			// fps, the band is ±1.
			if(_moveSpeed.z < baseCarSpeed.z - moveAcc.z * Time.deltaTime) {
				moveSpeed = _moveSpeed + moveAcc * Time.deltaTime * 3;
			} else if(_moveSpeed.z > baseCarSpeed.z + moveAcc.z * Time.deltaTime) {
				moveSpeed = _moveSpeed - moveAcc * Time.deltaTime * 3;
			} else {
				moveSpeed = baseCarSpeed;
			}
			break;
		case SPEED_STATE.SPEED_UP:
			// Caps at maxSpeed; the lean toward START_ACC_ANGLE is applied after the earlier tilt
			// lean, so it wins while boosting.
			if(_moveSpeed.z >= maxSpeed) {
				moveSpeed = new Vector3(0, 0, maxSpeed);
			} else {
				moveSpeed = _moveSpeed + moveAcc * Time.deltaTime;
			}
			carBody.localRotation = Quaternion.Slerp(carBody.localRotation, Quaternion.Euler(Global.START_ACC_ANGLE), Time.deltaTime * 10f);
			break;
		case SPEED_STATE.SLOW_DOWN:
			// Once below base speed, snaps to base and leaves SLOW_DOWN.
			if(_moveSpeed.z < baseCarSpeed.z) {
				moveSpeed = baseCarSpeed;
				curSpeedState = SPEED_STATE.NORMAL;
			} else {
				moveSpeed = _moveSpeed - slowDownAcc * Time.deltaTime;
			}
			carBody.localRotation = Quaternion.Slerp(carBody.localRotation, Quaternion.Euler(Global.STOP_ACC_ANGLE), Time.deltaTime * 10f);
			break;
		case SPEED_STATE.BRAKE: //刹车
			// Brake deceleration depends on speed through brakeAcc, and the car never drops below
			// its minSpeed.
			moveSpeed = _moveSpeed - brakeAcc * Time.deltaTime;
			if(_moveSpeed.z < Global.instance.myCars[LocalDB.selectCar].minSpeed) {
				moveSpeed = new Vector3 (0f, 0f, Global.instance.myCars[LocalDB.selectCar].minSpeed);
			}
			carBody.localRotation = Quaternion.Slerp(carBody.localRotation, Quaternion.Euler(Global.START_BRAKE_ANGLE), Time.deltaTime * 10f);
			break;
		}
	}
	
	/// <summary>
	/// Boost input is ignored during countdown, demo, crash, game over and pause; releasing boost
	/// goes to SLOW_DOWN rather than straight to NORMAL.
	/// </summary>
	public void updateSpeedUpState(bool speedUp) {
		if(_curState == ST_COUNTDOWN || _curState == ST_DEMO || _curState == ST_AFTER_COLLIDE || _curState == ST_OVER || _curState == ST_PAUSE) {
			return;
		}
		if (speedUp) {
			curSpeedState = SPEED_STATE.SPEED_UP;
		} else {
			curSpeedState = SPEED_STATE.SLOW_DOWN;
		}
	}
	
	/// <summary>
	/// Ignored in the same states as boost; releasing the brake returns straight to NORMAL.
	/// </summary>
	public void updateBrakeState(bool brake) {
		if(_curState == ST_COUNTDOWN || _curState == ST_DEMO || _curState == ST_AFTER_COLLIDE || _curState == ST_OVER || _curState == ST_PAUSE) {
			return;
		}
		if (brake) {
			curSpeedState = SPEED_STATE.BRAKE;
		} else {
			curSpeedState = SPEED_STATE.NORMAL;
		}
	}
	
	private void camNormalFollow(){
		camFollow (cameraSet.normalDistance, cameraSet.normalFOV);
	}
	
	private void camNitroFollow(){
		camFollow (cameraSet.nitroDistance, cameraSet.nitroFOV);
	}
	
	/// <summary>
	/// curCamDis eases toward the target distance, so switching between normal and nitro zooms
	/// smoothly; the camera sits that far behind the car at the set height, with x locked to 0 plus
	/// the car's offset when followX is off.
	/// </summary>
	private void camFollow(float camDis, float camFOV){
		curCamDis = Mathf.Lerp (curCamDis, camDis, Time.deltaTime * cameraSet.followSpeed);
		cameraMove = mycarTrans.position;
		if (cameraSet.followX) {
		} else {
			cameraMove.x = 0f;
		}
		
		cameraMove.x += cameraOffsetX;
		cameraMove.y += cameraSet.height;
		cameraMove.z -= curCamDis;
		// Random jitter of up to ±CAM_SHAKE_OFFSET on x and y each frame while a shake is active.
		if(shakingCam) {
			cameraMove.x += UnityEngine.Random.Range(-Global.CAM_SHAKE_OFFSET, Global.CAM_SHAKE_OFFSET);
			cameraMove.y += UnityEngine.Random.Range(-Global.CAM_SHAKE_OFFSET, Global.CAM_SHAKE_OFFSET);
		}
		cameraTrans.position = cameraMove;
		cameraTrans.eulerAngles = cameraSet.angle;
		mainCam.fieldOfView = Mathf.Lerp (mainCam.fieldOfView, camFOV, Time.deltaTime);
	}
	
	/// <summary>
	/// Moves the camera on its own at the car's forward speed and re-centres x toward 0; used while
	/// the car drives in or the crash is being reset.
	/// </summary>
	private void camMoveForwardSelf() {
		cameraMove = cameraTrans.position;
		cameraMove.x = Mathf.Lerp(cameraMove.x, 0, Time.deltaTime * cameraSet.followSpeed);
		cameraMove.y = mycarTrans.position.y + cameraSet.height;
		cameraMove.z += _moveSpeed.z*Time.deltaTime;
		cameraTrans.position = cameraMove;
		cameraTrans.eulerAngles = cameraSet.angle;
		mainCam.fieldOfView = Mathf.Lerp (mainCam.fieldOfView, cameraSet.normalFOV, Time.deltaTime * cameraSet.followSpeed);
	}
	
	/// <summary>
	/// Adds 10 to the speed each frame until base speed is reached, unclamped, and moves the car at
	/// 1.2× that speed while the camera moves at 1×, so the gap closes at 0.2 × speed per second.
	/// </summary>
	private void ShowMyCar(){
		if (_moveSpeed.z < baseCarSpeed.z) {
			_moveSpeed.z += 10f;
		}
		mycarTrans.position += _moveSpeed * 1.2f * Time.deltaTime;
		
		camMoveForwardSelf ();
		scene.UpdateGround ();
	}
	
	/// <summary>
	/// Steps cameraMove.x by 0.06 toward pos.x and snaps to it when within 0.06.
	/// </summary>
	private void ReviseCameraX(Vector3 pos){
		float tmpValue = cameraMove.x - pos.x;
		if (tmpValue > 0.06f) {
			cameraMove.x -= 0.06f;
		} else if (tmpValue < -0.06f) {
			cameraMove.x += 0.06f;
		} else {
			cameraMove.x = pos.x;
		}
	}

	/// <summary>
	/// Pulls nearby coins while the magnet is active, then handles at most one item hit per frame,
	/// because of the break after the first hit. Items more than 30 units behind the camera are
	/// disposed.
	/// </summary>
	public void DetectCollisionWithItems(){
		if(scene.list_items.Count == 0){
			return;
		}
		if(Global.isShowMagnet) {//检测磁铁
			List<Item> coins = scene.GetItem(Global.ITEM_COIN);
			Vector3 myCarPos = mycarTrans.position;
			foreach (Item coin in coins)
			{
				if (!coin.isMoving) {
					if (Vector3.Distance(myCarPos, coin.transform.position) < Global.COIN_MOVE_DISTANCE) {//进入磁场
						coin.MoveTo(mycarTrans);
					}
				}
			}
		}
		// Iterates backward because hit or passed items are removed from the list during the loop.
		for (int i = scene.list_items.Count - 1; i >= 0; i--) {
			Item it = scene.list_items[i];
			if(it == null) {
				continue;
			}
			if (it.HitTest(mycarCollider.bounds)) {
				switch(it.Type){
				case Global.ITEM_COIN:	//金币，加金币
					GetCoin(it);
					// Stopping earlier tweens restarts the effect cleanly; the empty 0.5 s tween
					// acts only as a timer that hides it again.
					Go.killAllTweensWithTarget (goldEffect);
					goldEffect.time = 0;
					goldEffect.Play ();
					goldEffect.gameObject.SetActive (true);
					Go.to (goldEffect, 0.5f, new GoTweenConfig()).setOnCompleteHandler ((c) => {
						if (goldEffect != null) {
							goldEffect.gameObject.SetActive(false);
						}
					});
					break;
				case Global.ITEM_MAGNET: //磁铁
					last_magnetic_time = Time.time;
					ui.ShowManget();

					Go.killAllTweensWithTarget (toolEffect);
					toolEffect.time = 0;
					toolEffect.Play ();
					toolEffect.gameObject.SetActive (true);
					Go.to (toolEffect, 0.5f, new GoTweenConfig()).setOnCompleteHandler ((c) => {
						if (toolEffect != null) {
							toolEffect.gameObject.SetActive(false);
						}
					});
					break;
				case Global.ITEM_GOD: //无敌
					last_god_time = Time.time;
					SetCarHiding();
					ui.ShowGod ();

					Go.killAllTweensWithTarget (toolEffect);
					toolEffect.gameObject.SetActive (true);
					toolEffect.time = 0;
					toolEffect.Play ();
					Go.to (toolEffect, 0.5f, new GoTweenConfig()).setOnCompleteHandler ((c) => {
						if (toolEffect != null) {
							toolEffect.gameObject.SetActive(false);
						}
					});
					break;
				case Global.ITEM_LIFE://血包
					// Goes through the carLife setter, so it cannot rise above the car's maximum.
					carLife += 1;
					break;
				case Global.ITEM_OBSTACLE://油桶
					if(!Global.isShowGod) {
						// Obstacles stay in the list after a hit and do nothing while god mode
						// shows.
						state = ST_AFTER_COLLIDE; //发生碰撞
					}
					break;
				}
				// Coins are already removed inside GetCoin, and obstacles are kept, so only
				// power-ups and life packs are disposed here.
				if(it.Type != Global.ITEM_COIN && it.Type != Global.ITEM_OBSTACLE) {
					it.Dispose();
					scene.list_items.Remove (it);
				}
				Facade.Instance.SendNotification(Notifications.PLAY_SOUND, Global.AU_GAME.coins);
				break;
			} else if (it.transform.position.z <= cameraTrans.position.z - 30f){
				it.Dispose();
				scene.list_items.Remove (it);
			}
		}
	}
	
	/// <summary>
	/// Switches every car material to the alpha-colour shader at 20% opacity for god mode.
	/// </summary>
	public void SetCarHiding() {
		for (int i = mycarAllMaterials.Count-1; i >= 0; i--) {
			if(mycarAllMaterials[i] != null) {
				mycarAllMaterials[i].shader = alphaColor_shader;
				mycarAllMaterials[i].SetColor("_TintColor",new Color(1,1,1,0.2f));
			}
		}
	}
	
	/// <summary>
	/// Relies on mycarOriginShaders having the same index order as mycarAllMaterials.
	/// </summary>
	public void SetCarUnHiding() {
		for (int i = mycarAllMaterials.Count-1; i >= 0; i--) {
			if(mycarAllMaterials[i] != null) {
				mycarAllMaterials[i].shader = mycarOriginShaders[i];
			}
		}
	}
	
	private void UpdateDetectCollisionWithCars () {
		if (Car.HitTestWithActiveCars (mycarCollider)) {
			state = ST_AFTER_COLLIDE;
		}
	}
	
	/// <summary>
	/// Called from the running and drive-in branches; it advances the timer, gauge, distance,
	/// score, NPC limits, fuel and station progress for one frame.
	/// </summary>
	private void updateState(){
		gameTime += Time.deltaTime;
		ui.time = (int)(gameTime * 1000);

		if(_curSpeedState == SPEED_STATE.SPEED_UP){
			// The needle swings negative while boosting, at 0.5 per frame at 60 fps, and returns
			// toward 0 otherwise, ten times faster when braking.
			accTime -= Time.deltaTime * 30f;
		}else if(_curSpeedState == SPEED_STATE.BRAKE){
			accTime += Time.deltaTime * 300f;
		}else{
			accTime += Time.deltaTime * 30f;
		}
		
		if(accTime < Global.ACC_POINTER_MAX_ANGLE){
			accTime = Global.ACC_POINTER_MAX_ANGLE;
		}else if(accTime > 0f){
			accTime = 0f;
		}
		
		accPointer.localRotation = Quaternion.Euler(new Vector3(0, 0, accTime));
		float distance = Time.deltaTime*_moveSpeed.z;
		
		Global.m_distance += distance;//距离.
		// The NPC limit grows by one every addNpcDis since the last crash; with min 3, addNpcDis
		// 500 and 1200 travelled, the limit is 3 + 2 = 5, clamped to the configured range.
		Global.maxNpcCarNum = Global.instance.minNpcNum + (int)((Global.m_distance - lastDieDistance) / Global.instance.addNpcDis);//NPC车数量
		if(Global.maxNpcCarNum > Global.instance.maxNpcNum) {
			Global.maxNpcCarNum = Global.instance.maxNpcNum;
		} else if(Global.maxNpcCarNum < Global.instance.minNpcNum) {
			Global.maxNpcCarNum = Global.instance.minNpcNum;
		}
		
		// Score grows only while faster than safeSpeed.
		if(_moveSpeed.z > Global.instance.safeSpeed) {
			Global.m_score += distance;//得分
		}
		ui.score = (int)Global.m_score;
		
		// One random NPC turn is due per randomNpcTurnDis travelled; the count advances only when
		// Car.randomNpcTurn succeeds, so a failed turn is retried next frame.
		float turnsDue = Global.m_distance / Global.instance.randomNpcTurnDis;
		if((int)turnsDue > randomNpcTurnCount && Car.randomNpcTurn()) {
			randomNpcTurnCount = (int)turnsDue;
		}
		
		// Fuel drains per second regardless of speed; with maxFuel 100 and consumption 5, an empty
		// tank ends the game after 20 seconds.
		totalFuel -= fuelConsume * Time.deltaTime;
		GameUI.Instance.updateFuelBar(totalFuel/maxFuel);
		if(totalFuel < 0) {
			state = ST_OVER;//游戏结束
		}
		
		// Progress toward the next station: 0 when it was placed and 1 on reaching it.
		float rate = 1- (nextStationPosZ - mycarTrans.position.z) / nextStationMaxDis;
		GameUI.Instance.updateStationBar(rate);
	}
	
	/// <summary>
	/// Moves and disposes NPC cars that fall DISPOSE_NPC_DIS behind the camera, tries an NPC spawn
	/// every 0.7 s and activates the police car every policeCarActiveInterval seconds.
	/// </summary>
	private void UpdateCar(){
		Car.UpdateActiveCars (cameraTrans.position.z - Global.DISPOSE_NPC_DIS);
		npcLastGenerateTime += Time.deltaTime;
		policeLastActiveTime += Time.deltaTime;
		if(npcLastGenerateTime > 0.7f){
			npcLastGenerateTime = 0f;
			generateNpcCars();
		}
		
		if(policeLastActiveTime > Global.instance.policeCarActiveInterval) {
			policeLastActiveTime = 0f;
			police.Active();
		}
	}
	/// <summary>
	/// Returns Vector3.zero when the ray from the pointer hits nothing within 10000 units.
	/// </summary>
	public Vector3 GetPhyWorldPoint(){
		Vector3 point = Vector3.zero;
		Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
		RaycastHit hit;
		hit = new RaycastHit ();
		if (Physics.Raycast (ray, out hit, 10000.0f)) {
			point = hit.point;
		}
		return point;
	}

	/// <summary>
	/// The setter clamps only z to [0, maxSpeed], so 250 with a max of 200 becomes 200. It uses
	/// _instance.ui and speedPointer, so it needs FirstStart and LoadMyCar to have run.
	/// </summary>
	public Vector3 moveSpeed{
		get{
			return _moveSpeed;
		}set{
			float maxValue = maxSpeed;
			value.z = (value.z > maxValue) ? maxValue : (value.z < 0)? 0 : value.z;
			_moveSpeed = value;
			_instance.ui.speed = _moveSpeed.z;
			speedPointer.localEulerAngles = new Vector3(0f, 0f, -_moveSpeed.z);
		}
	}

	/// <summary>
	/// The UI's life counter is the only storage. Values are clamped to [0, car maximum], and a
	/// pending ad extra life adds one above that clamp once: with max 3 and value 3, the UI shows
	/// 4.
	/// </summary>
	public int carLife {
		set{
			value = (value > Global.instance.myCars[selectCar].carLife ) ? Global.instance.myCars[selectCar].carLife : (value < 0)? 0 : value;
			if (Global.adExtraLife) {
				Global.adExtraLife = false;
				ui.life = value + 1;
			} else {
				ui.life = value;
			}
		}
		get{
			return ui.life;
		}
	}
	
	/// <summary>
	/// Static, so it works through _instance; the coin is reparented to the camera before disposal
	/// and removed from the scene list.
	/// </summary>
	private static void GetCoin(Item item, bool destroyFlag = true){
		_instance.ui.gold += Global.COIN;
		LocalDB.gold += Global.COIN;
		item.transform.parent = Camera.main.transform;
		item.Dispose();
		_instance.scene.list_items.Remove(item);
	}

	/// <summary>
	/// Recomputed on every read: upAcc scaled by upAccCurve at the fraction speed /
	/// carSet.maxSpeed; at half speed it is upAcc × curve(0.5).
	/// </summary>
	private Vector3 moveAcc{
		get{
			_moveAcc.z = carSet.upAcc * carSet.upAccCurve.Evaluate(_moveSpeed.z / carSet.maxSpeed);
			return _moveAcc;
		}
	}

	/// <summary>
	/// Set lazily once from carSet.downAcc and then reused.
	/// </summary>
	private Vector3 slowDownAcc{
		get{
			if(_slowDownAcc.z < 0.1f){
				_slowDownAcc.z = carSet.downAcc;
			}
			return _slowDownAcc;
		}
	}

	/// <summary>
	/// The curve input is minSpeed / speed, which is 1 at minSpeed and shrinks as speed rises; for
	/// example, 30/60 gives 0.5.
	/// </summary>
	private Vector3 brakeAcc{
		get{
			_brakeAcc.z = carSet.brakeAcc * carSet.brakeAccCurve.Evaluate(carSet.minSpeed / _moveSpeed.z);
			return _brakeAcc;
		}
	}
	
	private void ResetSpeed(){
		curSpeedState = SPEED_STATE.NORMAL;
	}
	
	/// <summary>
	/// Write-only; repeated values do nothing. Entering SPEED_UP starts the run sound and any other
	/// state stops it.
	/// </summary>
	public SPEED_STATE curSpeedState{
		set{
			if(_curSpeedState == value){
				return;
			}
			_curSpeedState = value;
			if(value == SPEED_STATE.SPEED_UP){//加速
				Facade.Instance.SendNotification(Notifications.PLAY_MUSIC, Global.AU_GAME.run);
			}else{
				Facade.Instance.SendNotification(Notifications.STOP_SOUND, Global.AU_GAME.run);
			}
		}
	}
	
	/// <summary>
	/// Called by name through InvokeRepeating; it empties the GameObject pool, unloads unused
	/// assets and forces a collection.
	/// </summary>
	private void GC(){
		Debug.Log ("CALL GC");
		SafeObjPool<GameObject>.GC();
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
	
	private void ShowCarGas(bool state){
	}
	
	/// <summary>
	/// Replaces the player car with a fresh prefab instance and caches the child transforms,
	/// effects and materials that the rest of the class drives. It expects children such as
	/// "Meshes", "Meshes/Steering" and the two instrument needles.
	/// </summary>
	private void LoadMyCar(){
		if (mycarTrans != null) {
			UnityEngine.GameObject.Destroy (mycarTrans.gameObject);
		}
		maxSpeed = Global.instance.myCars [selectCar].maxSpeed;//最大速度
		mycarTrans = GameObject.Instantiate (Global.instance.myCars [selectCar].prefabs).transform;
		mycarTrans.name = "mycar";
		mycarCollider = mycarTrans.Find ("Meshes").GetComponent<Collider> ();
		mycarInitialPos = mycarTrans.position;
		mycarInitAngle = mycarTrans.localEulerAngles;
		mycarInitRotation = mycarTrans.rotation;
		// Uses cameraInitialPos, which FirstStart records before InitGame calls this method.
		cameraCarInitDistance = mycarInitialPos.z - cameraInitialPos.z;
		cameraInitOffset = new Vector3 (cameraInitialPos.x, cameraInitialPos.y, -cameraCarInitDistance);
		cameraMove = Vector3.zero;
		cameraOffsetX = Global.instance.myCars [selectCar].cameraOffsetX;
		
		carEffects = GameObject.Instantiate (Resources.Load<Transform> ("Effects/CarEffect"));
		carEffects.parent = mycarTrans;
		carEffects.localPosition = mycarTrans.Find("Meshes").localPosition;
		carEffects.localEulerAngles = Vector3.zero;
		carEffects.localScale = Vector3.one;

		goldEffect = carEffects.Find ("Gold").GetComponent<ParticleSystem> ();
		goldEffect.gameObject.SetActive (false);
		toolEffect = carEffects.Find ("Item").GetComponent<ParticleSystem> ();
		toolEffect.gameObject.SetActive (false);
		carBody = mycarTrans.Find("Meshes");
		Animation car_ani = carBody.GetComponent<Animation>();
		// Removes any Animation on the body, which is rotated from code.
		if(car_ani != null) {
			Destroy(car_ani);
		}
		steerWheel = mycarTrans.Find ("Meshes/Steering");
		steerOriginAngle = steerWheel.localEulerAngles;
		speedPointer = mycarTrans.Find ("Meshes/Instrument_01");
		accPointer = mycarTrans.Find ("Meshes/Instrument_02");
		mycarAllMaterials.Clear ();
		mycarOriginShaders.Clear ();
		// Nulls are ignored by checkCarMaterial, so whichever wheel child name exists is
		// collected.
		checkCarMaterial (mycarTrans.Find ("Meshes"));
		checkCarMaterial (mycarTrans.Find ("Whells"));
		checkCarMaterial (mycarTrans.Find ("Wheels"));
		SetCarUnHiding ();
	}
	
	/// <summary>
	/// Walks the hierarchy recursively; reading Renderer.material gives this renderer its own
	/// material instance, so shader swaps affect only this car.
	/// </summary>
	private void checkCarMaterial(Transform obj){
		if (obj == null) { return; }
		Renderer ren = obj.GetComponent<Renderer>();

		if (ren != null) {
			Material m = ren.material;
			mycarAllMaterials.Add(m); 
			mycarOriginShaders.Add(m.shader);
		}
		
		for (int i = obj.childCount-1; i >= 0; i--) {
			checkCarMaterial(obj.GetChild(i));
		}
	}
	
	/// <summary>
	/// Order matters: the base speed is set before any state change, the car is loaded before it is
	/// positioned and before StartCountDown sets the speed (which needs speedPointer), and the
	/// scene is initialised before lives are set.
	/// </summary>
	public void InitGame () {
		baseCarSpeed = new Vector3 (0f, 0f, Global.instance.myCars [selectCar].minSpeed);
		cameraMove = Vector3.zero;
		LoadMyCar ();
		Vector3 pos = mycarInitialPos;
		// The car starts at z 150, with the camera normalDistance behind it.
		pos.z = 150f;
		mycarTrans.position = pos;
		cameraMove = Vector3.zero;
		cameraMove.y = pos.y + cameraSet.height;
		cameraMove.z = pos.z -cameraSet.normalDistance;
		cameraTrans.position = cameraMove;
		cameraTrans.eulerAngles = cameraSet.angle;
		ShowCarGas (false);
		curSpeedState = SPEED_STATE.NORMAL;
		ui.Reset (true);
		ui.StartGame ();
		Global.m_gamePause = false;
		Global.maxNpcCarNum = Global.instance.minNpcNum; //NPC车数量
		Global.m_score = 0f;
		Global.m_distance = 0f;
		randomNpcTurnCount = 0;
		scene.InitScene ();
		carLife = Global.instance.myCars [selectCar].carLife;
		StartCountDown ();
		shakingCam = false;
		accTime = 0f;
		accPointer.localEulerAngles = new Vector3(0f, 0f, 0f);
		speedPointer.localEulerAngles = new Vector3 (0f, 0f, -baseCarSpeed.z);
		curNpcMaxRowIdx= -1;
		npcRoadPosIdxMark.Clear();
		lastDieDistance = Global.m_distance;

		curStationIdx = -1;
		recycleAllCheckStation();
		fuelConsume = Global.instance.myCars[selectCar].fuelConsume;
		totalFuel = Global.instance.myCars[selectCar].maxFuel;
		maxFuel = totalFuel;
		nextStationMaxDis = 1;
		// No station exists until StartGame places the first one.
		nextStationPosZ = float.MaxValue;
		// The bars are refreshed again after 0.2 s.
		DelayInvoke.delayDo(delegate()
		{
		    GameUI.Instance.updateFuelBar(totalFuel / maxFuel);
            GameUI.Instance.updateStationBar(0f);
        }, 0.2f);
    }
	
	/// <summary>
	/// Entry point for a session; it must run before the other public methods, because it sets the
	/// singleton, camera, UI and scene references used everywhere.
	/// </summary>
	public void FirstStart () {
		_instance = this;
		curCamDis = cameraSet.normalDistance;
		cameraTrans = transform;
		mainCam = cameraTrans.GetComponent<Camera> ();
		cameraInitialPos = cameraTrans.position;
		
		ui = GameUI.Instance;
		scene = GameScene.Instance;
		
		// The first GC runs after 50 seconds, then every 30 seconds.
		InvokeRepeating ("GC", 50, 30);//每30秒回收资源
		alphaColor_shader = Shader.Find("iPhone/AlphaBlend_Color");
		alpha_shader = Shader.Find("iPhone/AlphaBlend");
		solid_shader = Shader.Find("iPhone/SolidTexture");
		
		police = new PoliceCar (policeCar);
		
		InitGame ();
	}
	
	public void StartCountDown () {
		state = ST_COUNTDOWN;
		SetCarUnHiding();
		Facade.Instance.SendNotification(Notifications.SHOW_COUNTDOWN);
	}
	
	/// <summary>
	/// Clears the play timer, which InitGame leaves alone, and rebuilds the scene from scratch.
	/// </summary>
	public void RestartGame(){
		gameTime = 0f;
		Dispose ();
		InitGame ();
	}
	
	public void Dispose () {
		scene.DestroyGameScene ();
		Car.ClearActiveCars ();
	}
	
	/// <summary>
	/// Prepares the car after a crash: it clears traffic and road items, freezes any Rigidbody, and
	/// restores x, y and rotation while keeping the current z, so play continues from where the car
	/// stopped.
	/// </summary>
	public void Reset() {
		shakingCam = false;
		accTime = 0f;
		accPointer.localEulerAngles = new Vector3(0f, 0f, 0f);
		steerWheel.localEulerAngles = steerOriginAngle;
		carBody.localEulerAngles = new Vector3(0, 0, 0);
		Global.m_gamePause = false;
		curSpeedState = SPEED_STATE.NORMAL;
		ui.Reset (false);
		ShowCarGas (false);
		SetCarUnHiding();
		Car.ClearActiveCars ();
		scene.ClearRoadItem ();
		Rigidbody myRigidBody = mycarTrans.GetComponent<Rigidbody>();
		
		if(myRigidBody != null) {
			myRigidBody.useGravity = false;
			myRigidBody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
		}
		
		mycarTrans.position = new Vector3(mycarInitialPos.x, mycarInitialPos.y, mycarTrans.position.z);
		mycarTrans.rotation = mycarInitRotation;
	}
	
	/// <summary>
	/// Records where play started and places the first check station relative to that z.
	/// </summary>
	public void StartGame () {
		state = ST_RUN;
		ui.StartGame ();
		Facade.Instance.SendNotification(Notifications.PLAY_BGMUSIC);
		gameStartZ = mycarTrans.position.z;
		generateCheckStation();
	}
	
	/// <summary>
	/// Grants a life after an ad, clamped by the carLife setter, then resets the car, restarts the
	/// countdown and refills the tank.
	/// </summary>
	public void WatchAdResume(){
		carLife++;
		isWatchAdResume = true;
		Reset();

		StartCountDown ();
		fuelConsume = Global.instance.myCars[selectCar].fuelConsume;
		totalFuel = Global.instance.myCars[selectCar].maxFuel;
		maxFuel = totalFuel;
        GameUI.Instance.updateFuelBar(totalFuel / maxFuel);
	}
	
	public void WatchAdEnd(){
		isWatchAdResume = false;
		state = ST_START;
	}

	/// <summary>
	/// The setter runs entry side effects before storing the value and runs them every time it is
	/// written, even for the same state.
	/// </summary>
	public int state{
		get{
			return _curState;
		}set{
			switch (value) {
			case ST_RUN:
				cameraMove = Vector3.zero;
				break;
			case ST_START:
			case ST_COUNTDOWN:
				moveSpeed = new Vector3 (0f, 0f, Global.instance.myCars[LocalDB.selectCar].minSpeed);
				break;
			case ST_DEMO:
				moveSpeed = baseCarSpeed;
				cameraMove = Vector3.zero;
				break;
			case ST_RESET:
				Global.m_gamePause = false;
				moveSpeed = new Vector3 (0f, 0f, Global.instance.myCars[LocalDB.selectCar].minSpeed);
				break;
			case ST_OVER:
				Global.m_gamePause = false;
				curSpeedState = SPEED_STATE.NORMAL;
				_curState = -1;
				Facade.Instance.SendNotification(Notifications.GAME_OVER);
				break;
			// A crash plays the sound, takes a life, restarts the NPC ramp from the current
			// distance and sets speed to minSpeed, which Update then bleeds away.
			case ST_AFTER_COLLIDE:
				Facade.Instance.SendNotification(Notifications.PLAY_SOUND, Global.AU_GAME.collision);
				speed_after_collide = 20f;
				scene.RemoveItemCollider ();
				moveSpeed = new Vector3 (0f, 0f, Global.instance.myCars[LocalDB.selectCar].minSpeed);
				carLife--;
				GameUI.Instance.showDieEffect();
				lastDieDistance = Global.m_distance;
				curNpcMaxRowIdx = -1;
				npcRoadPosIdxMark.Clear();
				Global.maxNpcCarNum = Global.instance.minNpcNum; //NPC车数量
				break;
			}
			_curState = value;
		}
	}
	
	public void ShowBanner() {
		RiseSdk.Instance.ShowBanner(EM_Align.BottomCenter);//默认下方中间插屏
	}
	
	//NPC车
	public void generateNpcCars() {
		// Skips spawning while the active count is above the distance-based limit.
		if(Car.activeCars.Count > Global.maxNpcCarNum) {
			return;
		}
		//车种类
		int randomIdx = UnityEngine.Random.Range (0, Global.instance.npcCarPrefabs.Length);
		NpcCar npcCar = new NpcCar(randomIdx, getNpcCar(randomIdx));
		if(npcRoadPosIdxMark.Count < 1){
			//生成概率
			float rate = (Global.m_distance - lastDieDistance) / Global.instance.addNpcRateDis * Global.GENERATE_NPC_RATE_ADD + Global.instance.minGenerateNpcRate;
			if(rate > Global.instance.maxGenerateNpcRate) {
				rate = Global.instance.maxGenerateNpcRate;
			} else if(rate < Global.instance.minGenerateNpcRate) {
				rate = Global.instance.minGenerateNpcRate;
			}
			
			curNpcMaxRowIdx++;
			for(int i =Global.CAR_ROAD_POS_IDX.Length-1; i >= 0; i--) {//随机生成路位置
				if(UnityEngine.Random.Range(0, 100) < 50) {
					npcRoadPosIdxMark.Add(i);
				}
			}
			if(npcRoadPosIdxMark.Count < 1) {
				npcRoadPosIdxMark.Add(UnityEngine.Random.Range(0, Global.CAR_ROAD_POS_IDX.Length));
			}
		}
		int idx = UnityEngine.Random.Range(0, npcRoadPosIdxMark.Count);
		npcCar.updateRoadIdx(npcRoadPosIdxMark[idx],true);
		npcCar.SetY(Car.originPosY[npcCar.transform.name], false);
		float z = Instance.mycarTrans.position.z;
		// With the player at z 1000, generateNpcDisPlayer 100, npcRowDis 20 and row 2, the car
		// starts at z 1140.
		npcCar.SetZ(z + Global.instance.generateNpcDisPlayer + Global.instance.npcRowDis * curNpcMaxRowIdx, false);
		// Faster lanes get more speed: with minSpeed 30 and lane index 2, the NPC drives at 40.
		npcCar.Speed = Global.instance.myCars[LocalDB.selectCar].minSpeed + npcCar.curRoadIdx * 5;
		npcRoadPosIdxMark.RemoveAt(idx);
	}
	
	/// <summary>
	/// Reuses the last pooled car with the prefab's name or instantiates a new one; the new object
	/// is renamed to the prefab name so recycleNpcCar files it under the same key.
	/// </summary>
	public Transform getNpcCar(int idx) {
		Transform result = null;
		string name = Global.instance.npcCarPrefabs[idx].name;
		List<Transform> transList = null;
		if(objPool.ContainsKey(name)) {
			transList = objPool[name];
			if(transList.Count > 0) {
				result = transList[transList.Count-1];
				transList.RemoveAt(transList.Count-1);
			}
		}
		if(result == null) {
			result = GameObject.Instantiate(Global.instance.npcCarPrefabs[idx].transform);
			result.name = name;
		}
		return result;
	}
	
	/// <summary>
	/// Adds a car to its name's pool only once and hides it.
	/// </summary>
	public void recycleNpcCar(Transform carTrans) {
		if(carTrans == null) {
			return;
		}
		List<Transform> transList = null;
		if(objPool.ContainsKey(carTrans.name)) {
			transList = objPool[carTrans.name];
		} else {
			transList = new List<Transform>();
			objPool.Add(carTrans.name, transList);
		}
		if(!transList.Contains(carTrans)) {
			transList.Add(carTrans);
			carTrans.gameObject.SetActive(false);
		}
	}
	
	private void clearNpcDict(){
		foreach(KeyValuePair<string, List<Transform>> pair in objPool) {
			pair.Value.Clear();
		}
		objPool.Clear();
	}
	
	/// <summary>
	/// Calls made while a shake is running are ignored, so they do not extend it.
	/// </summary>
	public void shakeCam(float time) {
		if(shakingCam) {
			return;
		}
		shakingCam = true;
		DelayInvoke.delayDo(delegate() {
			shakingCam = false;
		}, time);
	}
	
	/// <summary>
	/// Chooses at random among stations whose enabledDistance is below a threshold that grows with
	/// distance and station count, takes it from the pool or instantiates it, and places it at the
	/// next multiple of checkStationDistance past gameStartZ. With gameStartZ 150 and spacing 1000,
	/// the first station goes at z 1150.
	/// </summary>
	public void generateCheckStation() {
		int checkStationIdx = 0;
		List<int> idxList = new List<int>();
		float enabledZ = Global.m_distance - gameStartZ + 5 + Global.instance.checkStationDistance * (curStationIdx + 2);
		for (int i = Global.instance.checkStations.Length-1; i >= 0; i--) {
			if(enabledZ > Global.instance.checkStations[i].enabledDistance) {
				idxList.Add(i);
			}
		}
		
		// If no station qualifies yet, the previous target and progress bar stay unchanged.
		if(idxList.Count < 1) {
			return;
		}
		checkStationIdx = idxList[UnityEngine.Random.Range(0, idxList.Count)];
		Transform station = null;
		string name = Global.instance.checkStations[checkStationIdx].station.name;
		List<Transform> transList = null;
		if(objPool.ContainsKey(name)) {
			transList = objPool[name];
			if(transList.Count > 0) {
				station = transList[transList.Count-1];
				transList.RemoveAt(transList.Count-1);
			}
		}
		if(station == null) {
			station = GameObject.Instantiate(Global.instance.checkStations[checkStationIdx].station);
			station.name = name;
		}
		if(!checkStations.Contains(station)) {
			checkStations.Add(station);
		}
		curStationIdx++;
		Vector3 pos = Vector3.zero;
		pos.z = gameStartZ + Global.instance.checkStationDistance * (curStationIdx + 1);
		station.position = pos;
		station.gameObject.SetActive(true);
		nextStationPosZ = pos.z;
		nextStationMaxDis = nextStationPosZ - mycarTrans.position.z;
	}
	
	/// <summary>
	/// Pools a station only if it was active, so repeated calls do not add it twice.
	/// </summary>
	public void recycleCheckStation(Transform station) {
		if(station == null) {
			return;
		}
		List<Transform> transList = null;
		if(objPool.ContainsKey(station.name)) {
			transList = objPool[station.name];
		} else {
			transList = new List<Transform>();
			objPool.Add(station.name, transList);
		}
		if(checkStations.Remove(station) && !transList.Contains(station)) {
			transList.Add(station);
			station.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Iterates backward because each recycle removes the station from checkStations.
	/// </summary>
	public void recycleAllCheckStation() {
		for (int i = checkStations.Count -1; i >= 0; i--) {
			recycleCheckStation(checkStations[i]);
		}
	}
	/// <summary>
	/// Adds a fixed amount of fuel, capped at the tank size.
	/// </summary>
	public void refuel() {
		totalFuel += Global.STATION_FUEL;
		if(totalFuel > maxFuel) {
			totalFuel = maxFuel;
		}
		GameUI.Instance.updateFuelBar(totalFuel/maxFuel);
	}
	
	/// <summary>
	/// Becomes negative once the car has passed the station.
	/// </summary>
	public float getNextStationDistance() {
		return nextStationPosZ - mycarTrans.position.z;
	}
}
