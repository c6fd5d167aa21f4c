// The turret demo: one test per feature through the example's scenes, then the rules the turret rests on.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the turret demo through scripted input and checks the results in the scene. Each test
/// starts with World.Fresh and then sends commands through Program.Run: mouse moves, key holds and
/// taps, timed waits, frame steps and GUI button presses. It then inspects turret fields, live
/// object counts and the GUI lines in Host.GuiDrawn. The first group of tests walks the demo
/// scenes. The rest use Rig and Foe to set up one bare turret and a box at a known yaw and pitch,
/// so angles, locks, ammunition and timings can be checked as exact numbers.
/// </summary>
public class TurretTests
{
    /// <summary>
    /// Commands run one after another in the order given, so a hold or a mouse move takes effect
    /// before the wait that follows it.
    /// </summary>
    static void Run(params string[] commands) { foreach (string c in commands) Program.Run(c); }
    static LSTurret Turret(string path) => GameObject.Find(path).GetComponent<LSTurret>();
    /// <summary>
    /// Counts the objects of type T that FindObjectsOfType finds. Tests step a frame before
    /// counting so that objects destroyed in the previous step drop out of the count.
    /// </summary>
    static int Count<T>() => Object.FindObjectsOfType(typeof(T)).Length;
    /// <summary>
    /// Matches by prefix, so a label can be found without its colour suffix or the value that
    /// trails it.
    /// </summary>
    static bool Drawn(string start) => Host.GuiDrawn.Any(l => l.StartsWith(start));
    static Transform Canon(LSTurret t) => t.transform.Find("[BodyAxis]/[CanonAxis]");
    /// <summary>
    /// Unity reports local euler angles in 0 to 360, so a body turned to -120 reads as 240.
    /// </summary>
    static float Yaw(LSTurret t) => t.transform.Find("[BodyAxis]").localEulerAngles.y;

    // An empty scene with one turret of the example at the origin facing +z (its cannon pivot 0.35 up), which
    // only aims (no shots, no lead), with the given limits.
    static LSTurret Rig(float yaw, float minPitch, float maxPitch)
    {
        World.Fresh("turret");
        // An empty registered scene gives the turret no demo objects to detect.
        Host.RegisterScene("Rig", () => { });
        Host.LoadScene("Rig");
        LSTurret t = TurretScenes.Turret("T", 2);
        t.Projectile = TurretScenes.BulletPrefab;
        t.ProjectileType = LSTurret.Projectile_Type.Tracking;
        t.AutoShoot = false;
        // A radius of 5 takes in a Foe box, which sits 3 from the pivot, but not an object moved
        // 20 away.
        t.DetectionRadius = 5;
        // Turn rates are in degrees per second. At 200, a 220 degree turn takes 1.1 s, so the
        // tests' one-second waits are enough to settle.
        t.YawSpeed = 200;
        t.PitchSpeed = 200;
        // The same value for both yaw limits gives a span symmetric about +z. With 90, a box at 80
        // is locked and one at 100 or 135 is not.
        t.MinYawRotation = t.MaxYawRotation = yaw;
        t.MinPitchRotation = minPitch;
        t.MaxPitchRotation = maxPitch;
        t.gameObject.SetActive(true);
        return t;
    }

    // A box on the invaders' layer, 3 away from the rig's cannon pivot, at that yaw and elevation.
    static GameObject Foe(float yaw, float pitch, GameObject go = null)
    {
        if (go == null)
        {
            go = new GameObject("Foe") { layer = TurretScenes.EnemyLayer };
            Build.Box(go, new Vector3(0.4f, 0.4f, 0.4f));
        }
        // The 0.35 lift matches the cannon pivot, so the box is exactly 3 from it. The negated
        // pitch in Euler tilts forward upward, so a positive pitch raises the box. Passing an
        // existing box moves it instead of making a new one, which keeps GetTarget comparable by
        // identity.
        go.transform.position = new Vector3(0, 0.35f, 0) + Quaternion.Euler(-pitch, yaw, 0) * Vector3.forward * 3;
        return go;
    }

