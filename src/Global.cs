/*
 * Holds the game's shared tuning constants, static runtime state and Inspector-editable car, NPC
 * and station settings, and runs a single persistent instance that other code reaches through the
 * static instance field. Awake keeps the first instance across scene loads and destroys any later
 * copy. Update sends Escape or Home presses to BaseUI.OnBackCommand. The static reward-ad methods
 * store a caller's callback, subscribe exactly one matching handler to RiseSdkListener.OnAdEvent,
 * and then show a reward ad. That handler unsubscribes itself on the first ad event it receives.
 */
using UnityEngine;
using System.Xml.Serialization;
using System;
using UnityEngine.UI;

public class Global : MonoBehaviour
{
    public const int FRAME_RATE = 30;
    public const string DEFAULT_PLAYER_NAME = "Player1";
    public const float SRC_WIDTH = 768.0f;
    public const float SRC_HEIGHT = 1280.0f;
    public const float HALF_SRC_WIDTH = SRC_WIDTH * 0.5f;
    public const float HALF_SRC_HEIGHT = SRC_HEIGHT * 0.5f;


    public const float ROAD_HALF_SIZE = 8.0f;
    public const int MAX_CAR_NUM = 4;
    public const int MAX_ALARM_TIMES = 3;
    public const float MAGNET_DURATION = 16f;
    public const float MAGNET_DISAPPEAR_WARNNING = 13f;
    public const float BRAKE_INTERVAL = 5f;
    public const float GOD_DURATION = 10f;
    public const float GOD_DISAPPEAR_WARNNING = 7f;
    public const int COIN = 5;
    public const int REVIVAL_COST_COIN = 10;
    public const int TOP_SCORE_CNT = 5;
    public const int SCORE_ADD_DELTA = 2;
    public const int SCORE_EACH_COIN = 20;
    public const int RUN_SPEED_PER_SEC = 90;
    public const int MAX_RANK_SIZE = 20;
    public const float WARNNING_LINE = 2f;//碰到物体提示 与障碍物交换方向的距离
    public const float COIN_MOVE_DISTANCE = 30;
    public const int MAX_SCENE_LOOP = 8;
    public const int MIN_SCENE_LOOP = 2;

    public const int P_EFFECT = 100;
    public const int P_CAR = 200;
    public const int P_ITEM = 300;
    public const int P_SCENE = 400;
    public const int P_SIZE_SCENE = 2;
    public const int P_SIZE_CAR = 2;
    //[道具]
    public const int ITEM_COIN = 0;
    public const int ITEM_MAGNET = 1;
    public const int ITEM_GOD = 2;
    public const int ITEM_LIFE = 3;
    public const int ITEM_OBSTACLE = 4;
    public const int GENERATE_ITEM_DIS = 500;

    /// <summary>
    /// The five entries line up by index with ITEM_COIN through ITEM_OBSTACLE, as do
    /// GENERATE_ITEM_RATE and ITEM_NAME below, so adding an item kind means extending all three
    /// arrays together.
    /// </summary>
    public static readonly int[] P_SIZE_ITEM = { 30, 1, 1, 1, 1 };

    public static bool adExtraLife = false;
    public static readonly float[] RANDOM_OBJ_POSX = { -5f, 0.0f, 5f }; //定位X轴坐标
    public static readonly float[] GENERATE_ITEM_TIMESETP = { 2f, 5f };//随机生成物品时间差
    /// <summary>
    /// The values rise and end at 1f, one per item index 0 to 4.
    /// </summary>
    public static readonly float[] GENERATE_ITEM_RATE = { 0.5f, 0.65f, 0.75f, 0.8f, 1f };//生成物品权重  金币 磁铁 隐身 生命
    public static readonly string[] ITEM_NAME = { "Item/Coin", "Item/Magnet", "Item/Hiding", "Item/Life", "Item/Obstacle" };

