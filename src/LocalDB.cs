/*
 * Keeps the game's persistent state in Unity PlayerPrefs: leaderboard, sound flag, selected and
 * unlocked cars, gold, rating flag, promotion links and server-supplied extra data. Init should
 * run once before selectCar or gold are read, since it fills those cached fields and subscribes to
 * the SDK's server-extra event. Gold stays in memory, offset by SALT, until save writes it and
 * flushes PlayerPrefs. Extra data always passes through initExtraDataServerResult, fed either by
 * that event or by the five-second fallback that initExtraData schedules.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;


public sealed class LocalDB
{
    private LocalDB() { }


    /// <summary>
    /// Gold is held and stored as value + SALT, so the default stored value SALT reads back as 0
    /// gold; for example gold = 100 stores -920716.
    /// </summary>
    public const int SALT = -920816;
    public static string promotionUrl = string.Empty;
    public static string promotionImgUrl = string.Empty;
    public static bool firstOpen = true;
    private const string SOUND_OFF = ".soundOff";
    private const string RANK_LIST = ".ranklist";
    private const string SELECT_CAR = ".selectCar";
    private const string UNLOCK_CAR = ".unlockCar";
    private const string GOLD = ".gold";
    private const string GAME_RATED = ".rated";

    private const string CROSS_PROMOTION_URL = "MktUrl";
    private const string CROSS_PROMOTION_IMG_URL = "MktImgUrl";

    private const string GAME_EXTRA_DATA_VERSION = "VerExtDt";
    private const string GAME_EXTRA_DATA = "ExtDt";
    private const string FIRST_OPEN = "FstOp";
    private static Action<string> getExtraDataCallBack;

    public static bool gameRated;
    public static bool extraDataGetted;

    public static void Clear()
    {
        PlayerPrefs.DeleteAll();
    }

    /// <summary>
    /// Before Init, selectCar reads -1 and gold reads 0, because _gold starts at SALT.
    /// </summary>
    static int _selectCar = -1, _gold = SALT;
    private static List<RankObj> _rankList;
    private static string extraData = string.Empty;

    private static bool _hasInit = false;
    public static void Init()
    {
        if (_hasInit)
            return;

        RiseSdkListener.OnReceiveServerExtra += initExtraDataServerResult;
        _hasInit = true;

        // Reading rankList forces its lazy parse; the soundOff self-assignment rewrites the stored
        // flag as exactly 0 or 1.
        _rankList = rankList;
        soundOff = soundOff;
        _selectCar = PlayerPrefs.GetInt(SELECT_CAR, 0);
        // unlockCar is a bitmask where bit n means car n is unlocked; a saved car that isn't
        // unlocked falls back to car 0. For example car 2 with mask 3 gives 4 & 3 = 0, so car 0.
        _selectCar = ((1 << _selectCar) & unlockCar) != 0 ? _selectCar : 0;
        _gold = PlayerPrefs.GetInt(GOLD, SALT);

        gameRated = intToBool(PlayerPrefs.GetInt(GAME_RATED, 0));
        promotionUrl = PlayerPrefs.GetString(CROSS_PROMOTION_URL, promotionUrl);
        promotionImgUrl = PlayerPrefs.GetString(CROSS_PROMOTION_IMG_URL, promotionImgUrl);

        extraData = PlayerPrefs.GetString(GAME_EXTRA_DATA, extraData);
    }

    public static List<RankObj> rankList
    {
        get
        {
            if (_rankList == null)
            {
                // The stored value is a JSON array of objects with "name" and "score"; a missing
                // or empty value yields an empty list.
                string ranklist = PlayerPrefs.GetString(RANK_LIST, null);
                _rankList = new List<RankObj>();
                if (ranklist != null && ranklist != string.Empty)
                {
                    List<JsonData> jsonData = JsonMapper.ToObject<List<JsonData>>(ranklist);
                    foreach (JsonData data in jsonData)
                    {
                        RankObj obj = new RankObj();
                        obj.name = (string)data["name"];
                        obj.score = (int)data["score"];
                        _rankList.Add(obj);
                    }
                }
            }
            return _rankList;
        }
    }

    public static bool soundOff
    {
        get { return PlayerPrefs.GetInt(SOUND_OFF, 0) > 0; }
        set { PlayerPrefs.SetInt(SOUND_OFF, value ? 1 : 0); }
    }

    /// <summary>
    /// Appends, sorts by descending score, trims to Global.MAX_RANK_SIZE entries and rewrites the
    /// JSON; PlayerPrefs is only flushed to disk by save.
    /// </summary>
    public static void addScore(string pname, int score)
    {
        RankObj v = new RankObj();
        v.name = pname;
        v.score = score;
        rankList.Add(v);
        rankList.Sort(_compareTo);
        int remove = rankList.Count - Global.MAX_RANK_SIZE;
        if (remove > 0)
            rankList.RemoveRange(Global.MAX_RANK_SIZE, remove);

        PlayerPrefs.SetString(RANK_LIST, JsonMapper.ToJson(rankList));
        Debug.Log(PlayerPrefs.GetString(RANK_LIST));
    }

    static int _compareTo(RankObj obj1, RankObj obj2)
    {
        // Descending comparator: a higher score sorts first, and ties compare equal, so List.Sort
        // may reorder them.
        return obj1.score > obj2.score ? -1 : (obj1.score == obj2.score ? 0 : 1);
    }

    public static int selectCar
    {
        set
        {
            _selectCar = value;
            PlayerPrefs.SetInt(SELECT_CAR, value);
        }
        get { return _selectCar; }
    }

    public static byte unlockCar
    {
        set { PlayerPrefs.SetInt(UNLOCK_CAR, value); }
        // The default 1 unlocks only car 0; the byte cast keeps the low eight bits.
        get { return (byte)PlayerPrefs.GetInt(UNLOCK_CAR, 1); }
    }

    public static int gold
    {
        // Only changes the in-memory value; call save to persist it.
        set { _gold = value + SALT; }
        get { return _gold - SALT; }
    }

    public static void save()
    {
        PlayerPrefs.SetInt(GOLD, _gold);
        PlayerPrefs.Save();
    }

    private static bool intToBool(int num)
    {
        return num > 0 ? true : false;
    }

    private static int boolToInt(bool value)
    {
        return value ? 1 : 0;
    }

    public static void updateGameRated(bool state)
    {
        gameRated = state;
        PlayerPrefs.SetInt(GAME_RATED, boolToInt(state));	
    }

    public static void updatePromotionUrl(string url)
    {
        promotionUrl = url;
        PlayerPrefs.SetString(CROSS_PROMOTION_URL, url);
    }

    public static void updatePromotionImgUrl(string url)
    {
        promotionImgUrl = url;
        PlayerPrefs.SetString(CROSS_PROMOTION_IMG_URL, url);
    }

    /// <summary>
    /// Returns the cached data at once if it has already arrived; otherwise it stores the callback,
    /// replacing any pending one, and after 5 seconds replays the locally stored data if the server
    /// still hasn't answered.
    /// </summary>
    public static void initExtraData(Action<string> callBack)
    {
        if (extraDataGetted)
        {
            callBack?.Invoke(extraData);
            return;
        }
        getExtraDataCallBack = callBack;
        DelayInvoke.delayDo(() => {
            if(!extraDataGetted)
            {
                Debug.Log("get extra data time out, use local data");
                initExtraDataServerResult(extraData);
            }
        }, 5f);

    }

    /// <summary>
    /// The first non-empty payload wins and unsubscribes from the event. An empty payload leaves
    /// extraDataGetted false, so later server data is still accepted, but the pending callback is
    /// still invoked once with the empty string and cleared.
    /// </summary>
    private static void initExtraDataServerResult(string serverData)
    {
        if (extraDataGetted)
        {
            return;
        }
        Debug.Log("serverData: " + serverData);
        if (serverData.Length > 0)
        {
            extraDataGetted = true;
            RiseSdkListener.OnReceiveServerExtra -= initExtraDataServerResult;
            JSONObject data = new JSONObject(serverData, -2, false, false);
            int newVersion = (int)data["Version"].n;
            Debug.Log("ExtraData.version: " + newVersion);
            // The stored version defaults to -1, so the first payload with version 0 or more
            // replaces local data; older or equal versions keep the cached copy. Backslashes are
            // stripped from both URLs.
            if (newVersion > getExtraDataVersion())
            {
                extraData = serverData;
                updatePromotionImgUrl(data["PromotionImg"].str.Replace("\\", string.Empty));
                updatePromotionUrl(data["PromotionUrl"].str.Replace("\\", string.Empty));
                updateExtraDataVersion(newVersion);
                PlayerPrefs.SetString(GAME_EXTRA_DATA, serverData);
            }
        }
        if (getExtraDataCallBack != null)
        {
            getExtraDataCallBack(serverData);
            getExtraDataCallBack = null;
        }
    }

    public static int getExtraDataVersion()
    {
        return PlayerPrefs.GetInt(GAME_EXTRA_DATA_VERSION, -1);
    }
    public static void updateExtraDataVersion(int version)
    {
        PlayerPrefs.SetInt(GAME_EXTRA_DATA_VERSION, version);
    }

    /// <summary>
    /// Reads true until updateFirstOpen(false) has been stored.
    /// </summary>
    public static bool getFirstOpen()
    {
        return intToBool(PlayerPrefs.GetInt(FIRST_OPEN, 1));
    }

    public static void updateFirstOpen(bool state)
    {
        PlayerPrefs.SetInt(FIRST_OPEN, boolToInt(state));
    }
}
