// The samples program's scenes: "Samples", one object per utility component, and "SampleLevel", the small level
// that the AsyncLoader button loads. Plain calls with no component (CircleQueue, LocalDB, Effects, TouchLine,
// NorvaDexCore, MsgFacade...) are played by the tests on this scene and its Resources.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class SampleScenes
{
    /// <summary>
    /// Register creates these asset objects for BuildSamples. Cube and sphere become ObjGenerator's
    /// prefabs, and atlas and font are used through their UIAtlas and UIFont.
    /// </summary>
    static GameObject cube, sphere, atlas, font;

    /// <summary>
    /// Creates the Resources and prefab objects inside Host.AssetScope, then registers the two
    /// scene builders by name.
    /// </summary>
    public static void Register()
    {
        using (Host.AssetScope())
        {
            GameObject coin = new GameObject("E_COIN");
            Build.Add<Renderer>(coin).sharedMaterial = Build.Mat("Coin");
            Host.RegisterResource("Effects/E_COIN", coin);
            GameObject seg = new GameObject("LineSegObj");
            Build.Add<LineRenderer>(seg).sharedMaterial = Build.Mat("Line");
            Host.RegisterResource("TouchLine/LineSegObj", seg);
            cube = new GameObject("Cube");
            sphere = new GameObject("Sphere");
            atlas = new GameObject("SampleAtlas");
            Build.Add<UIAtlas>(atlas);
            font = new GameObject("SampleFont");
            Build.Add<UIFont>(font);
        }
        Host.RegisterScene("Samples", BuildSamples);
        Host.RegisterScene("SampleLevel", BuildLevel);
    }

    public static void BuildSamples()
    {
        // RotateAndZoom keeps the camera's z at -distance (2..10, the scroll wheel zooms).
        GameObject cam = Build.Root("Main Camera");
        cam.tag = "MainCamera";
        Build.Add<Camera>(cam);
        // At z -10 the camera starts at the far end of that range.
        cam.transform.position = new Vector3(0, 0, -10);
        cam.SetActive(true);

        // Timers: IceTimer.instance and DelayInvoke.delayDo find these hosts.
        GameObject timers = Build.Root("Timers");
        Build.Add<IceTimer>(Build.Obj("IceTimer", timers.transform));
        Build.Add<DelayInvoke>(Build.Obj("DelayInvoke", timers.transform));
        timers.SetActive(true);

        // A row of items that the container chains and lays out downwards.
        GameObject items = Build.Root("Items");
        // The root sits at (-6, 3, 5), and its five children Item0 to Item4 are laid out in 2 x 1
        // cells.
        items.transform.position = new Vector3(-6, 3, 5);
        for (int i = 0; i < 5; i++) Build.Obj("Item" + i, items.transform);
        IceItemContainer container = Build.Add<IceItemContainer>(items);
        container.ItemSize = new Vector2(2, 1);
        container.dir = CommonEnum.DIR.DOWN;
        items.SetActive(true);

        // AudioPlayer (its Awake makes Sound/<clip> and Music/<clip>); IceSoundManager with two channels
        // that the scene holds and "ui", which it creates.
        GameObject audio = Build.Root("Audio");
        AudioPlayer player = Build.Add<AudioPlayer>(Build.Obj("AudioPlayer", audio.transform));
        // The sound indices are 0 click, 1 coin and 2 engine (looping); the music indices are 0
        // bgm and 1 menu. So PlaySound0 plays click, while PlaySoundCoin reaches index 1 by name.
        player.sounds = new List<AudioPlayer.AudioSet> { Set("click", false), Set("coin", false), Set("engine", true) };
        player.musics = new List<AudioPlayer.AudioSet> { Set("bgm", true), Set("menu", true) };
        GameObject manager = Build.Obj("SoundManager", audio.transform);
        // The bgm channel holds bgm and boss and auto-plays index 0, which is bgm. The sfx channel
        // passes null, so IceAudio keeps its own autoPlayList.
        Channel(manager, "bgm", new[] { 0 }, "bgm", "boss");
        Channel(manager, "sfx", null, "click", "coin", "explode");
        // The channel names in order are bgm, sfx and ui; only the first two have objects in the
        // scene.
        Build.Add<IceSoundManager>(manager).channels = new List<string> { "bgm", "sfx", "ui" };
        audio.SetActive(true);

        // Motion. The camera ray through the screen centre hits AutoRotate's box (mouse flick).
        GameObject motion = Build.Root("Motion");
        GameObject rotObj = Build.Obj("AutoRotate", motion.transform);
        AutoRotate rot = Build.Add<AutoRotate>(rotObj);
        rot.mouseEnabled = true;
        rot.rotateAngle = Vector3.up;
        rot.rotateSpeed = new Vector3(1, 30, 1);
        // FixedAxis is a child of AutoRotate, 1 above it, with fixY set.
        Build.Add<FixedAxis>(Build.Obj("FixedAxis", rotObj.transform, 0, 1, 0)).fixY = true;
        AutoBalloon balloon = Build.Add<AutoBalloon>(Build.Obj("AutoBalloon", motion.transform, -3, 0, 5));
        // The balloon's scale range runs from 1 to 2 on every axis.
        balloon.MinScale = Vector3.one;
        balloon.MaxScale = new Vector3(2, 2, 2);
        AutoSpring spring = Build.Add<AutoSpring>(Build.Obj("AutoSpring", motion.transform, 3, 0, 0));
        // The spring's range runs from y 0 to y 1 at x 3, and the spring is placed at its minimum.
        spring.MinPosition = new Vector3(3, 0, 0);
        spring.MaxPosition = new Vector3(3, 1, 0);
        GameObject hide = Build.Obj("AutoHide", motion.transform, 0, -2, 5);
        Build.Add<AutoHide>(hide).delayHideTime = 2;
        Build.Add<RotateAndZoom>(Build.Obj("RotateAndZoom", motion.transform, 0, 0, 10));
        ElasticRotateBoard board = Build.Add<ElasticRotateBoard>(Build.Obj("ElasticRotateBoard", motion.transform, 6, 0, 10));
        board.senseDir = new Vector3(1, 1, 0);
        board.mouseMomentum = 0.1f;
        // The board's rotation limits are -30 to 30 on every axis.
        board.minRotateAngle = new Vector3(-30, -30, -30);
        board.maxRotateAngle = new Vector3(30, 30, 30);
        board.easeDuration = 0.5f;
        DragRotate drag = Build.Add<DragRotate>(Build.Obj("DragRotate", motion.transform, -6, 0, 10));
        drag.minAngularSpeed = 1;
        Build.Add<MoveSample>(Build.Obj("MoveSample", motion.transform, -4, 2, 10));
        Build.Add<RotateSample>(Build.Obj("RotateSample", motion.transform, 4, 2, 10));
        GameObject genObj = Build.Obj("ObjGenerator", motion.transform, 0, 0, 30);
        Build.Box(genObj, new Vector3(4, 1, 4), true);
        ObjGenerator gen = Build.Add<ObjGenerator>(genObj);
        // These ranges are passed as Vector2 (min, max): a count from 1 to 4 and an interval from
        // 1 to 2. ObjParent is the generator's own trigger-box object.
        gen.RandomNumRange = new Vector2(1, 4);
        gen.IntervalTimeRange = new Vector2(1, 2);
        gen.ObjParent = genObj.transform;
        gen.Prefebs = new List<GameObject> { cube, sphere };
        motion.SetActive(true);

        // Display.
        GameObject display = Build.Root("Display");
        GameObject strip = Build.Obj("AnimateTexture", display.transform, 0, 0, 50);
        Build.Add<Renderer>(strip).sharedMaterial = Build.Mat("Strip");
        Build.Add<AnimateTexture>(strip);
        AutoAjustSize size = Build.Add<AutoAjustSize>(Build.Obj("AutoAjustSize", display.transform, 2, 0, 50));
        size.AjustType = AutoAjustSize.AutoAJustType.Both;
        // The sizer uses a 1920 x 1080 reference in both directions and starts from scale 1.
        size.RelativeResolution = new Vector2(1920, 1080);
        size.originScale = Vector3.one;
        GameObject fontRoot = Build.Obj("ChangeFont", display.transform);
        ChangeFont change = Build.Add<ChangeFont>(fontRoot);
        // ChangeFont's root is its own object, and the Title and Body labels below are the Text it
        // holds.
        change.changeFontRoot = fontRoot.transform;
        change.newFont = new Font("SampleFont");
        Label(Build.Obj("Title", fontRoot.transform), "Samples", FontStyle.Bold);
        Label(Build.Obj("Body", fontRoot.transform), "one object per component", FontStyle.Italic);
        GameObject ui = Build.Obj("UpdateUISprite", display.transform);
        GameObject panel = Build.Obj("Panel", ui.transform);
        Build.Add<UIPanel>(panel);
        // The sprite has depth 1 and the label depth 2. UpdateUISprite works from the panel with a
        // depthAdd of 10.
        Build.Add<UISprite>(Build.Obj("Sprite", panel.transform)).depth = 1;
        UILabel label = Build.Add<UILabel>(Build.Obj("Label", panel.transform));
        label.text = "NGUI label";
        label.depth = 2;
        UpdateUISprite update = Build.Add<UpdateUISprite>(ui);
        update.atlas = atlas.GetComponent<UIAtlas>();
        update.font = font.GetComponent<UIFont>();
        update.root = panel.transform;
        update.depthAdd = 10;
        GameObject lit = Build.Obj("MeshLightmapSetting", display.transform, -2, 0, 50);
        Build.Add<Renderer>(lit);
        MeshLightmapSetting lightmap = Build.Add<MeshLightmapSetting>(lit);
        lightmap.lightmapIndex = 1;
        lightmap.lightmapScaleOffset = new Vector4(0.5f, 0.5f, 0.25f, 0);
        GameObject fps = Build.Obj("FPS", display.transform, 10, 10, 0);
        Build.Add<FPS>(fps);
        Build.Add<SampleInfo>(Build.Obj("SampleInfo", display.transform));
        display.SetActive(true);

        // The framework's MonoBehaviours (AsyncImageDownload makes its own host on first use).
        GameObject framework = Build.Root("Framework");
        Build.Add<IceBehaviour>(Build.Obj("IceBehaviour", framework.transform));
        AsyncLoader loader = Build.Add<AsyncLoader>(Build.Obj("AsyncLoader", framework.transform));
        framework.SetActive(true);

        // The inspector-wired UI: DragRotate's drag region (an Empty4Raycast with the EventTrigger that DragRotate
        // finds by name) and buttons calling the components' public methods.
        GameObject canvas = Build.Root("Canvas");
        Build.Add<Canvas>(canvas);
        GameObject region = Build.Obj("DragRegion", canvas.transform);
        Build.Add<Empty4Raycast>(region);
        Build.Add<EventTrigger>(region);
        Button(canvas, "ShowFPS", () => fps.SetActive(true));
        Button(canvas, "ShowAutoHide", () => hide.SetActive(true));
        Button(canvas, "RotateTo90", () => drag.RotateToEulerAngle(90));
        // Passes Reposition as a method group on the container built above.
        Button(canvas, "Reposition", container.Reposition);
        Button(canvas, "PlaySound0", () => player.playSound(0));
        Button(canvas, "PlaySoundCoin", () => player.playSound("coin"));
        Button(canvas, "PlayMusic0", () => player.playMusic(0));
        Button(canvas, "PlayMusicMenu", () => player.playMusic("menu"));
        Button(canvas, "AudioOff", () => player.updateAudioState(false));
        Button(canvas, "AudioOn", () => player.updateAudioState(true));
        Button(canvas, "HalfVolume", () => { player.setSoundVolume(0.5f); player.setMusicVolume(0.5f); });
        // SampleLevel is the second scene that Register adds.
        Button(canvas, "LoadLevel", () => loader.AsyncLoadLevel("SampleLevel"));
        canvas.SetActive(true);
    }

    public static void BuildLevel()
    {
        GameObject level = Build.Root("SampleLevel");
        Label(Build.Obj("Info", level.transform), "SampleLevel loaded", FontStyle.Normal);
        level.SetActive(true);
    }

    static AudioPlayer.AudioSet Set(string clip, bool loop) =>
        new AudioPlayer.AudioSet { clip = Build.Clip(clip), loop = loop };

    /// <summary>
    /// Adds a child named "[AudioPlayer:&lt;channel&gt;]" with the clips in the order given.
    /// autoPlay replaces autoPlayList only when it is not null.
    /// </summary>
    static void Channel(GameObject manager, string channel, int[] autoPlay, params string[] clips)
    {
        IceAudio a = Build.Add<IceAudio>(Build.Obj("[AudioPlayer:" + channel + "]", manager.transform));
        foreach (string c in clips) a.clips.Add(Build.Clip(c));
        if (autoPlay != null) a.autoPlayList = autoPlay;
    }

    static void Label(GameObject go, string text, FontStyle style)
    {
        Text t = Build.Add<Text>(go);
        t.text = text;
        t.fontStyle = style;
    }

    /// <summary>
    /// Adds a Button on a new child of the canvas, named after the action, with onClick as its
    /// listener.
    /// </summary>
    static void Button(GameObject canvas, string name, UnityEngine.Events.UnityAction onClick) =>
        Build.Add<Button>(Build.Obj(name, canvas.transform)).onClick.AddListener(onClick);
}