    /// <summary>
    /// The vector is scaled at initialization to (-0.4, -8, -8), and RIGHT_SLOPE_ANGLE to (-0.4, 8,
    /// 8). Both are static but not readonly, so any code can reassign them.
    /// </summary>
    public static Vector3 LEFT_SLOPE_ANGLE = new Vector3(-0.1f, -2f, -2f) * 4;
    public static Vector3 RIGHT_SLOPE_ANGLE = new Vector3(-0.1f, 2f, 2f) * 4; //转向重心   
    //[车辆基础参数]
    public const float MAX_CAR_TURN_ANGLE = 3.5f;
    public const int CAR_PLAYER = 100;
    public const int CAR_BLUE = 0;
    public const int CAR_GREEN = 1;
    public const int CAR_OIL = 2;
    public const int CAR_PIKA = 3;
    public const int CAR_YELLOW = 4;
    public const int POLICE_CAR_TYPE = 5;
    public const string POLICE_CAR = "Car/PoliceCar";


    public const float MIN_KEEP_CHASE_TIME = 2f;
    public const float MAX_KEEP_CHASE_TIME = 4f;


    public static Vector3 START_ACC_ANGLE = new Vector3(-1.2f, 0f, 0f);
    public static Vector3 STOP_ACC_ANGLE = new Vector3(0.0f, 0f, 0f);
    public static Vector3 START_BRAKE_ANGLE = new Vector3(1.2f, 0f, 0f);
    public static Vector3 STOP_BRAKE_ANGLE = new Vector3(0f, 0f, 0f);
    /// <summary>
    /// Four lane offsets with 0 left out.
    /// </summary>
    public static int[] CAR_ROAD_POS_IDX = { -2, -1, 1, 2 };//生成随机NPC位置

    public static readonly Vector3[] ATTENTION_SPRITE_POSITION = { new Vector3(-160, 0, 0), new Vector3(0, 0, 0), new Vector3(160, 0, 0) };

    /// <summary>
    /// Evaluates to 28800.
    /// </summary>
    public static readonly long SCHEDULE_NOTIFY_BEGIN_TIME = (8 * 3600);
    public static readonly long SCHEDULE_NOTIFY_DURATION_TIME = 86400000;

    public static readonly string SCHEDULE_NOTIFY_DURATION_TITLE = string.Empty;
    public static readonly string SCHEDULE_NOTIFY_DURATION_DESC = "Come on!Experience the journey of speed!";

    public const float MAX_ACC = 30;
    public const float MAX_HANDLE = 5;
    public const float SCREEN_ORIGIN_W = 854.0f;
    public const float SCREEN_ORIGIN_H = 480.0f;
    public const float TOTAL_NITRO = 100;
    public const float NITRO_REDUCE = 10;
    public const float NITRO_INCREASE = 3;
    public const float MIN_NITRO_LIMIT = 10;
    public const float ACC_POINTER_MAX_TIME = 5.0f;
    public const float ACC_POINTER_MAX_ANGLE = -260f;
    public const float ROAD_PER_WIDTH = 4.2f;
    public const float STEER_WHEEL_ANGLE_SPEED = 120f;
    public const float STEER_WHEEL_MAX_ANGLE = 55f;

    public static readonly int[] CAR_PRICE = { 2500, 5000, 10000, 50000 };

    public const int RATE_GAME_GOLD = 3000;
    public const int WATCH_VIDEO_GOLD = 500;
    public const float CAM_SHAKE_OFFSET = 0.004f;
    public const float SAFE_SPEED = 35f;

    //[NPC]
    public const float NPC_CAR_MASS = 3f;
    public const float NPC_CAR_DRAG = 2f;
    public const float GENERATE_NPC_RATE_ADD = 0.05f;
    public const float CHECK_NPC_DIS = 300f;
    public const float CHECK_TURN_MIN_DIS_Z = 15f;
    public const float CHECK_TURN_MIN_DIS_X = 2.1f;
    public const float DISPOSE_NPC_DIS = 100f;
    public const float DISPOSE_SCENE_DIS = 100f;
    public const float POLICE_CHASE_DIS_SPEED = 20f;
    //[加油站参数]
    public const float STATION_FUEL = 100f;
    //[换算]
    public const float KMH2ACC = 27f;
    //[数据]
    public static bool m_gamePause = false;
    public static float m_score = 0f;
    public static float m_distance = 0f;
    public static bool isShowMagnet = false;
    public static bool isShowGod = false;