    [Fact]
    public void MenuTurretAimsUnderTheMouseFiresAndTheButtonsLoadTheDemos()
    {
        World.Fresh("turret");
        LSTurret t = Turret("/Turret");
        // The /Menu object follows the mouse at depth 2, and the cannon then aims at it within a
        // degree.
        Run("mouse 1000 600", "wait 2");
        Vector3 menu = GameObject.Find("/Menu").transform.position;
        Assert.True(Vector3.Distance(Camera.main.ScreenToWorldPoint(new Vector3(1000, 600, 2)), menu) < 0.001f);
        Assert.True(Vector3.Angle(Canon(t).TransformDirection(Vector3.forward), menu - Canon(t).position) < 1);
        Assert.Contains("Texture: crossHair (color RGBA(1,0,0,1))", Host.GuiDrawn);
        // Two held frames fire two bullets, taking ammunition from 100 to 98.
        Run("hold Space", "frames 2");
        Assert.Equal((98, 2), (t.AmmunitionCount, Count<LSBullet>()));
        Run("frames 10", "release Space", "wait 1", "click");
        Assert.Equal(96, t.AmmunitionCount);
        // Twenty separate taps of Space cost only two rounds on top of the 96.
        for (int i = 0; i < 20; i++) Run("key Space");
        Assert.Equal(94, t.AmmunitionCount);
        var demos = new Dictionary<string, string> { ["All turrets demo"] = "Demo", ["Events demo"] = "Example-Event-Moving",
            ["Line of sight demo"] = "Example-LineOfSight-BeamWeapon", ["Manual control Demo"] = "Example-manual-control" };
        // Each button loads its demo level, and Back to main menu returns to MainMenu before the
        // next button is tried.
        foreach (var d in demos)
        {
            Run("gui " + d.Key);
            Assert.Equal(d.Value, Application.loadedLevelName);
            Run("gui Back to main menu");
            Assert.Equal("MainMenu", Application.loadedLevelName);
        }
    }

    [Fact]
    public void GunTurretKillsTheNearestInvadersWhoShootBackAndTheMissileTurretFiresSalvos()
    {
        World.Fresh("turret");
        Run("gui All turrets demo", "gui Spawn turret enemies guns", "gui Spawn turret enemies missile");
        LSTurret gun = Turret("/GunTurret"), missile = Turret("/MissileTurret");
        // Invaders are grouped by material name to count each kind made by the two spawn buttons.
        var made = Object.FindObjectsOfType(typeof(InvaderAI)).Cast<InvaderAI>()
            .GroupBy(i => i.GetComponent<Renderer>().sharedMaterial.name).ToDictionary(g => g.Key, g => g.Count());
        Assert.Equal(new Dictionary<string, int> { ["InvaderGreen"] = 5, ["InvaderBlue"] = 5, ["InvaderOrange"] = 10 }, made);
        Run("gui Spawn turret enemies guns", "gui Spawn turret enemies guns"); // a batch is skipped at 30
        Assert.Equal((30, 30), (SpawnInvader.spawnCounter, Count<InvaderAI>()));
        Run("wait 0.5");
        Vector3 pivot = Canon(gun).position;
        // After half a second the gun's target is the invader nearest its cannon pivot.
        Assert.Same(Object.FindObjectsOfType(typeof(InvaderAI)).Cast<InvaderAI>()
            .OrderBy(i => (i.transform.position - pivot).sqrMagnitude).First().gameObject, gun.GetTarget());
        Run("wait 5");
        int left = SpawnInvader.spawnCounter;
        Assert.InRange(left, 1, 29);
        // The number killed, 30 - left, matches the particle systems in the scene, one per kill,
        // alongside the invaders still alive.
        Assert.Equal((left, 30 - left), (Count<InvaderAI>(), Count<ParticleSystem>()));
        Assert.True(gun.AmmunitionCount < 40 && missile.AmmunitionCount < 20 && gun.Life < 3000);
    }

