// The race program's scenes ("MainMenu", "Game") and the prefab assets and Resources its scripts load, built in
// code with blank placeholder art as the Unity scenes and prefabs held them.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class RaceScenes
{
    // GoldTest's inspector value in the Game scene (a debug helper: set it before the scene loads to add gold).
    public static int GoldTestAmount = 0;

    /// <summary>
    /// Register builds these prefabs and keeps them here for BuildMenu to hand to Global. They stay
    /// null until Register has run.
    /// </summary>
    static GameObject[] playerCars, npcCars;
    static GameObject station;

    /// <summary>
    /// Builds the prefab assets and Resources inside Host.AssetScope and sets the layer rule. It
    /// then registers the two scene builders by name; BuildMenu and BuildGame are not called here.
    /// </summary>
    public static void Register()
    {
        using (Host.AssetScope())
        {
            playerCars = new[] { PlayerCar("Car01"), PlayerCar("Car02") };
            npcCars = new[] { NpcCar("NpcBlue"), NpcCar("NpcGreen"), NpcCar("NpcOil"), NpcCar("NpcPika"), NpcCar("NpcYellow") };
            station = Station();
            Host.RegisterResource("Effects/CarEffect", CarEffect());
            // Each Global.ITEM_NAME entry is registered under its own name, and the object takes
            // that name minus its first five characters, so every entry needs at least five. The
            // entry at Global.ITEM_OBSTACLE gets a 2 x 1.5 x 2 box and the others get a 1.5 cube.
            for (int i = 0; i < Global.ITEM_NAME.Length; i++)
                Host.RegisterResource(Global.ITEM_NAME[i], Item(Global.ITEM_NAME[i].Substring(5),
                    i == Global.ITEM_OBSTACLE ? new Vector3(2f, 1.5f, 2f) : new Vector3(1.5f, 1.5f, 1.5f)));
            // The coin effect is a bare object whose only child is a UILabel reading "+coin".
            GameObject coin = Build.Obj("E_COIN");
            Build.Add<UILabel>(Build.Obj("label", coin.transform)).text = "+coin";
            Host.RegisterResource("Effects/E_COIN", coin);
        }
        // The project's layer collision matrix: the items' layer (8) meets nothing on the default layer; they are
        // picked up by a bounds test, and the car's BrushPast trigger counts only the traffic it brushes past.
        Physics.IgnoreLayerCollision(8, 0);
        Host.RegisterScene("MainMenu", BuildMenu);
        Host.RegisterScene("Game", BuildGame);
    }

    // ---- prefab assets ----

    static void Mesh(GameObject go, string mat) => Build.Add<Renderer>(go).sharedMaterial = Build.Mat(mat);

    /// <summary>
    /// The hierarchy is car / Meshes (body, Steering, the two instruments, BrushPast) and car /
    /// Wheels. The body box is 2 x 1.5 x 4.5 with its centre 0.75 up, so it spans heights 0 to 1.5
    /// from the Meshes origin.
    /// </summary>
    static GameObject PlayerCar(string name)
    {
        GameObject car = Build.Obj(name);
        GameObject meshes = Build.Obj("Meshes", car.transform, 0, 0, 2f); // the body reaches the coins a magnet draws to 5 ahead
        Mesh(meshes, name + "_Body");
        Build.Box(meshes, new Vector3(2f, 1.5f, 4.5f)).center = new Vector3(0, 0.75f, 0);
        Mesh(Build.Obj("Steering", meshes.transform, 0, 1f, 0.5f), name + "_Steering");
        Build.Obj("Instrument_01", meshes.transform, -0.2f, 1f, 0.8f);
        Build.Obj("Instrument_02", meshes.transform, 0.2f, 1f, 0.8f);
        GameObject brush = Build.Obj("BrushPast", meshes.transform);
        // The trigger has the body's height and length but is 7 wide, so it reaches 2.5 beyond
        // each side of the 2-wide body.
        Build.Box(brush, new Vector3(7f, 1.5f, 4.5f), true).center = new Vector3(0, 0.75f, 0);
        Build.Add<BrushPastDetect>(brush);
        GameObject wheels = Build.Obj("Wheels", car.transform);
        string[] names = { "FL", "FR", "RL", "RR" };
        Transform[] ts = new Transform[4];
        for (int i = 0; i < 4; i++)
        {
            // Even indices go on the left (x -0.9) and the first two at the front (z 1.4). For
            // example, i = 3, RR, gives x 0.9 and z -1.4. CarWheel receives the transforms in the
            // order FL, FR, RL, RR.
            GameObject w = Build.Obj(names[i], wheels.transform, i % 2 == 0 ? -0.9f : 0.9f, 0.35f, i < 2 ? 1.4f : -1.4f);
            Mesh(w, name + "_Wheel");
            ts[i] = w.transform;
        }
        Build.Add<CarWheel>(wheels).wheels = ts;
        return car;
    }

    /// <summary>
    /// The first letter R puts a marker at the back (z -2.2) and any other first letter at the
    /// front (z 2.2). The second letter L puts it on the left (x -0.8) and R on the right. "TR"
    /// lands at x 0.8, z 2.2.
    /// </summary>
    static void Lights(GameObject car)
    {
        GameObject lights = Build.Obj("Lights", car.transform);
        foreach (string n in new[] { "RL", "RR", "TL", "TR" })
            Mesh(Build.Obj(n, lights.transform, n[1] == 'L' ? -0.8f : 0.8f, 0.8f, n[0] == 'R' ? -2.2f : 2.2f), "Light");
    }

    /// <summary>
    /// A traffic car carries the same 2 x 1.5 x 4.5 box as the player's body, but on the root, with
    /// a material named after the car.
    /// </summary>
    static GameObject NpcCar(string name)
    {
        GameObject car = Build.Obj(name);
        Mesh(car, name);
        Build.Box(car, new Vector3(2f, 1.5f, 4.5f)).center = new Vector3(0, 0.75f, 0);
        Lights(car);
        return car;
    }

    // A check (fuel) station across the road: the trigger gate refuels, the pump island at the road side is its body.
    static GameObject Station()
    {
        GameObject st = Build.Obj("GasStation");
        Mesh(st, "GasStation");
        // The trigger gate is 16 wide and 2 deep, centred 4 behind the station's origin. The solid
        // 2 x 3 x 4 box sits 7 to the side.
        Build.Box(st, new Vector3(16f, 4f, 2f), true).center = new Vector3(0, 2f, -4f);
        Build.Box(st, new Vector3(2f, 3f, 4f)).center = new Vector3(7f, 1.5f, 0);
        // A kinematic Rigidbody with no gravity is never moved by the physics step, but it still
        // gives the station's colliders a body for trigger and contact events.
        Rigidbody rb = Build.Add<Rigidbody>(st);
        rb.isKinematic = true;
        rb.useGravity = false;
        Build.Add<CheckStation>(st);
        return st;
    }

    static GameObject CarEffect()
    {
        GameObject fx = Build.Obj("CarEffect");
        Build.Add<ParticleSystem>(Build.Obj("Gold", fx.transform));
        Build.Add<ParticleSystem>(Build.Obj("Item", fx.transform));
        return fx;
    }

    static GameObject Item(string name, Vector3 size)
    {
        GameObject it = Build.Obj(name);
        // This is the layer that Register's IgnoreLayerCollision(8, 0) keeps apart from the
        // default layer.
        it.layer = 8;
        Mesh(it, name);
        Build.Box(it, size).center = new Vector3(0, 0.75f, 0);
        return it;
    }

    /// <summary>
    /// Both keys hold 1 with flat tangents, so the curve evaluates to 1 everywhere on 0..1.
    /// </summary>
    static AnimationCurve Flat() => new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));

    /// <summary>
    /// Every car gets the same fuel, mass, drag, accelerations, flat curves and a price of 2500
    /// gold. Only the name, prefab, life and speed range vary per call.
    /// </summary>
    static Global.Car CarSet(string name, GameObject prefab, int life, float minSpeed, float maxSpeed) => new Global.Car
    {
        name = name, prefabs = prefab, carLife = life, maxFuel = 40, fuelConsume = 3, minSpeed = minSpeed,
        maxSpeed = maxSpeed, carMass = 8, carDrag = 3, upAcc = 10, downAcc = 20, brakeAcc = 30,
        upAccCurve = Flat(), brakeAccCurve = Flat(), cameraOffsetX = 0,
        price = new Global.CarPrice { priceType = Global.PriceType.Gold, price = 2500 }
    };

    // ---- UI helpers ----

    static Text Txt(string name, Transform parent, string text = "")
    {
        Text t = Build.Add<Text>(Build.Obj(name, parent));
        t.text = text;
        return t;
    }

    // A uGUI button (with the BoxCollider an NGUI-era layout also gives it) whose onClick calls click(itself).
    static GameObject Btn(string name, Transform parent, Action<GameObject> click)
    {
        GameObject go = Build.Obj(name, parent);
        Build.Box(go, new Vector3(160, 60, 1));
        // The listener captures go, so click receives the very button that was pressed.
        Build.Add<Button>(go).onClick.AddListener(() => click(go));
        return go;
    }

    // An NGUI button: a collider whose tap sends OnClick upwards to the dialog's script.
    static GameObject NguiBtn(string name, Transform parent)
    {
        GameObject go = Build.Obj(name, parent);
        Build.Box(go, new Vector3(160, 60, 1));
        Build.Add<UISprite>(go);
        return go;
    }

    static Image Img(string name, Transform parent) => Build.Add<Image>(Build.Obj(name, parent));

    /// <summary>
    /// Adds one clip of 0.5 s under the given name and makes it the default clip, so a Play() with
    /// no name plays it.
    /// </summary>
    static Animation Anim(GameObject go, string clip)
    {
        Animation a = Build.Add<Animation>(go);
        AnimationClip c = new AnimationClip { name = clip, length = 0.5f };
        a.AddClip(c, clip);
        a.clip = c;
        return a;
    }

    /// <summary>
    /// The root is built inactive and activated only after both lists are filled, so AudioPlayer's
    /// Awake sees them. A clip loops when its name is in loops: in BuildGame, "run", "bg1" and
    /// "bg2" loop and the other sounds do not.
    /// </summary>
    static AudioPlayer Audio(string[] sounds, string[] musics, params string[] loops)
    {
        GameObject go = Build.Root("AudioPlayer");
        AudioPlayer ap = Build.Add<AudioPlayer>(go);
        Func<string, AudioPlayer.AudioSet> set = n => new AudioPlayer.AudioSet { clip = Build.Clip(n), loop = Array.IndexOf(loops, n) >= 0 };
        ap.sounds = new List<AudioPlayer.AudioSet>(Array.ConvertAll(sounds, n => set(n)));
        ap.musics = new List<AudioPlayer.AudioSet>(Array.ConvertAll(musics, n => set(n)));
        go.SetActive(true);
        return ap;
    }

    /// <summary>
    /// The toggle's value is ignored, and each change calls ToggleValueChange. btns holds On first,
    /// then Off.
    /// </summary>
    static SoundButton SoundBtn(Transform parent)
    {
        GameObject go = Build.Obj("SoundBtn", parent);
        Toggle t = Build.Add<Toggle>(go);
        SoundButton sb = Build.Add<SoundButton>(go);
        sb.btns = new List<GameObject> { Build.Obj("On", go.transform), Build.Obj("Off", go.transform) };
        t.onValueChanged.AddListener(on => sb.ToggleValueChange());
        return sb;
    }

    static void MainCamera(GameObject go)
    {
        // The MainCamera tag is what Camera.main looks up.
        go.tag = "MainCamera";
        Build.Add<Camera>(go);
        Build.Add<AudioListener>(go);
    }

    /// <summary>
    /// The object is deactivated before the component is added, so the component's Awake waits
    /// until the dialog is first activated.
    /// </summary>
    static T Dlg<T>(string name, Transform parent) where T : Component
    {
        GameObject go = Build.Obj(name, parent);
        go.SetActive(false);
        return Build.Add<T>(go);
    }

    static T Confirm<T>(string name, Transform parent) where T : ConfirmDlg
    {
        T dlg = Dlg<T>(name, parent);
        Transform bg = Build.Obj("Background", dlg.transform).transform;
        Txt("Message", bg, name == "RateDlg" ? "Rate us?" : "Not enough gold. Watch a video for free gold?");
        // Both buttons call the same OnBtnClick, which receives the pressed button's GameObject;
        // the object's name is the only thing that differs between the two.
        Btn("ComfirmBtn", bg, dlg.OnBtnClick);
        Btn("CancelBtn", bg, dlg.OnBtnClick);
        return dlg;
    }

    // ---- scenes ----

    public static void BuildMenu()
    {
        // Global is built inactive and gets its cars, traffic prefabs and station before it wakes.
        GameObject g = Build.Root("Global");
        Global global = Build.Add<Global>(g);
        // Car01 has 3 lives and speeds from 25 to 60. Car02 has 4 lives and speeds from 30 to 70.
        global.myCars = new[] { CarSet("Car01", playerCars[0], 3, 25, 60), CarSet("Car02", playerCars[1], 4, 30, 70) };
        global.npcCarPrefabs = npcCars;
        global.checkStations = new[] { new Global.StationSet { station = station.transform, enabledDistance = -1 } };
        g.SetActive(true);

        // Clip names come from Global.AU_MAIN: click is the one sound and menuSound is the one
        // music, and menuSound loops.
        Audio(new[] { Global.AU_MAIN.click.ToString() }, new[] { Global.AU_MAIN.menuSound.ToString() }, Global.AU_MAIN.menuSound.ToString());

        GameObject init = Build.Root("InitTaltetix");
        Build.Add<InitTaltetix>(init);
        init.SetActive(true);

        GameObject cam = Build.Root("Main Camera");
        MainCamera(cam);
        Build.Add<UICamera>(cam);
        cam.SetActive(true);

        // The canvas stays inactive until the menu, the dialogs and their buttons are in place,
        // and is activated at the end.
        GameObject canvas = Build.Root("Canvas");
        Build.Add<Canvas>(canvas);
        Transform c = canvas.transform;

        GameObject menuGo = Build.Obj("MainMenu", c);
        MainMenu menu = Build.Add<MainMenu>(menuGo);
        SelectCarDlg select = Dlg<SelectCarDlg>("SelectCarDlg", c);
        FreeDlg free = Dlg<FreeDlg>("FreeDlg", c);
        NotEnoughGoldDlg notEnough = Confirm<NotEnoughGoldDlg>("NotEnoughGoldDlg", c);
        RateDlg rate = Confirm<RateDlg>("RateDlg", c);
        HelpDlg help = Dlg<HelpDlg>("HelpDlg", c);
        RankDlg rank = Dlg<RankDlg>("RankDlg", c);
        Loading loading = Dlg<Loading>("Loading", c);

        Transform m = menuGo.transform;
        // The menu's PlayBtn also gets a one-clip Animation named biu.
        Anim(Btn("PlayBtn", m, menu.BtnOnClick), "biu");
        Btn("MoreBtn", m, menu.BtnOnClick);
        // Rank and Help hide the menu before showing their dialog, while Rate shows its dialog on
        // the menu without hiding it.
        Btn("RankBtn", m, b => { menu.Hide(); rank.Show(); });
        Btn("HelpBtn", m, b => { menu.Hide(); help.Show(); });
        Btn("RateBtn", m, b => rate.ShowOn(menuGo));
        SoundBtn(m);
        GameObject promo = Build.Obj("Promotion", m);
        Build.Box(promo, new Vector3(200, 200, 1));
        Build.Add<PromotionView>(promo).image = Build.Add<RawImage>(promo);

        Transform s = select.transform;
        Txt("Title", s, "Select car");
        select.goldTxt = Txt("Gold", s, "0");
        // The select dialog's PlayBtn goes through the Loading dialog to the Game scene.
        Btn("PlayBtn", s, b => loading.Load("Game"));
        Btn("FreeBtn", s, b => free.Show());
        Btn("GoldBtn", s, b => notEnough.Show());
        Btn("BackBtn", s, b => { select.Hide(); menu.Show(); });

        Txt("Title", free.transform, "Free gold");
        NguiBtn("WatchBtn", free.transform);
        NguiBtn("RateBtn", free.transform);
        NguiBtn("backBtn", free.transform);

        Txt("Text", help.transform, "Tilt to steer, hold nitro to speed up, dodge the traffic.");
        NguiBtn("backBtn", help.transform);

        NguiBtn("backBtn", rank.transform);
        // The ranking list is DragPanel / ItemLayer, holding Global.MAX_RANK_SIZE rows named
        // Item00, Item01 and so on (i.ToString("00") turns 7 into "07"). Each row has idx,
        // namefield and score labels, and the container is set to 600 x 60 items going down.
        Transform layer = Build.Obj("ItemLayer", Build.Obj("DragPanel", rank.transform).transform).transform;
        IceItemContainer container = Build.Add<IceItemContainer>(layer.gameObject);
        container.ItemSize = new Vector2(600, 60);
        container.dir = CommonEnum.DIR.DOWN;
        for (int i = 0; i < Global.MAX_RANK_SIZE; i++)
        {
            Transform row = Build.Obj("Item" + i.ToString("00"), layer).transform;
            foreach (string n in new[] { "idx", "namefield", "score" }) Build.Add<UILabel>(Build.Obj(n, row));
        }

        loading.num = Txt("num", loading.transform, "0%");

        canvas.SetActive(true);
    }

    /// <summary>
    /// Builds the game scene one root at a time, each kept inactive while it is filled: audio,
    /// weather, road, police car, the camera with Game, the GUI, then the two test helpers.
    /// </summary>
    public static void BuildGame()
    {
        // The sounds are the Global.AU_GAME names that don't start with "bg", and bg1 and bg2 are
        // the musics.
        Audio(Array.FindAll(Enum.GetNames(typeof(Global.AU_GAME)), n => !n.StartsWith("bg")), new[] { "bg1", "bg2" }, "run", "bg1", "bg2");

        GameObject weather = Build.Root("Weather");
        // Sunny and Rain reach game.weather in this order.
        Transform[] weathers = { Build.Obj("Sunny", weather.transform).transform, Build.Obj("Rain", weather.transform).transform };
        weather.SetActive(true);

        GameObject sceneGo = Build.Root("GameScene");
        GameScene scene = Build.Add<GameScene>(sceneGo);
        // Eight segments sit 100 apart, at z 0, 100 ... 700, and roadLength 100 matches that
        // spacing.
        scene.roads = new Transform[8];
        for (int i = 0; i < scene.roads.Length; i++)
        {
            GameObject road = Build.Obj("Road" + i, sceneGo.transform, 0, 0, i * 100);
            Mesh(road, "Road");
            scene.roads[i] = road.transform;
        }
        scene.roadLength = 100;
        sceneGo.SetActive(true);

        GameObject police = Build.Root("PoliceCar");
        // The police car starts 1000 behind the origin.
        police.transform.position = new Vector3(0, 0, -1000);
        Mesh(police, "PoliceCar");
        Build.Box(police, new Vector3(2f, 1.5f, 4.5f)).center = new Vector3(0, 0.75f, 0);
        Lights(police);
        AudioSource siren = Build.Add<AudioSource>(police);
        siren.clip = Build.Clip("siren");
        siren.loop = true;
        // The siren loops but does not start on its own.
        siren.playOnAwake = false;
        police.SetActive(true);

        GameObject cam = Build.Root("Main Camera");
        cam.transform.position = new Vector3(0, 5, -7);
        MainCamera(cam);
        Game game = Build.Add<Game>(cam);
        // The camera starts at (0, 5, -7). The camera set has angle (10, 0, 0), height 3, and
        // normal and nitro distances of 7 and 8.
        game.cameraSet = new Game.CameraSet { angle = new Vector3(10, 0, 0), height = 3, normalDistance = 7, nitroDistance = 8 };
        game.policeCar = police.transform;
        game.weather = weathers;
        cam.SetActive(true);

        // The GUI root stays inactive until the whole canvas and its dialogs are built.
        GameObject gui = Build.Root("GameGUI");
        GameObject canvas = Build.Obj("Canvas", gui.transform);
        Build.Add<Canvas>(canvas);
        Transform c = canvas.transform;
        GameUI ui = Build.Add<GameUI>(canvas);
        ui.scoreTxt = Txt("Score", c, "0");
        ui.goldTxt = Txt("Gold", c, "0");
        ui.timeTxt = Txt("Time", c, "00:00.00");
        ui.speedTxt = Txt("Speed", c, "0");
        ui.lifeText = Txt("Life", c, "0");
        ui.accSprite = Img("AccBar", c);
        ui.fuelBar = Img("FuelBar", c);
        ui.stationBar = Build.Add<Slider>(Build.Obj("StationBar", c));
        GameObject nitro = Build.Obj("NitroBar", c);
        Build.Add<Slider>(nitro);
        Build.Add<CanvasRenderer>(nitro);
        Anim(nitro, "nitroFull");
        ui.addScore = Txt("AddScore", c, "+0").transform;
        ui.dieEffect = Img("DieEffect", c).gameObject;
        ui.hitRoadSideEffect = Build.Obj("HitRoadSide", c);
        Build.Add<UISprite>(Build.Obj("Blood", ui.hitRoadSideEffect.transform));
        ui.highSpeedTipObj = Build.Obj("HighSpeedTip", c);
        ui.highScoreSpeedTimeTxt = Txt("Time", ui.highSpeedTipObj.transform, "0s");
        ui.comboTipObj = Build.Obj("ComboTip", c);
        ui.comboTxt = Txt("Combo", ui.comboTipObj.transform, "x0");
        ui.comboBar = Img("ComboBar", ui.comboTipObj.transform);
        // The Magnet, God and Attention images each get their clip and start hidden, and SpeedUp
        // starts hidden too.
        Anim(Img("Magnet", c).gameObject, "flash").gameObject.SetActive(false);
        Anim(Img("God", c).gameObject, "flash").gameObject.SetActive(false);
        Anim(Img("Attention", c).gameObject, "attention").gameObject.SetActive(false);
        Img("SpeedUp", c).gameObject.SetActive(false);

        // Nitro and brake are held down in the game; here a tap holds them and the next tap lets go.
        Toggle nitroBtn = Build.Add<Toggle>(Build.Obj("NitroBtn", c));
        nitroBtn.isOn = false;
        // Turning the toggle on calls nitroPress and turning it off calls nitroRelease.
        nitroBtn.onValueChanged.AddListener(on => { if (on) ui.nitroPress(); else ui.nitroRelease(); });
        Toggle brakeBtn = Build.Add<Toggle>(Build.Obj("BrakeBtn", c));
        brakeBtn.isOn = false;
        brakeBtn.onValueChanged.AddListener(on => { if (on) ui.brakePress(); else ui.brakeRelease(); });
        Btn("PauseBtn", c, b => ui.OnClickPause());
        SoundBtn(c);

        CountDownShow count = Dlg<CountDownShow>("CountDown", c);
        count.tapToGo = Txt("TapToGo", count.transform, "tap to go").transform;
        count.nums = new List<GameObject>();
        // The countdown objects go into nums in the order 3, 2, 1, Go.
        foreach (string n in new[] { "3", "2", "1", "Go" }) count.nums.Add(Txt(n, count.transform, n).gameObject);

        Transform dlg = Build.Obj("GameDlg", c).transform;
        GameObject over = Build.Obj("OverDlg", dlg);
        Txt("Title", over.transform, "Game over");
        // Restart hides the game-over dialog first, then calls Game.Instance.RestartGame.
        Btn("RestartBtn", over.transform, b => { over.SetActive(false); Game.Instance.RestartGame(); });
        over.SetActive(false);
        gui.SetActive(true);

        GameObject keys = Build.Root("KeyTest");
        Build.Add<KeyTest>(keys);
        keys.SetActive(true);

        GameObject gold = Build.Root("GoldTest");
        // The amount is copied while the scene is built, so changing GoldTestAmount afterwards
        // only affects the next load.
        Build.Add<GoldTest>(gold).goldTest = GoldTestAmount;
        gold.SetActive(true);
    }
}