    //[我方汽车种类]＋


    public Car[] myCars;
    public GameObject[] npcCarPrefabs;

    /// <summary>
    /// Enum members take ints in declaration order, starting at 0, so reordering them changes any
    /// stored or compared values.
    /// </summary>
    public enum CarRange { S, A, B, C, D };
    public enum PriceType { Gold, Diamond, Money, Other };
    [Serializable]
    public struct CarPrice
    {
        public PriceType priceType;
        public int price;
    }
    [Serializable]
    public class Car
    {
        public string name;
        public GameObject prefabs;
        public int carLife = 1;                         //碰撞命
        public int maxFuel = 50;
        public float fuelConsume = 5f;                  //默认为5
        public float minSpeed = 10f;
        public float maxSpeed = 50;
        public float carMass = 8;
        public float carDrag = 3;
        public float upAcc = 10;
        public float downAcc = 20;
        public float brakeAcc = 30;
        public AnimationCurve upAccCurve;              //加速曲线
        public AnimationCurve brakeAccCurve;           //急刹车曲线
        public float cameraOffsetX;                    //摄像机根据转弯移动的偏移值
        public CarPrice price;
    }


    //[music]
    public enum AU_MAIN { menuSound, click };
    /// <summary>
    /// The members number from 0 in order, so inserting a member shifts the value of every member
    /// after it.
    /// </summary>
    public enum AU_GAME { collision, click, turn, coins, bg1, bg2, hurt, run, start, passcar };


    /// <summary>
    /// Range only limits the Inspector slider. A value assigned from code is not clamped.
    /// </summary>
    [Range(1f, 100f)]
    public float selectCarMaxSpeed = 180f;
    [Range(1f, 100f)]
    public float selectCarMaxAcc = 30f;
    [Range(1f, 100f)]
    public float selectCarMinFuelConsume = 3f;
    [Range(1, 5)]
    public int selectCarMaxLife = 4;

    [Range(1f, 10f)]
    public float comboTime = 3f;
    [Range(1f, 100f)]
    public float safeSpeed = 35f;
    [Range(1f, 100f)]
    public float highSpeed = 45f;
    [Range(1, 50)]
    public int highSpeedScore = 10;


    [Range(10, 100)]
    public int minNpcNum = 15;
    [Range(10, 100)]
    public int maxNpcNum = 50;
    [Range(100, 1000)]
    public float addNpcDis = 300f;
    [Range(1f, 3f)]
    public float npcPerRoadSpeed = 2f;
    [Range(10f, 100f)]
    public float npcRowDis = 30f;
    [Range(10f, 300f)]
    public float generateNpcDisPlayer = 150f;
    [Range(0.1f, 0.9f)]
    public float minGenerateNpcRate = 0.25f;
    [Range(0.1f, 0.9f)]
    public float maxGenerateNpcRate = 0.75f;
    [Range(100, 1000)]
    public float addNpcRateDis = 300f;
    [Range(0, 1000)]
    public int randomNpcTurnDis = 300;

    [Range(1f, 10f)]
    public float policeCarActiveInterval = 10f;

    //定位物件
    [Serializable]
    public class StationSet
    {
        public Transform station; // 加油站 飞碟 透明
        /// <summary>
        /// Starts at -1 unless it is set in the Inspector.
        /// </summary>
        public float enabledDistance = -1;
    }

    public StationSet[] checkStations;
    [Range(0f, 1000f)]
    public float checkStationDistance = 500f;

    public static int maxNpcCarNum = 0;
    /// <summary>
    /// Set by the first Awake and left unchanged by later duplicates. It stays null until a Global
    /// object has awoken.
    /// </summary>
    public static Global instance = null;

    /// <summary>
    /// A sentinel far off the road, used to mark an item position that has not been set.
    /// </summary>
    public static Vector3 ITEM_UNINIT_POS = new Vector3(-99, -99, -99);
    