    [Fact]
    public void PanelWritesIntoBothTurretsHealsAndReloadsWithinCapsAndPaintsZeroRed()
    {
        World.Fresh("turret");
        // A "#2" suffix addresses the control of the second turret, so only the gun gets radar and
        // alternate shooting.
        Run("gui All turrets demo", "gui Activated Radar #2", "gui Alternate shooting", "gui Yaw speed=120",
            "gui Yaw speed #2=150", "gui Lock time=1.5", "gui Turn speed=5000");
        LSTurret gun = Turret("/GunTurret"), missile = Turret("/MissileTurret");
        Assert.Equal((true, false, true, false), (gun.EnableRadar, missile.EnableRadar, gun.AlternatedFire, missile.AlternatedFire));
        // A turn speed set to 5000 reads back as 1000.
        Assert.Equal((120f, 150f, 1.5f, 1000f), (gun.YawSpeed, missile.YawSpeed, missile.LockTime, missile.MissileRotationSpeed));
        // 2500 damage takes the gun from 3000 to 500, and one Heal brings it to 1500. The missile
        // turret stays at its full 10000.
        gun.On_TurretHit(new LSHit { power = 2500, owner = missile.gameObject });
        Run("gui Heal", "gui Heal #2");
        Assert.Equal((1500f, 10000f), (gun.Life, missile.Life));
        // Two more heals would reach 3500, but life stops at 3000.
        Run("gui Heal", "gui Heal");
        Assert.Equal(3000f, gun.Life);
        gun.AmmunitionCount = 0;
        Run("frames 1");
        Assert.Contains("Label: Aminution : 0 (color RGBA(1,0,0,1))", Host.GuiDrawn);
        // Three reloads from 0 stop at the 40 cap.
        Run("gui Reload", "gui Reload", "gui Reload");
        Assert.Equal(40, gun.AmmunitionCount);
        // A 5000 hit on a full 3000 gun is shown as life 0, drawn in red.
        gun.On_TurretHit(new LSHit { power = 5000, owner = missile.gameObject });
        Run("frames 1");
        Assert.Contains("Label: Life :0 (color RGBA(1,0,0,1))", Host.GuiDrawn);
    }

    [Fact]
    public void TurretAndInvaderNotificationsLogWhatTheyGetAndTheButtonsWork()
    {
        World.Fresh("turret");
        Run("gui All turrets demo", "frames 1");
        GameObject purple = GameObject.Find("/PurpleInvader");
        Renderer smiley = purple.GetComponent<Renderer>();
        Assert.True(Drawn("Label: Lock by MissileTurret"));
        // Material slots of the purple invader change colour with its notifications: slot 4 turns
        // yellow on lock, slot 1 orange under fire and slot 3 red on a hit.
        Assert.Equal(Color.yellow, smiley.materials[4].color);
        Run("wait 1");
        Assert.True(Drawn("Label: Under fire MissileTurret"));
        Assert.Equal(new Color(1, 0.5f, 0), smiley.materials[1].color);
        Run("wait 2");
        Assert.True(Drawn("Label: Invader hit by MissileTurret  for : 100pts"));
        Assert.Equal(Color.red, smiley.materials[3].color);
        LSTurret gun = Turret("/GunTurret");
        // With two rounds and the invader moved into the gun's reach, the gun locks it, fires both
        // rounds and asks for a reload. The Reload button is then drawn in yellow.
        gun.AmmunitionCount = 2;
        purple.transform.position = new Vector3(-2, 1, 2);
        Run("wait 1.5");
        Assert.True(Drawn("Label: PurpleInvader is lock") && Drawn("Label: Turret shot : weapon : ") && Drawn("Label: Turret must be reload"));
        Assert.Contains("Button: Reload (color RGBA(1,0.922,0.016,1))", Host.GuiDrawn);
        Run("gui Reload", "frames 1");
        // The check allows 38 or more because the gun may fire again after reloading 40.
        Assert.True(gun.AmmunitionCount >= 38 && Drawn("Label: Turret reload by 40") && !Drawn("Button: Reload (color RGBA(1,0.9"));
        Run("gui Distance priority", "gui Distance priority #2");
        // Both turrets switch to distance priority, and at z 20 the invader is out of reach, so
        // both unlock it and slot 4 goes back to purple.
        purple.transform.position = new Vector3(0, 1, 20);
        Run("frames 2");
        Assert.True(Drawn("Label: PurpleInvader is unlock") && Drawn("Label: Unlock by GunTurret") && Drawn("Label: Unlock by MissileTurret"));
        Assert.Equal(new Color(0.6f, 0, 0.8f), smiley.materials[4].color);
        // A 3000 hit destroys the full gun, which brings up Repair. Repair restores all 3000 and
        // removes the button.
        gun.On_TurretHit(new LSHit { power = 3000, owner = purple });
        Run("frames 1");
        Assert.True(Drawn("Label: Turret hit by PurpleInvader  for : 3000pts") && Drawn("Label: Turret is destroyed") && Drawn("Button: Repair"));
        Run("gui Repair", "frames 1");
        Assert.True(gun.Life == 3000 && Drawn("Label: Turret heal by 3000") && !Drawn("Button: Repair"));
    }

