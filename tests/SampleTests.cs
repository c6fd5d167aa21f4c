// The samples program: one test per feature on the "Samples" scene, then the rules these parts rest on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using NorvaDex.Core;
using NorvaDex.Utils;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SampleTests
{
    // The samples scene, with the project statics these parts keep across Host.Reset cleared.
    static void Fresh()
    {
        // Each test gets a new samples world, a new E_COIN pool, no core behaviour and an empty
        // mediator list, since these statics outlive a world reset.
        World.Fresh("samples");
        SafeObjPool<GameObject>.Init(Effects.E_COIN, 0, true);
        World.ResetStatics(typeof(NorvaDexCore), "_MainBehaviour", null);
        World.ResetStatics(typeof(MsgFacade), "mediators", new List<MsgMediator>());
    }

    static GameObject Go(string path) => GameObject.Find(path);
    static T Get<T>(string path) where T : Component => GameObject.Find(path).GetComponent<T>();
    static void Run(params string[] commands) { foreach (string c in commands) Program.Run(c); }

    /// <summary>
    /// Counts its Tick calls, as a target for IceBehaviour.Invoke.
    /// </summary>
    class Ticker : IceBehaviour { public int ticks; public void Tick() { ticks++; } }

    /// <summary>
    /// Records each message body and runs the message's action once per delivery, so a duplicate
    /// registration would show up as a second entry.
    /// </summary>
    class Mediator : MsgMediator
    {
        public List<object> got = new List<object>();
        public void handleMsg(MsgFacade.MsgType msgId, object body, Action action) { got.Add(body); action?.Invoke(); }
    }

    [Fact]
    public void TimerRunsItsRoundsThenCompletesAndDelayInvokeWaits()
    {
        Fresh();
        // The timer singleton is cleared and any timers destroyed first, so the instance name
        // counts only this test's timer.
        World.ResetStatics(typeof(IceTimer), "_instance", null); // as before any timer
        IceTimer.DestroyAll();
        int rounds = 0, done = 0, delayed = 0;
        // A 1-second interval over 3 rounds: rounds fire at 1, 2 and 3 seconds, and the complete
        // callback runs with the third.
        IceTimer.Start(1, 3, () => rounds++, () => done++);
        Assert.Equal("IceTimer (1 timers)", IceTimer.instance.name);
        DelayInvoke.delayDo(() => delayed++, 2);
        Host.Wait(1.9f);
        Assert.Equal((1, 0, 0), (rounds, done, delayed));
        Host.Wait(0.2f);
        // At 2.1 seconds the second round has fired and the 2-second DelayInvoke has run once.
        Assert.Equal((2, 1), (rounds, delayed));
        Host.Wait(1.5f);
        Assert.Equal((3, 1), (rounds, done));
        // At 3.6 seconds the timer is done and removed, and the instance name reports zero timers.
        Assert.Equal("IceTimer (0 timers)", IceTimer.instance.name);
    }

    [Fact]
    public void RepositionLaysTheItemsOutDownwards()
    {
        Fresh();
        Run("tap /Canvas/Reposition");
        Assert.Equal(new Vector3(0, 0, 0), Go("/Items/Item0").transform.localPosition);
        // Items are placed one unit apart going down, so Item4, the fifth, ends at y -4.
        Assert.Equal(new Vector3(0, -4, 0), Go("/Items/Item4").transform.localPosition);
        Assert.Equal(5, Get<IceItemContainer>("/Items").MoveItem.Count);
    }

    [Fact]
    public void AudioPlayerPlaysByIdAndNameMutesAndSetsVolumes()
    {
        Fresh();
        AudioSource engine = Get<AudioSource>("/Audio/AudioPlayer/Sound/engine");
        // Sound 2 is a loop; the later taps play other sounds and music, and only the last music
        // started, menu, is still playing.
        AudioPlayer.instance.playSound(2); // a loop, then five other sounds
        Run("tap /Canvas/PlaySound0", "tap /Canvas/PlaySound0", "tap /Canvas/PlaySound0", "tap /Canvas/PlaySound0");
        Run("tap /Canvas/PlaySound0", "tap /Canvas/PlaySoundCoin", "tap /Canvas/PlayMusic0", "tap /Canvas/PlayMusicMenu");
        AudioSource click = Get<AudioSource>("/Audio/AudioPlayer/Sound/click");
        AudioSource bgm = Get<AudioSource>("/Audio/AudioPlayer/Music/bgm");
        AudioSource menu = Get<AudioSource>("/Audio/AudioPlayer/Music/menu");
        Assert.True(click.isPlaying && Get<AudioSource>("/Audio/AudioPlayer/Sound/coin").isPlaying && menu.isPlaying);
        Assert.False(bgm.isPlaying);
        Run("tap /Canvas/AudioOff", "tap /Canvas/PlaySound0", "tap /Canvas/PlayMusic0");
        Assert.False(click.isPlaying || menu.isPlaying || bgm.isPlaying);
        // Turning audio off stops new sounds and music and mutes the looping engine, which is why
        // it plays unmuted again once audio is back on.
        Assert.True(engine.mute);
        Run("tap /Canvas/AudioOn", "tap /Canvas/HalfVolume");
        Assert.True(bgm.isPlaying && engine.isPlaying && !engine.mute);
        Assert.Equal(0.5f, click.volume);
        AudioPlayer player = AudioPlayer.instance;
        AudioSource made = player.createSoundSource(Go("/Motion").transform, 2, 0.5f, 0.8f, click.clip, true, true);
        // The created source is fully 3D, starts at volume 0.4 and is playing.
        Assert.Equal((1f, 0.4f, true), (made.spatialBlend, made.volume, made.isPlaying));
        player.setSoundVolume(0.3f);
        // After setSoundVolume(0.3) the created source's volume is 0.15, checked to three
        // decimals.
        Assert.Equal(0.15f, made.volume, 3);

        GameObject other = new GameObject("Other");
        // The sound list is assigned while the object is inactive, so it is in place before
        // activation; the first entry has no clip, so name lookup must step over an empty entry.
        other.SetActive(false);
        AudioPlayer named = other.AddComponent<AudioPlayer>();
        named.sounds = new List<AudioPlayer.AudioSet> { new AudioPlayer.AudioSet(), Set("a"), Set("b") }; // the first has no clip
        named.musics = new List<AudioPlayer.AudioSet>();
        other.SetActive(true);
        named.playSound("b");
        // Playing by name starts only the matching source under /Other/Sound, not the other named
        // one.
        Assert.Equal((false, true), (Get<AudioSource>("/Other/Sound/a").isPlaying, Get<AudioSource>("/Other/Sound/b").isPlaying));
    }

    static AudioPlayer.AudioSet Set(string clip) => new AudioPlayer.AudioSet { clip = Build.Clip(clip) };

    [Fact]
    public void SoundManagerChannelsPlayByIdSoundOffAndDrop()
    {
        Fresh();
        IceSoundManager m = Get<IceSoundManager>("/Audio/SoundManager");
        // Each channel gets its own child player named after the channel, such as
        // [AudioPlayer:ui].
        Assert.NotNull(Go("/Audio/SoundManager/[AudioPlayer:ui]"));
        Assert.True(m.GetAudioSource(0, "bgm").isPlaying);
        AudioSource coin = m.Play("sfx", 1);
        Assert.Same(coin, m.GetAudioSource(1, "sfx"));
        Assert.Equal("coin", coin.clip.name);
        // Turning a channel off stops its playing sources, and turning it back on restarts them;
        // with the extra false argument the coin source is playing again too.
        m.SetChannelSoundOff("sfx", true);
        Assert.False(coin.isPlaying);
        Assert.True(m.GetChannelSoundOff("sfx"));
        m.SetChannelSoundOff("sfx", false);
        Assert.True(coin.isPlaying);
        m.SetChannelSoundOff("sfx", true);
        m.SetChannelSoundOff("sfx", false, false);
        Assert.True(coin.isPlaying);
        // A null channel name gives null instead of a source.
        Assert.Null(m.GetAudioSource(0, null));
        m.channels.Remove("ui");
        // After the ui channel is removed, InitAudioPlayers drops its player, and it is gone one
        // frame later.
        m.InitAudioPlayers();
        Host.Frames(1);
        Assert.Null(Go("/Audio/SoundManager/[AudioPlayer:ui]"));
        Assert.Null(m.GetAudioPlayer("ui"));
    }

    [Fact]
    public void MotionComponentsMoveOnTheirOwn()
    {
        Fresh();
        Transform balloon = Go("/Motion/AutoBalloon").transform, spring = Go("/Motion/AutoSpring").transform;
        Host.Wait(0.5f);
        // The balloon's scale is above 1.5 at 0.5 seconds and back under 1.5 at 1 second.
        Assert.True(balloon.localScale.x > 1.5f);
        Assert.Equal(1, spring.localPosition.y, 1);
        Host.Wait(0.5f);
        // At 1 second AutoRotate has reached about 31 degrees on y, while its FixedAxis child
        // keeps y at 0.
        Assert.Equal(31, Go("/Motion/AutoRotate").transform.eulerAngles.y, 1);
        Assert.Equal(0, Go("/Motion/AutoRotate/FixedAxis").transform.eulerAngles.y, 3);
        Assert.True(balloon.localScale.x < 1.5f);
        // MoveSample is at x -2 after 1 second and -4 after 2, which is 2 units per second.
        Assert.Equal(-2, Go("/Motion/MoveSample").transform.position.x, 1);
        Assert.True(Go("/Motion/RotateSample").transform.eulerAngles.x > 80);
        Assert.InRange(Go("/Motion/RotateAndZoom").transform.eulerAngles.y, 300, 340);
        Host.Wait(1);
        Assert.Equal(-4, Go("/Motion/MoveSample").transform.position.x, 1);
        // AutoHide has hidden itself by 2 seconds, and the button shows it again.
        Assert.Null(Go("/Motion/AutoHide"));
        Run("tap /Canvas/ShowAutoHide");
        Assert.NotNull(Go("/Motion/AutoHide"));
        Bounds box = Get<BoxCollider>("/Motion/ObjGenerator").bounds;
        Transform gen = Go("/Motion/ObjGenerator").transform;
        Assert.True(gen.childCount > 1);
        // Every object the generator made lies inside its box collider's bounds.
        foreach (Transform made in gen) Assert.True(box.Contains(made.position));
    }

    [Fact]
    public void PointerDrivesZoomBoardAndDragRotate()
    {
        Fresh();
        Transform cam = Camera.main.transform, board = Go("/Motion/ElasticRotateBoard").transform;
        Transform drag = Go("/Motion/DragRotate").transform;
        Assert.Equal(-2, cam.position.z);
        Run("axis Mouse ScrollWheel -0.3", "frames 1");
        // A scroll of -0.3 moves the camera from z -2 to z -5.
        Assert.Equal(-5, cam.position.z, 3);
        // Dragging from the screen centre to the corner tilts the board to 30 degrees; after
        // release it eases back and is flat again within a second.
        Run("mouse 640 360", "down", "frames 5", "mouse 0 0", "frames 1");
        Assert.Equal(30, board.eulerAngles.x, 1);
        Run("up", "frames 3");
        Assert.InRange(board.eulerAngles.x, 1, 29); // eased back
        Run("wait 1");
        Assert.Equal(Vector3.zero, board.eulerAngles);
        Run("drag /Canvas/DragRegion -100 0");
        // A 100-pixel drag to the left gives the body a y spin of about 15.7.
        Assert.Equal(15.7f, Get<Rigidbody>("/Motion/DragRotate").angularVelocity.y, 1);
        Run("tap /Canvas/RotateTo90", "wait 1");
        Assert.Equal(90, drag.eulerAngles.y, 1);
    }

    [Fact]
    public void DisplayComponentsApplyTheirSettings()
    {
        Fresh();
        Material strip = Get<Renderer>("/Display/AnimateTexture").sharedMaterial;
        var offsets = new HashSet<float>();
        for (int i = 0; i < 4; i++) { Host.Frames(1); offsets.Add(strip.GetTextureOffset("_MainTex").x); }
        // The texture offset steps by a quarter each frame, so four frames show all four cells of
        // the strip.
        Assert.Equal(new HashSet<float> { 0, 0.25f, 0.5f, 0.75f }, offsets);
        Run("show /Display/AnimateTexture");
        Assert.Same(strip, Get<Renderer>("/Display/AnimateTexture").sharedMaterial); // show only reads
        Assert.Equal(2 / 3f, Go("/Display/AutoAjustSize").transform.localScale.x, 3);
        // AutoAjustSize sets a 2/3 scale and then disables itself.
        Assert.False(Get<AutoAjustSize>("/Display/AutoAjustSize").enabled);
        Text title = Get<Text>("/Display/ChangeFont/Title");
        Assert.Equal(("SampleFont", FontStyle.Normal), (title.font.name, title.fontStyle));
        Assert.Equal((11, "SampleAtlas"), (Get<UISprite>("/Display/UpdateUISprite/Panel/Sprite").depth,
            Get<UISprite>("/Display/UpdateUISprite/Panel/Sprite").atlas.name));
        Assert.Equal(12, Get<UILabel>("/Display/UpdateUISprite/Panel/Label").depth);
        // The child count of 2 is reported as a warning in the log.
        Assert.Contains("Warning: child count, 2", Host.Log);
        Assert.Equal(1, Get<Renderer>("/Display/MeshLightmapSetting").lightmapIndex);
        // MeshLightmapSetting sets lightmap index 1 and then removes itself from the object.
        Assert.Null(Get<MeshLightmapSetting>("/Display/MeshLightmapSetting"));
        Assert.Null(Go("/Display/FPS"));
        // The FPS display appears only after the button, and its OnGUI draws a 30.00 readout and a
        // link button that opens a URL.
        Run("tap /Canvas/ShowFPS", "wait 1", "gui http://itween.pixelplacement.com");
        Assert.Contains("Button: 30.00 / ", string.Join("|", Host.GuiDrawn));
        Assert.Contains("OpenURL: http://itween.pixelplacement.com", Host.Log);
        // An Empty4Raycast graphic makes no vertices, so it can take raycasts without drawing
        // anything.
        Assert.Equal(0, new GameObject("raycast").AddComponent<NoMesh>().Fill());
    }

    class NoMesh : UnityEngine.UI.Empty4Raycast
    {
        /// <summary>
        /// OnPopulateMesh is protected, so this subclass calls it and returns the vertex count it
        /// produced.
        /// </summary>
        public int Fill() { var vh = new VertexHelper(); OnPopulateMesh(vh); return vh.currentVertCount; }
    }

    [Fact]
    public void CoinEffectRisesThenGoesBackToThePool()
    {
        Fresh();
        Effects.Show(Effects.E_COIN, new Vector3(1, 0, 0));
        GameObject coin = Go("/E_COIN(Clone)");
        Host.Wait(0.6f);
        // In 0.6 seconds the coin moves from (1, 0, 0) to (1, 3, 1) and is then deactivated.
        Assert.Equal(new Vector3(1, 3, 1), coin.transform.position);
        Assert.False(coin.activeSelf);
        Effects.Show(Effects.E_COIN, Vector3.zero);
        // The next Show reuses the same deactivated object from the pool and makes no new one.
        Assert.Same(coin, Go("/E_COIN(Clone)"));
    }

    [Fact]
    public void TouchLineStrokeMakesSegmentsAndAPolygon()
    {
        Fresh();
        var line = new TouchLine();
        line.InitTouchLine();
        // The points trace a square from (540, 260) to (740, 460) back to its start, then go on to
        // (600, 260); six points give five segments, and the end past the start closes the shape.
        float[] xy = { 540, 260, 740, 260, 740, 460, 540, 460, 540, 260, 600, 260 };
        for (int i = 0; i < xy.Length; i += 2) { Host.SetMouse(xy[i], xy[i + 1]); line.GenerateTouchLine(); }
        Assert.Equal(5, Go("/lineParent").transform.childCount);
        Assert.True(line.IsLinesClosed());
        Camera cam = Camera.main;
        Assert.True(line.IsPointInPolygon(cam.ScreenToWorldPoint(new Vector3(640, 360, 5))));
        Assert.False(line.IsPointInPolygon(cam.ScreenToWorldPoint(new Vector3(100, 360, 5))));
        Assert.True(line.IsBoundsInPolygon(new Bounds(cam.ScreenToWorldPoint(new Vector3(640, 360, 5)), Vector3.one)));
        // A unit box at the centre fits inside the square, while a box nine times larger does not.
        Assert.False(line.IsBoundsInPolygon(new Bounds(cam.ScreenToWorldPoint(new Vector3(640, 360, 5)), Vector3.one * 9)));

        line.ReleaseLineParams(true);
        // In straight-line mode the first point is set by hand, and after a frame only one segment
        // is left from the start to the latest point.
        line.SetStraightLine(true);
        for (int i = 0; i < 6; i += 2)
        {
            Host.SetMouse(xy[i], xy[i + 1]);
            if (i == 0) line.SetFirstTouchPoint(line.GetScreenToWorldPoint());
            line.GenerateTouchLine();
        }
        Host.Frames(1);
        Assert.Equal(1, Go("/lineParent").transform.childCount);
        Assert.Single(line.lineRenderList);
    }

    [Fact]
    public void FrameworkInvokesFindsMessagesAndLoads()
    {
        Fresh();
        // Only the item container has IItemLayer, and adding Tickers does not change the count.
        Assert.Single(IceBehaviour.FindObjectsOfInterface<IItemLayer>());
        Ticker ticker = Go("/Items").AddComponent<Ticker>(), other = Go("/Framework/IceBehaviour").AddComponent<Ticker>();
        Assert.Same(Get<IceItemContainer>("/Items"), ticker.GetInterfaceComponent<IItemLayer>());
        Assert.Single(IceBehaviour.FindObjectsOfInterface<IItemLayer>());
        ticker.Invoke(other.Tick, 0.5f);
        Host.Wait(0.6f);
        Assert.Equal((1, 0), (ticker.ticks, other.ticks));

        var mediator = new Mediator();
        MsgFacade.registorMediator(mediator);
        // Registering the same mediator twice still delivers each message once, and after removal
        // nothing more arrives.
        MsgFacade.registorMediator(mediator);
        int acted = 0;
        MsgFacade.sendMsg(MsgFacade.MsgType.UpdatePromotionUrl, "url", () => acted++);
        Assert.Equal((1, 1), (mediator.got.Count, acted));
        MsgFacade.removeMediator(mediator);
        MsgFacade.sendMsg(MsgFacade.MsgType.UpdatePromotionUrl, "url", null);
        Assert.Single(mediator.got);

        AsyncLoader loader = Get<AsyncLoader>("/Framework/AsyncLoader");
        Run("tap /Canvas/LoadLevel");
        AsyncOperation op = loader.async;
        // Right after the tap the load is still running; within ten frames it is done with
        // progress 1 and the new level's text is set.
        Assert.True(!op.isDone && op.progress < 1);
        Host.Frames(10);
        Assert.True(op.isDone);
        Assert.Equal(1, op.progress);
        Assert.Equal("SampleLevel loaded", Get<Text>("/SampleLevel/Info").text);
    }

    // ---- the rules these parts rest on ----

    [Fact]
    public void TimerPauseKeepsTheTimeLeftAndResetStopsUntilStarted()
    {
        // Time spent paused does not count: 0.5 seconds before the pause plus 0.4 after it is
        // short of the 1-second interval, and the next 0.2 brings it past.
        Fresh();
        int paused = 0, reset = 0;
        TimerObj p = IceTimer.Start(1, 1, () => paused++);
        Host.Wait(0.5f);
        IceTimer.Pause(p);
        Host.Wait(2);
        IceTimer.Resume(p);
        Host.Wait(0.4f);
        Assert.Equal(0, paused);
        Host.Wait(0.2f);
        Assert.Equal(1, paused);

        TimerObj r = IceTimer.Start(1, 2, () => reset++);
        Host.Wait(1.1f);
        // Reset keeps the callbacks already made and sets curRound to 1, and the timer stays idle
        // until Start is called on it again.
        IceTimer.Reset(r);
        Assert.Equal((1, 1), (reset, r.curRound));
        Host.Wait(2);
        Assert.Equal(1, reset);
        r.Start();
        Host.Wait(2.1f);
        // After the restart both of the timer's 2 rounds fire, taking the count from 1 to 3.
        Assert.Equal(3, reset);
    }

    [Fact]
    public void ForceCompleteNeedsOnComplete_StopsAKeptTimer_ZeroLoopsCompleteAtOnce()
    {
        Fresh();
        int updates = 0, done = 0;
        // Without an onComplete callback ForceComplete leaves the timer in place, and the instance
        // still counts one timer.
        IceTimer.ForceComplete(IceTimer.Start(5, 1, () => updates++));
        Assert.Equal("IceTimer (1 timers)", IceTimer.instance.name);
        IceTimer.ForceComplete(IceTimer.Start(5, 1, null, () => done++));
        Assert.Equal((1, "IceTimer (1 timers)"), (done, IceTimer.instance.name));
        // With zero loops the timer completes on the next frame and never calls its update.
        IceTimer.Start(5, 0, () => updates++, () => done++);
        Host.Frames(1);
        Assert.Equal((0, 2), (updates, done));
        // A timer started with the last argument false is kept yet stopped after ForceComplete:
        // its onComplete runs and no updates follow.
        IceTimer.ForceComplete(IceTimer.Start(1, 1, () => updates++, () => done++, false)); // kept, yet stopped
        Host.Wait(3);
        Assert.Equal((0, 3), (updates, done));
    }

    [Fact]
    public void ChainMovesHeadToTailTailToHeadAndDestroysAll()
    {
        Fresh();
        IceItemContainer c = Get<IceItemContainer>("/Items");
        c.dir = CommonEnum.DIR.RIGHT;
        c.Reposition();
        IceMoveItem head = c.MoveItem;
        // Facing right the spacing is 2, so the fifth item is at x 8.
        Assert.Equal(8, Go("/Items/Item4").transform.localPosition.x);
        head.Next.MoveToLast();
        Assert.Equal(2, Go("/Items/Item1").transform.localPosition.x);
        head.MoveToLast();
        // Moved to the tail, the head goes one spacing past the last item, 8 + 2 = 10, and Item1
        // becomes the container's first item.
        Assert.Equal(10, head.Trans.localPosition.x);
        Assert.Equal("Item1", c.MoveItem.Trans.name);
        Assert.Same(head, c.MoveItem.Last);
        head.MoveToFirst();
        // MoveToFirst puts it back at x 0 and makes it the container's first item again.
        Assert.Equal(0, head.Trans.localPosition.x);
        Assert.Same(head, c.MoveItem);
        head.Move(0.5f);
        Assert.Equal(0.5f, head.Trans.localPosition.x);
        // DistroyAll removes every item in the chain, and the container has no children a frame
        // later.
        head.DistroyAll();
        Host.Frames(1);
        Assert.Equal(0, Go("/Items").transform.childCount);
    }

    [Fact]
    public void ChannelVolumeIsClampedAndPlaysUseIt()
    {
        Fresh();
        IceSoundManager m = Get<IceSoundManager>("/Audio/SoundManager");
        AudioSource click = m.Play("sfx", 0);
        m.SetChannelVolume("sfx", 1.5f);
        // A channel volume is clamped to 0..1, and a source already playing follows the clamped
        // value: 1.5 gives 1 and -0.2 gives 0.
        Assert.Equal((1f, 1f), (m.GetChannelVolume("sfx"), click.volume));
        m.SetChannelVolume("sfx", -0.2f);
        Assert.Equal((0f, 0f), (m.GetChannelVolume("sfx"), click.volume));
        // A new play on the channel takes its current volume, while other channels keep their own,
        // bgm staying at 1.
        Assert.Equal(0, m.Play("sfx", 1).volume);
        Assert.Equal(1, m.GetChannelVolume("bgm"));
    }

    [Fact]
    public void AutoRotateFlickDecaysBackToTheRestingSpeed()
    {
        Fresh();
        AutoRotate rot = Get<AutoRotate>("/Motion/AutoRotate");
        // The drag from (100, 100) leaves the speed at its resting 30, while the one starting at
        // the screen centre flicks the object.
        Run("mouse 100 100", "down", "frames 15", "mouse 400 100", "up", "frames 1");
        Assert.Equal(30, rot.rotateSpeed.y);
        Run("mouse 640 360", "down", "frames 15", "mouse 340 360", "up", "frames 1");
        Assert.Equal(930 * 0.98f, rot.rotateSpeed.y, 1);
        Assert.Equal(901, rot.rotateSpeed.z);
        Run("wait 6");
        // The flicked speed decays back to exactly 30 within six seconds.
        Assert.Equal(30, rot.rotateSpeed.y);
        Run("mouse 640 360", "down", "frames 15", "mouse 940 360", "up", "frames 1");
        Assert.True(rot.rotateSpeed.y < -800);
        float y = rot.transform.eulerAngles.y;
        Run("frames 1");
        // A flick the other way gives a large negative speed that turns the object more than 25
        // degrees backwards in one frame.
        Assert.True(Mathf.DeltaAngle(y, rot.transform.eulerAngles.y) < -25);
        Run("wait 6");
        Assert.Equal(30, rot.rotateSpeed.y);
    }

    [Fact]
    public void ItemCreateInstanceGivesNullOnAnEmptyPool()
    {
        Fresh();
        SafeObjPool<GameObject>.Init(301, 1, true);
        // Item type 1 draws from pool 301, which was set up empty, so CreateInstance gives null
        // and makes nothing.
        Assert.Null(Item.CreateInstance(1, Vector3.one));
        GameObject magnet = Build.Obj("Magnet", Go("/Motion").transform);
        SafeObjPool<GameObject>.Add(301, magnet);
        Item item = Item.CreateInstance(1, new Vector3(2, 5, 7));
        // A pooled object is taken out of its parent and placed at the given x and z.
        Assert.Null(magnet.transform.parent);
        Assert.Equal((2f, 7f, true), (magnet.transform.position.x, magnet.transform.position.z, item.active));
        item.Dispose();
        Assert.False(magnet.activeSelf);
        // Dispose deactivates the object and returns it to pool 301, where the next Get finds it.
        Assert.Same(magnet, SafeObjPool<GameObject>.Get(301));
    }

    [Fact]
    public void NorvaDexCoreThrowsWithoutALiveBehaviour()
    {
        Fresh();
        // Reading MainBehaviour throws while none is set, InitBehaviour throws on null, and
        // reading it throws again once the set behaviour is destroyed.
        Assert.Throws<Exception>(() => NorvaDexCore.MainBehaviour);
        Assert.Throws<Exception>(() => NorvaDexCore.InitBehaviour(null));
        IceBehaviour b = Get<IceBehaviour>("/Framework/IceBehaviour");
        NorvaDexCore.InitBehaviour(b);
        Assert.Same(b, NorvaDexCore.MainBehaviour);
        UnityEngine.Object.Destroy(b);
        Host.Frames(1);
        Assert.Throws<Exception>(() => NorvaDexCore.MainBehaviour);
    }

    [Fact]
    public void ImageDownloadCachesByMd5AndLoadsLocally()
    {
        Fresh();
        var got = new List<(string, Texture)>();
        AsyncImageDownload.Instance.downloadImage("", (p, t) => got.Add((p, t)));
        // An empty URL calls back right away with an empty path and a null texture.
        Assert.Equal((string.Empty, (Texture)null), got[0]);

        // Listening on port 0 and stopping again gives a free local port for the HTTP listener.
        var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/promo.png";
        probe.Stop();
        byte[] png = new byte[120];
        new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, 0x49, 0x48, 0x44, 0x52, 0, 0, 0, 4, 0, 0, 0, 2 }.CopyTo(png, 0);
        var http = new HttpListener();
        http.Prefixes.Add(url.Substring(0, url.LastIndexOf('/') + 1));
        http.Start();
        // The listener answers only one request, so the second download can only succeed from the
        // cached file.
        Task.Run(async () => { var ctx = await http.GetContextAsync(); ctx.Response.OutputStream.Write(png); ctx.Response.Close(); });
        // The cache file is named by the MD5 hash of the URL.
        string file = "/storage/emulated/0/.android/.imgcache/.img/" + AsyncImageDownload.calculateMD5Hash(url);
        AsyncImageDownload.Instance.downloadImage(url, (p, t) => got.Add((p, t)));
        Host.Frames(3);
        AsyncImageDownload.Instance.downloadImage(url, (p, t) => got.Add((p, t)));
        Host.Frames(3);
        http.Stop();
        Assert.True(File.Exists(file));
        File.Delete(file);
        Assert.Equal((file, 4, 2), (got[1].Item1, got[1].Item2.width, got[1].Item2.height));
        Assert.Equal(("file:///" + file, 4), (got[2].Item1, got[2].Item2.width));
    }

    [Fact]
    public void LocalDBKeepsItsFlags()
    {
        World.Fresh();
        Assert.True(LocalDB.getFirstOpen());
        LocalDB.Init();
        // On a new prefs file Init writes .soundOff as 0.
        Assert.Equal(0, PlayerPrefs.GetInt(".soundOff", -1));
        LocalDB.soundOff = true;
        LocalDB.updateGameRated(true);
        LocalDB.updateFirstOpen(false);
        // Resetting the loaded flags makes the second Init read them back from prefs, which still
        // hold the values set above.
        World.ResetStatics(typeof(LocalDB), "_hasInit", false, "gameRated", false);
        LocalDB.Init();
        Assert.True(LocalDB.soundOff && LocalDB.gameRated);
        Assert.False(LocalDB.getFirstOpen());
    }
}