    /// <summary>
    /// Each field holds at most one pending callback. A new getFreeCoin or getFreeRevive call
    /// overwrites it, and the callback is cleared after a FINISHED event.
    /// </summary>
    private static System.Action<int> freeCoinSuccess = null;
    private static System.Action<int> freeReviveSuccess = null;
    void Awake()
    {
        // Turns the component on in case the scene saved it disabled, so Update still runs.
        enabled = true;
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            // DestroyImmediate removes the duplicate within this frame, so it never gets an Update
            // and the scene keeps one Global.
            DestroyImmediate(this.gameObject);
            Debug.Log("global already init");
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Home))
        {
            BaseUI.OnBackCommand();
        }
    }

    /// <summary>
    /// Asks for a reward ad, and successEvent runs only if the ad reports FINISHED.
    /// </summary>
    public static void getFreeCoin(System.Action<int> successEvent)
    {
        freeCoinSuccess = successEvent;
        
        // Both handlers are removed before one is added, so repeat calls never stack handlers and
        // a pending revive handler cannot also fire. Removing a delegate that is not subscribed
        // has no effect.
        RiseSdkListener.OnAdEvent -= watchAdFreeCoinSuccess;
        RiseSdkListener.OnAdEvent -= watchAdReviveSuccess;
        RiseSdkListener.OnAdEvent += watchAdFreeCoinSuccess;
        
        RiseSdk.Instance.ShowRewardAd(1);
    }

    private static void watchAdFreeCoinSuccess(RiseSdk.AdEventType result, int rewardId, string tag, int t)
    {
        // Unsubscribing first means only the first ad event after the request is handled. Any
        // event other than FINISHED or FAILED still drops the handler, and the callback is left
        // unused.
        RiseSdkListener.OnAdEvent -= watchAdFreeCoinSuccess;
        if (result == RiseSdk.AdEventType.FINISHED)
        {
            if (freeCoinSuccess != null)
            {
                // The callback receives P_ITEM, which is 300. Clearing it afterwards keeps a later
                // event from paying out twice.
                freeCoinSuccess(P_ITEM);
                freeCoinSuccess = null;
            }
            Debug.LogError("success:GetFreeCoin " + rewardId);
        }
        // On failure, freeCoinSuccess is left set, and the next getFreeCoin call replaces it.
        if (result == RiseSdk.AdEventType.FAILED)
        {
            RiseSdk.Instance.Toast("Fails free Coin ");
            Debug.LogError("fails: free coin: ");
        }
    }

    /// <summary>
    /// This mirrors getFreeCoin but subscribes the revive handler, which also hides the game-over
    /// dialog on success.
    /// </summary>
    public static void getFreeRevive(System.Action<int> successEvent)
    {
        freeReviveSuccess = successEvent;
        
        RiseSdkListener.OnAdEvent -= watchAdFreeCoinSuccess;
        RiseSdkListener.OnAdEvent -= watchAdReviveSuccess;
        RiseSdkListener.OnAdEvent += watchAdReviveSuccess;
        
        RiseSdk.Instance.ShowRewardAd(1);
    }

    private static void watchAdReviveSuccess(RiseSdk.AdEventType result, int rewardId, string tag, int t)
    {
        // As in the coin handler, only the first ad event after the request is processed.
        RiseSdkListener.OnAdEvent -= watchAdReviveSuccess;
        if (result == RiseSdk.AdEventType.FINISHED)
        {
            if (freeReviveSuccess != null)
            {
                freeReviveSuccess(P_ITEM);
                freeReviveSuccess = null;
            }

            //revive success
            Transform parent = GameObject.Find("/GameGUI/Canvas").transform;
            Transform dlg = parent.Find("GameDlg");

            // The dialog is hidden only when it is showing, and it runs after the callback, so the
            // caller's revive logic takes effect before the dialog disappears.
            if (dlg.FindChild("OverDlg").gameObject.activeSelf)
            {
                dlg.FindChild("OverDlg").gameObject.SetActive(false);
            }

            Debug.LogError("success:Revive " + rewardId);
        }
        if (result == RiseSdk.AdEventType.FAILED)
        {
            RiseSdk.Instance.Toast("Fails free Revive ");
            Debug.LogError("fails: free Revive: ");
        }
    }
}