    /// <summary>
    /// Sums the power of every hit message, to measure what a beam deals over time.
    /// </summary>
    class Burn : MonoBehaviour { public float taken; void On_HitByTurret(LSHit hit) { taken += hit.power; } }

    [Fact]
    public void PlatformsGoOutAndBackAndSpinnersTurnPastTheLoggingTurret()
    {
        World.Fresh("turret");
        Run("gui Events demo");
        Transform platform = GameObject.Find("/MovingPlatform2").transform, spinner = GameObject.Find("/Spinner1").transform;
        var z = new List<float>();
        var yaw = new List<float>();
        var drawn = new HashSet<string>();
        // Samples every 0.5 s, 24 times, so index i is taken at (i + 1) * 0.5 s.
        for (int i = 0; i < 24; i++)
        {
            Run("wait 0.5");
            z.Add(platform.position.z);
            yaw.Add(spinner.eulerAngles.y);
            // The colour suffix is stripped so the set can be compared with plain label text.
            drawn.UnionWith(Host.GuiDrawn.Select(l => l.Split(" (color")[0]));
        }
        // The platform speeds up and then slows down: its step between samples 4 and 5 is larger
        // than both its first step and its step between samples 8 and 9.
        Assert.True(z[1] - z[0] < z[5] - z[4] && z[9] - z[8] < z[5] - z[4]);
        // It rests near z 3 from 6 s to 7 s, then heads back, since z falls from sample 15 to
        // sample 23.
        Assert.InRange(z[11], 2.95f, 3f);
        Assert.Equal(z[11], z[13]);
        Assert.True(z[23] < z[17] && z[17] < z[15]);
        // The spinner turns 30 degrees per half second, checked to the nearest whole degree.
        Assert.Equal(30, Mathf.DeltaAngle(yaw[0], yaw[1]), 0);
        Assert.Superset(new HashSet<string> { "Label: Target1 is lock", "Label: Target1 is unlock", "Label: SpinTarget1 is lock",
            "Label: SpinTarget2 is lock", "Label: Lock by Turret", "Label: Unlock by Turret" }, drawn);
        Assert.Contains(drawn, l => l.StartsWith("Label: Turret shot : weapon : "));
    }

