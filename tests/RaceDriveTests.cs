// The race itself: countdown, driving, traffic and police, items, fuel and stations, pause; then the rules
// they rest on (lives, fuel, score, lanes, stations).
using System;
using System.Collections;
using System.Reflection;
using NorvaDex.Utils;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RaceDriveTests
{
    /// <summary>
    /// Prefix of every UI path below; At looks the rest up with Transform.Find under the canvas,
    /// which also reaches inactive children, as the activeSelf checks need.
    /// </summary>
    const string Ui = "/GameGUI/Canvas/";

    /// <summary>
    /// Passes each line to Program.Run in order; the commands used are frames, wait, tap, click,
    /// tilt and key.
    /// </summary>
    static void Run(params string[] lines) { foreach (string l in lines) Program.Run(l); }

    static GameObject At(string path) => GameObject.Find("/GameGUI/Canvas").transform.Find(path.Substring(Ui.Length)).gameObject;
    static string Txt(string path) => At(path).GetComponent<Text>().text;

    /// <summary>
    /// Steps the host one frame at a time until done holds or frames (900 by default) run out, then
    /// asserts, so a condition that never comes fails instead of hanging.
    /// </summary>
    static void Until(Func<bool> done, int frames = 900)
    {
        for (int i = 0; i < frames && !done(); i++) Host.Frames(1);
        Assert.True(done());
    }

    // The Game scene just loaded; tune changes the inspector values (Global) first.
    static Game Load(Action<Global> tune = null)
    {
        World.Fresh("race");
        // Empties the static active-car list and, by reflection, SafeObjPool's private static
        // pools, so nothing from an earlier test is reused here.
        Car.activeCars.Clear();
        ((IDictionary)typeof(SafeObjPool<GameObject>).GetField("pools", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
        tune?.Invoke(Global.instance);
        Host.ServerExtra("{\"Version\": 1, \"PromotionImg\": \"\", \"PromotionUrl\": \"\"}");
        Run("frames 1", "tap /Canvas/MainMenu/PlayBtn", "tap /Canvas/SelectCarDlg/PlayBtn");
        Until(() => Game.Instance != null && Game.Instance.mycarTrans != null);
        return Game.Instance;
    }

    // Counted down and running, with no traffic or items in the way.
    static Game Race(Action<Global> tune = null)
    {
        Game g = Load(tune);
        // wait 1 lets the tap-to-go prompt appear first, since a click before it starts nothing.
        Run("wait 1", "click");
        Until(() => g.state == Game.ST_RUN);
        Clear();
        return g;
    }

    static void Clear() { Car.ClearActiveCars(); GameScene.Instance.ClearRoadItem(); }

    static float Z(Game g) => g.mycarTrans.position.z;

    // A traffic car in a lane, dz ahead of the middle of the player's car body (x: off its lane's centre).
    static NpcCar Npc(Game g, int lane, float dz, float x = float.NaN)
    {
        NpcCar c = new NpcCar(0, g.getNpcCar(0));
        c.updateRoadIdx(lane, true);
        // NaN means no x was given, so the car keeps its lane centre; the crash tests pass the
        // player's own x to put the car on top of the player's.
        if (!float.IsNaN(x)) c.SetX(x, false);
        c.SetZ(g.mycarTrans.Find("Meshes").position.z + dz, false);
        return c;
    }

    /// <summary>
    /// Item types as used below: 0 is a coin, 3 a life and 4 an obstacle, and 1 and 2 bring the
    /// magnet and god power-ups between them.
    /// </summary>
    static Item Put(Game g, int type, float x, float dz)
    {
        Item it = Item.CreateInstance(type, new Vector3(x, 0, Z(g) + dz));
        GameScene.Instance.list_items.Add(it);
        return it;
    }

    static void Center(Game g, float x = 0) => g.mycarTrans.position = new Vector3(x, 0, Z(g));
    static float Speed(Game g) => g.moveSpeed.z;
    static bool Playing(string path) => GameObject.Find(path).GetComponent<AudioSource>().isPlaying;

    [Fact]
    public void CarDrivesInBehindTapToGo_ClickCountsDown_StartGameRunsWithMusic()
    {
        Game g = Load();
        Run("click");
        float z = Z(g);
        Run("wait 1");
        Assert.Equal(Game.ST_DEMO, g.state);
        // The demo drives the car in on its own, at over 20 units a second.
        Assert.True(Z(g) > z + 20);
        Assert.True(At(Ui + "CountDown/TapToGo").activeInHierarchy);
        Assert.False(At(Ui + "CountDown/3").activeSelf); // the click before the prompt was in is ignored
        Run("click", "wait 0.6");
        Assert.True(At(Ui + "CountDown/3").activeSelf);
        Run("click", "wait 1");
        Assert.True(At(Ui + "CountDown/2").activeSelf); // a second click does not start it again
        Assert.False(Playing("/AudioPlayer/Music/bg1"));
        Until(() => g.state == Game.ST_RUN);
        Assert.False(At(Ui + "CountDown").activeSelf);
        Assert.True(Playing("/AudioPlayer/Music/bg1"));
    }

    [Fact]
    public void TiltSteersWithinTheRoad_NitroAndBrake_SpeedTextAndScore()
    {
        Game g = Load();
        Run("wait 1", "tap " + Ui + "NitroBtn", "tap " + Ui + "NitroBtn", "click"); // nitro during the countdown is ignored
        Until(() => g.state == Game.ST_RUN);
        Clear();
        Assert.Equal(25, Speed(g));
        Run("tilt 1", "wait 1");
        Assert.Equal(8f, g.mycarTrans.position.x);
        Assert.StartsWith("00:0", Txt(Ui + "Time"));
        Assert.NotEqual("00:00.00", Txt(Ui + "Time"));
        // DeltaAngle folds the wheel's z angle into -180..180, so 330 reads as -30 and both
        // directions land in 30 to 55.
        Assert.InRange(Mathf.Abs(Mathf.DeltaAngle(0, g.mycarTrans.Find("Meshes/Steering").localEulerAngles.z)), 30, 55);
        Assert.Equal("0", Txt(Ui + "Score"));
        Run("tilt -1", "wait 1", "tilt 0");
        Assert.Equal(-8f, g.mycarTrans.position.x);
        Center(g);
        Run("tap " + Ui + "NitroBtn", "wait 4");
        // The Speed text shows twice moveSpeed.z: 60 as 120 here, and 25 as 50 below.
        Assert.Equal(60, Speed(g));
        Assert.Equal("120", Txt(Ui + "Speed"));
        Assert.True(Playing("/AudioPlayer/Sound/run"));
        Assert.True(int.Parse(Txt(Ui + "Score")) > 0);
        Run("tilt -1", "wait 0.5", "tilt 0");
        Assert.True(Speed(g) < 59); // the road's edge slows the car
        Center(g);
        Run("tap " + Ui + "NitroBtn", "wait 2");
        Assert.Equal(25, Speed(g));
        Assert.Equal("50", Txt(Ui + "Speed"));
        Assert.False(Playing("/AudioPlayer/Sound/run"));
        string score = Txt(Ui + "Score");
        Run("wait 1");
        Assert.Equal(score, Txt(Ui + "Score")); // no score at minSpeed
        // Nitro runs for 3 s, then nitro goes off and the brake on; five frames later the speed is
        // between 26 and 55, so braking slows the car gradually.
        Run("tap " + Ui + "NitroBtn", "wait 3", "tap " + Ui + "NitroBtn", "tap " + Ui + "BrakeBtn", "frames 5");
        Assert.InRange(Speed(g), 26, 55);
        Run("wait 1");
        Assert.Equal(25, Speed(g)); // braking stops at minSpeed
        Run("tap " + Ui + "BrakeBtn", "wait 1");
        Assert.Equal(25, Speed(g));
    }

    [Fact]
    public void NearMissesComboGold_HitAtSpeedCostsALife_SlowHitFlashes_NoLivesEndsTheRace()
    {
        Game g = Race(gl => gl.myCars[0].carLife = 2);
        Run("tap " + Ui + "NitroBtn", "wait 2.5");
        // Lane 1's centre is x -2.1, 3 units from the car at 0.9: close enough for the two cars
        // ahead to count as near misses without a hit.
        Center(g, 0.9f);
        Npc(g, 1, 10);
        Npc(g, 1, 25);
        Put(g, 0, 5, 30); // a coin passed close by is no near miss
        Run("wait 2");
        Assert.Equal("x2", Txt(Ui + "ComboTip/Combo"));
        Assert.Equal("30", Txt(Ui + "Gold"));
        Assert.Equal(30, LocalDB.gold);
        Run("wait 3.5");
        Assert.False(At(Ui + "ComboTip").activeSelf);

        // At the player's own x and dz 0, the NPC overlaps at once; at nitro speed this costs a
        // life within one frame.
        Npc(g, 1, 0, g.mycarTrans.position.x);
        Run("frames 1");
        Assert.Equal(Game.ST_AFTER_COLLIDE, g.state);
        Assert.Equal("1", Txt(Ui + "Life"));
        Assert.True(At(Ui + "DieEffect").activeSelf);
        Run("frames 2");
        Assert.NotNull(g.mycarTrans.GetComponent<Rigidbody>());
        Assert.Equal(Game.ST_RESET, g.state);
        Until(() => g.state == Game.ST_RUN);
        Assert.False(At(Ui + "DieEffect").activeSelf);
        Assert.Equal(Vector3.zero, g.mycarTrans.eulerAngles);

        // The car runs slowly after the reset, so the same overlap only flashes the NPC and slows
        // the player below 25.
        NpcCar slow = Npc(g, 1, 0, g.mycarTrans.position.x);
        Run("frames 2");
        Assert.True(slow.flashing);
        Assert.True(Speed(g) < 25);
        Assert.Equal(Game.ST_RUN, g.state);
        Run("wait 1.6");
        Assert.Null(slow.transform);

        // Speed is low but the Nitro toggle still reads on, so the first tap turns it off and the
        // second turns it on again; the next hit is a fast one.
        Run("tap " + Ui + "NitroBtn", "tap " + Ui + "NitroBtn", "wait 1.5"); // the toggle was still on
        Npc(g, 1, 0, g.mycarTrans.position.x);
        Run("wait 2");
        Assert.Equal("0", Txt(Ui + "Life"));
        Assert.True(At(Ui + "GameDlg/OverDlg").activeSelf);
    }

    [Fact]
    public void TrafficRowsAhead_PoliceComesChasesOvertakesAndDropsBack()
    {
        // maxFuel 100 lasts about 33 s at the default drain of 3 a second, where 40 would run dry
        // after about 13 s.
        Game g = Race(gl => { gl.policeCarActiveInterval = 1; gl.addNpcDis = 50; gl.myCars[0].maxFuel = 100; });
        Car police = null;
        Until(() => (police = Car.activeCars.Find(c => c.isPolice)) != null);
        Assert.InRange(police.GetZ() - Z(g), -100, -30);
        Until(() => police.state == 3); // chasing at 20 above the player's speed
        Run("frames 1");
        Assert.Equal(45, police.Speed);
        Until(() => police.state == 4 && police.GetZ() > Z(g) + 9); // overtaken
        Until(() => police.state == 5); // ahead in the player's lane, slowing down
        Assert.Equal(g.mycarTrans.position.x, police.GetX(), 0);
        Run("tilt 0.5");
        Until(() => police.state == 3);
        Assert.True(police.GetZ() < Z(g) + 1 && !police.flashing); // dropped back beside the car
        Assert.True(Global.maxNpcCarNum > Global.instance.minNpcNum); // more traffic with distance
        Assert.Contains(Car.activeCars, c => !c.isPolice && c.GetZ() > Z(g) + 150);
    }

    [Fact]
    public void CoinsMagnetGodLifeAndObstacle()
    {
        Game g = Race(gl => gl.myCars[0].maxFuel = 100); // a tank for the whole run
        Put(g, 0, 0, 10);
        Put(g, 0, 0, 15);
        Run("wait 1");
        // Each coin is worth 5: these two make 10, and the two the magnet pulls in later make 20.
        Assert.Equal("10", Txt(Ui + "Gold"));
        Assert.Equal(10, LocalDB.gold);
        Put(g, 3, 0, 10); // a life at the car's carLife
        Put(g, 1, 0, 20);
        Put(g, 2, 0, 30);
        Until(() => Global.isShowMagnet);
        float magnet = Time.time;
        Until(() => Global.isShowGod);
        float god = Time.time;
        Assert.Equal("3", Txt(Ui + "Life"));
        Assert.True(At(Ui + "Magnet").activeSelf && At(Ui + "God").activeSelf);
        Assert.All(g.mycarTrans.GetComponentsInChildren<Renderer>(true), r => Assert.Equal("iPhone/AlphaBlend_Color", r.material.shader.name));
        // Within two frames the magnet pulls the coin 25 ahead while the one 60 ahead waits; the
        // obstacle 60 ahead raises the Attention warning, but one 450 ahead later does not.
        Item near = Put(g, 0, 5, 25), far = Put(g, 0, -5, 60);
        Put(g, 4, 0, 60);
        Run("frames 2");
        Assert.True(near.isMoving && !far.isMoving);
        Assert.True(At(Ui + "Attention").activeSelf);
        Run("wait 3");
        Assert.Equal("20", Txt(Ui + "Gold")); // both coins pulled in
        Assert.Equal(Game.ST_RUN, g.state); // the obstacle was harmless
        Until(() => !Global.isShowGod);
        Assert.Equal(10, Time.time - god, 0);
        Assert.False(At(Ui + "God").activeSelf);
        Assert.All(g.mycarTrans.GetComponentsInChildren<Renderer>(true), r => Assert.Equal("Diffuse", r.material.shader.name));
        Assert.True(g.mycarTrans.gameObject.activeSelf);
        Until(() => At(Ui + "Magnet").GetComponent<Animation>().isPlaying);
        // The Magnet icon starts animating at 13 s, 3 s before the 16 s magnet ends.
        Assert.Equal(13, Time.time - magnet, 0);
        Until(() => !Global.isShowMagnet);
        Assert.Equal(16, Time.time - magnet, 0);
        Assert.False(At(Ui + "Magnet").activeSelf);
        GameScene.Instance.ClearRoadItem();
        Put(g, 4, 0, 450);
        Run("frames 2");
        Assert.False(At(Ui + "Attention").activeSelf);
        GameScene.Instance.ClearRoadItem();
        // Without god mode the obstacle costs a life, 3 to 2; a life item taken after the run
        // resumes restores 3.
        Put(g, 4, 0, 20);
        Run("wait 1");
        Assert.Equal("2", Txt(Ui + "Life"));
        Until(() => g.state == Game.ST_RUN);
        Put(g, 3, 0, 20);
        Run("wait 1");
        Assert.Equal("3", Txt(Ui + "Life"));
    }

    [Fact]
    public void FuelDrains_StationBarFills_TheGateRefuelsAndPlacesTheNext_TheTankRunsDryAtTheLowestSpeed()
    {
        Game g = Race();
        Image fuel = At(Ui + "FuelBar").GetComponent<Image>();
        Slider bar = At(Ui + "StationBar").GetComponent<Slider>();
        Run("tap " + Ui + "NitroBtn");
        // start lies 500 before the next station, the stretch the StationBar measures: its value
        // is the distance since start over 500.
        float start = Z(g) + g.getNextStationDistance() - 500, f = fuel.fillAmount;
        Run("wait 1");
        Assert.Equal(f - 0.075f, fuel.fillAmount, 3); // fuelConsume 3 of maxFuel 40 a second
        Assert.Equal((Z(g) - start) / 500f, bar.value, 2);
        // Reaching the station fills the tank, empties the StationBar and moves the next station
        // to start + 1000.
        Until(() => g.getNextStationDistance() > 500);
        Assert.Equal(start + 1000, Z(g) + g.getNextStationDistance(), 2);
        Assert.Equal(1f, fuel.fillAmount, 2);
        Assert.InRange(bar.value, 0, 0.05f);
        // With nitro off, at 25 a second the next station, 500 on, is 20 s away, but a full tank
        // of 40 draining 3 a second lasts about 13.3 s.
        Run("tap " + Ui + "NitroBtn");
        Until(() => g.state == Game.ST_OVER);
        Assert.True(g.getNextStationDistance() > 0);
    }

    [Fact]
    public void EscapeOrThePauseButtonStopsTheRace()
    {
        foreach (string pause in new[] { "key Escape", "tap " + Ui + "PauseBtn" })
        {
            Game g = Race();
            Run(pause);
            float z = Z(g);
            // While paused, neither a PauseBtn tap nor Escape resumes the race: the flag stays
            // set, the car stays put and the state stays ST_RUN.
            Run("wait 1", "tap " + Ui + "PauseBtn", "key Escape", "wait 1");
            Assert.True(Global.m_gamePause);
            Assert.Equal(z, Z(g));
            Assert.Equal(Game.ST_RUN, g.state);
        }
    }

    [Fact]
    public void Lives_ClampedToTheCarsCarLife_AnAdsExtraLifeGoesOneAboveOnce()
    {
        Game g = Race();
        // 9 shows as 3, the car's carLife cap, and -2 reads back as 0.
        g.carLife = 9;
        Assert.Equal("3", Txt(Ui + "Life"));
        g.carLife = -2;
        Assert.Equal(0, g.carLife);
        // adExtraLife lets one set reach the cap plus one, so 5 becomes 4, and that set clears it;
        // setting 4 again gives 3.
        Global.adExtraLife = true;
        g.carLife = 5;
        Assert.Equal("4", Txt(Ui + "Life"));
        Assert.False(Global.adExtraLife);
        g.carLife = g.carLife;
        Assert.Equal(3, g.carLife);
    }

    [Fact]
    public void Fuel_RefuelAddsAHundredUpToMaxFuel_BelowZeroEndsTheRace()
    {
        // fuelConsume 100 of maxFuel 400 drains a quarter of the bar a second.
        Game g = Race(gl => { gl.myCars[0].maxFuel = 400; gl.myCars[0].fuelConsume = 100; });
        Image fuel = At(Ui + "FuelBar").GetComponent<Image>();
        float f = fuel.fillAmount;
        Run("wait 1");
        Assert.Equal(f - 0.25f, fuel.fillAmount, 3);
        // refuel adds 100, undoing one second's drain; the second refuel would pass 400 and stops
        // at a full bar.
        g.refuel();
        Assert.Equal(f, fuel.fillAmount, 3);
        g.refuel();
        Assert.Equal(1f, fuel.fillAmount);
        // A full 400 lasts 4 s at 100 a second: still running at 3.9 s, over by 4.1 s.
        Run("wait 3.9");
        Assert.Equal(Game.ST_RUN, g.state);
        Run("wait 0.2");
        Assert.Equal(Game.ST_OVER, g.state);
        Assert.True(At(Ui + "GameDlg/OverDlg").activeSelf);
    }

    [Fact]
    public void NpcLanes_CentreSpeedAndIndex_EdgeLanesDodgeInwards()
    {
        Game g = Race();
        NpcCar c = Npc(g, 0, 100);
        // Lane centres lie 4.2 apart; a point 1.9 right of one, under half that spacing, still
        // maps to its lane.
        float[] xs = { -6.3f, -2.1f, 2.1f, 6.3f };
        for (int i = 0; i < 4; i++)
        {
            c.updateRoadIdx(i, true);
            Assert.Equal(xs[i], c.GetX(), 4);
            // NPC speed per lane is 25 + 2 × (lane + 1): 27, 29, 31 and 33.
            Assert.Equal(25 + 2 * (i + 1), c.getCarRoadSpeed());
            Assert.Equal(i, c.convertPosToRoadIdx(new Vector3(xs[i] + 1.9f, 0, 0)));
        }
        c.Dispose();
        // Each edge car has another car 8 ahead in its lane, so within one frame it heads inwards:
        // the right one for lane 2 in state 1, and the left one for lane 1 in state 2. The cars
        // ahead stay in state 0.
        NpcCar right = Npc(g, 3, 100), left = Npc(g, 0, 100), ahead = Npc(g, 3, 108), ahead2 = Npc(g, 0, 108);
        Run("frames 1");
        Assert.Equal((2, 1, 0), (right.curRoadIdx, right.state, ahead.state));
        Assert.Equal((1, 2, 0), (left.curRoadIdx, left.state, ahead2.state));
        Until(() => right.state == 0 && left.state == 0, 300);
        // Settled on lane centres, the right one runs at lane 2's speed of 31.
        Assert.Equal((2.1f, -2.1f, 31f), (right.GetX(), left.GetX(), right.Speed));

        Clear();
        NpcCar turning = Npc(g, 1, 60);
        turning.updateRoadIdx(0);
        turning.state = 1; // already changing lanes when the random turn comes
        Car.randomNpcTurn();
        Until(() => turning.state == 0, 300);

        Global.m_distance = 1000; // a long run: three random turns counted
        Npc(g, 1, 60);
        Run("frames 1");
        g.RestartGame();
        Run("wait 1", "click");
        Until(() => g.state == Game.ST_RUN);
        Clear();
        NpcCar next = Npc(g, 1, 60);
        Global.m_distance = Global.instance.randomNpcTurnDis + 10;
        Run("frames 1");
        Assert.NotEqual(0, next.state); // the new run turns one again
    }

    [Fact]
    public void Stations_SpacedFromTheStart_PassedUnusedPlacesTheNext_BodyEndsTheRaceOnlyAboveSafeSpeed()
    {
        Game g = Race();
        Image fuel = At(Ui + "FuelBar").GetComponent<Image>();
        float start = Z(g) + g.getNextStationDistance() - 500;
        Run("wait 1");
        float f = fuel.fillAmount;
        // The first station lies 500 past start, so a 510 jump passes it untouched: the next still
        // goes to start + 1000 and no fuel is added.
        g.mycarTrans.position += new Vector3(0, 0, 510); // past the first one without touching it
        Run("frames 2");
        Assert.Equal(start + 1000, Z(g) + g.getNextStationDistance(), 2);
        Assert.True(fuel.fillAmount < f);
        // At x 7 the car runs into the station's body; at minSpeed that bump leaves the race
        // running, the gate refuels and the next station goes to start + 1500.
        Center(g, 7);
        g.mycarTrans.position += new Vector3(0, 0, g.getNextStationDistance() - 10);
        Run("wait 1"); // a bump into its body at minSpeed
        Assert.Equal(Game.ST_RUN, g.state);
        Assert.True(fuel.fillAmount > f); // refuelled by its gate
        Assert.Equal(start + 1500, Z(g) + g.getNextStationDistance(), 2);
        Global.instance.checkStations[0].enabledDistance = 1e6f; // no station can be chosen any more
        Run("tap " + Ui + "NitroBtn", "wait 1");
        // With nitro on, the car is above the safe speed, so the same bump, 20 short, ends the
        // race.
        g.mycarTrans.position += new Vector3(0, 0, g.getNextStationDistance() - 20);
        Run("wait 1");
        Assert.Equal(Game.ST_OVER, g.state);
        Assert.Equal(start + 1500, Z(g) + g.getNextStationDistance(), 2); // its gate placed no next one
    }
}