    [Fact]
    public void BeamBurnsTheTargetUpToWhatItHitsAndLineOfSightDropsItBehindTheWall()
    {
        World.Fresh("turret");
        Run("gui Line of sight demo", "wait 0.5");
        LSTurret t = Turret("/Turret");
        GameObject target = GameObject.Find("/Target");
        // The burn counter is added after the first half second, so it counts only the next
        // second, 50 in all.
        Burn burn = target.AddComponent<Burn>();
        Run("wait 1");
        LineRenderer beam = (LineRenderer)Object.FindObjectOfType(typeof(LineRenderer));
        Assert.Same(target, t.GetTarget());
        Assert.Equal(50, burn.taken, 0);
        // The beam ends at z 3.75, where it meets the target, not at the end of its reach. Three
        // seconds later it ends at 2.4 while the same target is held.
        Assert.Equal(3.75f, beam.GetPosition(1).z, 2);
        Assert.Equal(t.transform.Find("[BodyAxis]/[CanonAxis]/[Weapon]").position, beam.GetPosition(0));
        Run("wait 3");
        Assert.Same(target, t.GetTarget());
        Assert.Equal(2.4f, beam.GetPosition(1).z, 2);
        // With line of sight on, the target is dropped and no LineRenderer is left.
        Run("gui Activated line of sight", "frames 1");
        Assert.True(t.LineOfSight);
        Assert.Null(t.GetTarget());
        Assert.Equal(0, Count<LineRenderer>());
    }

    [Fact]
    public void PlayerPointFollowsTheMouseFiresAndTenEnemiesComeBackWhenAllAreDead()
    {
        World.Fresh("turret");
        Run("gui Manual control Demo", "mouse 900 500", "hold Space", "wait 0.6");
        LSTurret t = Turret("/GunTurret");
        // The /Player object follows the mouse at depth 2, the same way the menu does.
        Assert.True(Vector3.Distance(Camera.main.ScreenToWorldPoint(new Vector3(900, 500, 2)), GameObject.Find("/Player").transform.position) < 0.001f);
        Assert.True(Count<LSBullet>() > 0 && t.AmmunitionCount < 100);
        Assert.Equal((10, 10), (SpawnInvader.spawnCounter, Count<IvaderAttack>()));
        Run("release Space", "wait 5");
        Vector3 at = t.transform.position;
        // Every attacker faces the gun turret to within 0.1 degrees.
        foreach (IvaderAttack a in Object.FindObjectsOfType(typeof(IvaderAttack)))
            Assert.True(Vector3.Angle(a.transform.TransformDirection(Vector3.forward), at - a.transform.position) < 0.1f);
        Assert.True(t.Life < 10000);
        foreach (InvaderAI i in Object.FindObjectsOfType(typeof(InvaderAI)))
            for (int n = 0; n < 2; n++) i.SendMessage("On_HitByTurret", new LSHit { power = 100, owner = t.gameObject }); // a kill counts once
        Run("frames 1");
        // With all ten dead, the counter and the attackers are at 0. The next frame spawns ten new
        // ones, and the ten particle systems come from the kills.
        Assert.Equal((0, 0), (SpawnInvader.spawnCounter, Count<IvaderAttack>()));
        Run("frames 1");
        Assert.Equal((10, 10, 10), (SpawnInvader.spawnCounter, Count<IvaderAttack>(), Count<ParticleSystem>()));
        Run("gui Back to main menu", "gui Manual control Demo", "frames 1"); // the ten left alive went with the scene
        Assert.Equal((10, 10), (SpawnInvader.spawnCounter, Count<IvaderAttack>()));
    }

    [Fact]
    public void YawLimitsTurnTheBodyTheLongWayWhileTheFullSpanCrossesTheBack()
    {
        // For a ±135 span, a box moved from 100 to -120 (240) cannot be reached across the back,
        // so the body turns 220 degrees the long way. After 0.3 s at 200 it has gone 60, reaching
        // 40. With the full ±180 span it takes the short 140 across the back and reaches 160. Both
        // settle at 240 within 1.8 s.
        foreach (float limit in new[] { 135f, 180f })
        {
            LSTurret t = Rig(limit, 30, 80);
            GameObject foe = Foe(100, 0);
            Run("wait 1");
            Assert.Equal(100, Yaw(t), 1);
            Foe(-120, 0, foe);
            Run("wait 0.3");
            Assert.Equal(limit == 180 ? 160 : 40, Yaw(t), 1);
            Run("wait 1.5");
            Assert.Equal(240, Yaw(t), 1);
        }
        LSTurret r = Rig(90, 30, 80);
        GameObject f = Foe(135, 0);
        Run("wait 0.5");
        Assert.Null(r.GetTarget());
        Foe(80, 0, f);
        Run("wait 0.5");
        Assert.Same(f, r.GetTarget());
        Foe(100, 0, f);
        Run("frames 1");
        Assert.Null(r.GetTarget());
    }

    [Fact]
    public void PitchLimitsBoundWhatIsLockedAndWhereTheCannonPoints()
    {
        LSTurret t = Rig(180, 30, 80);
        // With pitch limits 30 and 80, a box 45 below is never locked and one 20 below is. Local x
        // reads 20 for 20 below and 290 for 70 above. At 85 above the box is dropped within two
        // frames.
        GameObject foe = Foe(0, -45);
        Run("wait 0.5");
        Assert.Null(t.GetTarget());
        Foe(0, -20, foe);
        Run("wait 0.5");
        Assert.Same(foe, t.GetTarget());
        Assert.Equal(20, Canon(t).localEulerAngles.x, 1);
        Foe(0, 70, foe);
        Run("wait 1");
        Assert.Equal(290, Canon(t).localEulerAngles.x, 1);
        Foe(0, 85, foe);
        Run("frames 2");
        Assert.Null(t.GetTarget());
    }

    [Fact]
    public void LineOfSightIsBlockedOnlyByTheOccluderLayers()
    {
        LSTurret t = Rig(180, 30, 80);
        // Only the wall's layer is in the occluder mask. The wall stands at z 1.5, between the
        // pivot and the box at z 3.
        t.OccluderMask = 1 << TurretScenes.WallLayer;
        GameObject wall = new GameObject("Wall") { layer = TurretScenes.WallLayer };
        Build.Box(wall, new Vector3(2, 2, 0.2f));
        wall.transform.position = new Vector3(0, 0.35f, 1.5f);
        GameObject foe = Foe(0, 0);
        Run("frames 2");
        // With LineOfSight off the wall does not stop the lock.
        Assert.Same(foe, t.GetTarget());
        t.LineOfSight = true;
        Run("frames 2");
        Assert.Null(t.GetTarget());
        // Once the wall is on layer 0, outside the mask, it no longer blocks and the box is locked
        // again.
        wall.layer = 0;
        Run("frames 2");
        Assert.Same(foe, t.GetTarget());
    }

    /// <summary>
    /// Records reload notifications in the order they arrive.
    /// </summary>
    class Ear : MonoBehaviour
    {
        public List<string> got = new List<string>();
        void On_TurretNeedReload() { got.Add("need reload"); }
        void On_TurretReload(int n) { got.Add("reload " + n); }
    }

    [Fact]
    public void AmmunitionStaysWithinItsCapAndReloadWaitsItsTime()
    {
        LSTurret t = Rig(180, 30, 80);
        Ear ear = t.gameObject.AddComponent<Ear>();
        t.ProjectileType = LSTurret.Projectile_Type.Bullet;
        t.AutoShoot = true;
        t.DefaultAmmunitionCount = 40;
        // With a default of 40, setting 100 holds at 40, and Reload(20) from 30 also stops at 40.
        t.AmmunitionCount = 100;
        Assert.Equal(40, t.AmmunitionCount);
        t.AmmunitionCount = 30;
        t.Reload(20);
        Assert.Equal(40, t.AmmunitionCount);
        t.AmmunitionCount = 2;
        // Both rounds are spent by 0.6 s. The one-second reload leaves 0 at 1.5 s. At 1.7 s the
        // count is 38: the 40 reloaded, less two rounds fired since.
        t.ReloadTime = 1;
        Foe(0, 0);
        Run("wait 0.6");
        Assert.Equal(0, t.AmmunitionCount);
        Run("wait 0.9");
        Assert.Equal(0, t.AmmunitionCount);
        Run("wait 0.2");
        Assert.Equal(38, t.AmmunitionCount);
        // With AutoReload off, spending the last round sends "need reload" and no reload follows.
        t.AutoReload = false;
        t.AmmunitionCount = 1;
        Run("wait 2");
        Assert.Equal(new[] { "reload 20", "reload 40", "need reload" }, ear.got);
        t.AlternatedFire = true;
        t.Fire(); // by hand, with none left
        Run("frames 1");
        Assert.Equal((0, 0), (t.AmmunitionCount, Count<LSBullet>()));
    }

    [Fact]
    public void MissilesLeaveAfterTheLockTimeWaitBetweenSalvosAndHomeOnlyWhenLucky()
    {
        LSTurret t = Rig(180, 30, 80);
        t.Projectile = TurretScenes.MissilePrefab;
        t.AutoShoot = true;
        t.LockTime = 0.5f;
        t.MissileWaitingTime = 1;
        // A coefficient of 100 makes every missile home on the box. After it is set to 0, the next
        // salvo's two missiles have no target.
        t.TurretIACoef = 100;
        GameObject foe = Foe(0, 0);
        var salvos = new List<float>();
        for (int ammo = t.AmmunitionCount; salvos.Count < 2; Run("frames 1"))
            if (t.AmmunitionCount != ammo) { salvos.Add(Time.time); ammo = t.AmmunitionCount; }
        // The first salvo leaves 0.5 to 0.6 s in, after the lock time, and the second 1.5 to 1.6 s
        // later. Together they spend four rounds of the 100.
        Assert.InRange(salvos[0], 0.5f, 0.6f);
        Assert.InRange(salvos[1] - salvos[0], 1.5f, 1.6f);
        Assert.Equal(96, t.AmmunitionCount);
        Assert.All(Object.FindObjectsOfType(typeof(LSTracking)).Cast<LSTracking>(), m => Assert.Same(foe, m.target));
        t.TurretIACoef = 0;
        Run("wait 1.6");
        Assert.Equal(2, Object.FindObjectsOfType(typeof(LSTracking)).Cast<LSTracking>().Count(m => m.target == null));
        t.AutoShoot = t.AutoReload = false;
        t.AlternatedFire = true;
        t.AmmunitionCount = 0;
        for (int i = 0; i < 60; i++) { t.Fire(); Run("frames 1"); } // held by hand, with none left
        Assert.Equal(0, t.AmmunitionCount);
    }

    [Fact]
    public void ShotsGoTheirSpeedOnThePhysicsStep_AHandShotWithNoTargetGoesWhereTheTurretAims()
    {
        LSTurret t = Rig(180, 30, 80);
        t.ProjectileType = LSTurret.Projectile_Type.Bullet;
        Run("wait 1");
        // Fired by hand with nothing in reach, the bullet leaves along +z, where the rig aims.
        t.Fire();
        Run("frames 1");
        Assert.Equal(2, Count<LSBullet>()); // one a weapon
        Transform bullet = ((LSBullet)Object.FindObjectOfType(typeof(LSBullet))).transform;
        // The invader shot and the bare missile share the bullet's test conditions: speed 10, a
        // one-second life and physics movement.
        InvaderShoot shot = new GameObject("Shot").AddComponent<InvaderShoot>();
        shot.transform.position = new Vector3(5, 0, 0);
        LSTracking missile = new GameObject("Missile").AddComponent<LSTracking>();
        shot.speed = missile.speed = 10;
        shot.lifeTime = missile.lifeTime = 1;
        shot.usePhysic = missile.usePhysic = true;
        Vector3 from = bullet.position;
        Run("frames 9"); // 0.3 s at 10 a second
        // At 10 a second, 0.3 s is 3 units along z. The range allows for step timing.
        Assert.InRange(bullet.position.z - from.z, 2.8f, 3.1f);
        Assert.InRange(shot.transform.position.z, 2.8f, 3.1f);
        Assert.InRange(missile.transform.position.z, 2.8f, 3.1f);
        // Switching to Beam makes a hand shot create a beam in place of a bullet.
        t.ProjectileType = LSTurret.Projectile_Type.Beam;
        t.Fire();
        Run("frames 1");
        Assert.Equal(2, Count<LSBeam>()); // one a weapon
    }
}
