// The turret-kit demo's scenes (MainMenu, Demo, the events, line-of-sight and manual-control examples), built in
// code as the Unity scenes held them, with blank placeholder art. Invaders and targets sit on layer 8, walls on
// layer 9, turrets on layer 10 (the layer the invaders' shots hit).
using System.Collections.Generic;
using UnityEngine;

public static class TurretScenes
{
    public const int EnemyLayer = 8, WallLayer = 9, TurretLayer = 10;
    public static GameObject BulletPrefab, MissilePrefab, InvaderBulletPrefab, ExplosionPrefab, ManualEnemyPrefab;
    public static GameObject[] InvaderPrefabs;
    static Texture2D crossHair;

    public static void Register()
    {
        using (Host.AssetScope())
        {
            BulletPrefab = Shape("Bullet", Color.yellow);
            MissilePrefab = Shape("Missile", Color.white);
            InvaderBulletPrefab = Shape("InvaderBullet", Color.red);
            ExplosionPrefab = Build.Obj("Explosion");
            Build.Add<ParticleSystem>(ExplosionPrefab);
            InvaderPrefabs = new[]
            {
                Invader("InvaderGreen", Color.green, false),
                Invader("InvaderBlue", new Color(0, 0, 1), false),
                Invader("InvaderOrange", new Color(1, 0.5f, 0), false),
            };
            ManualEnemyPrefab = Invader("Invader", Color.red, true);
        }
        crossHair = new Texture2D(75, 75) { name = "crossHair" };
        Host.RegisterScene("MainMenu", MainMenu);
        Host.RegisterScene("Demo", Demo);
        Host.RegisterScene("Example-Event-Moving", EventMoving);
        Host.RegisterScene("Example-LineOfSight-BeamWeapon", LineOfSight);
        Host.RegisterScene("Example-manual-control", ManualControl);
    }

    // Main menu: the turret faces the camera and aims at the "Menu" point under the mouse; OnGUI has the buttons.
    public static void MainMenu()
    {
        MakeCamera(new Vector3(0, 0.5f, -2), new Vector3(0, 0.3f, 0));
        LSTurret turret = HandTurret(Turret("Turret", 2));
        Place(turret, new Vector3(0, -0.4f, 1.2f), 180);
        GameObject go = Build.Root("Menu");
        Menu menu = Build.Add<Menu>(go);
        menu.turret = turret;
        menu.crossHair = crossHair;
        go.SetActive(true);
    }

    // All turrets: a gun turret (left) and a missile turret (right) face the invaders' area around the origin.
    public static void Demo()
    {
        MakeCamera(new Vector3(0, 3, -6.5f), new Vector3(0, 0.5f, 1));
        LSTurret gun = Turret("GunTurret", 2);
        gun.Projectile = BulletPrefab;
        gun.DetectionRadius = 6;
        gun.FiringRate = 0.3f;
        gun.MaxLife = 3000;
        gun.DefaultAmmunitionCount = 40;
        gun.AutoReload = false;
        Build.Add<TurretSelfNotification>(gun.gameObject);
        Place(gun, new Vector3(-2, 0, -1), 0);

        LSTurret missile = Turret("MissileTurret", 4);
        missile.ProjectileType = LSTurret.Projectile_Type.Tracking;
        missile.Projectile = MissilePrefab;
        missile.DetectionRadius = 8;
        missile.TurretAI = LSTurret.AI_Level.Medium;
        missile.LockTime = 0.5f;
        missile.MissileWaitingTime = 1;
        missile.FlyingTime = 4;
        missile.MissileSpeed = 3;
        missile.MissileRotationSpeed = 300;
        missile.DefaultAmmunitionCount = 20;
        missile.ReloadTime = 3;
        Place(missile, new Vector3(2, 0, -1), 0);

        GameObject spawn = Build.Root("Spawn");
        Build.Add<SpawnInvader>(spawn).enemies = InvaderPrefabs;
        spawn.SetActive(true);

        // Out of the gun turret's range, within the missile turret's: it sees lock, fire, hit and unlock.
        GameObject purple = Target("PurpleInvader", null, new Vector3(3.5f, 1, 4.5f), new Color(0.6f, 0, 0.8f));
        Renderer r = purple.GetComponent<Renderer>();
        Material[] mats = new Material[5];
        for (int i = 0; i < 5; i++) mats[i] = Colored("Purple" + i, i == 0 ? Color.white : new Color(0.6f, 0, 0.8f));
        r.materials = mats;
        Build.Add<InvaderNotification>(purple);
        Build.Add<SmileyNotification>(purple);
        purple.SetActive(true);

        GameObject gui = Build.Root("TurretGui");
        Build.Add<TurretGui>(gui);
        gui.SetActive(true);
    }

    // Events: targets ride Moving platforms and TurnObject spinners past a turret that logs what it sends and gets.
    public static void EventMoving()
    {
        MakeCamera(new Vector3(0, 4, -6), new Vector3(0, 0.5f, 1));
        LSTurret turret = Turret("Turret", 2);
        turret.Projectile = BulletPrefab;
        turret.DetectionRadius = 6;
        turret.ProjectileDamagePower = 10;
        Build.Add<TurretSelfNotification>(turret.gameObject);
        Build.Add<EventTurretDocumentation>(turret.gameObject);
        Place(turret, Vector3.zero, 0);

        Platform("MovingPlatform1", new Vector3(-3, 0, 3), Vector3.right, 6, true);
        Platform("MovingPlatform2", new Vector3(3.5f, 0.5f, -1), Vector3.forward, 4, false);
        Spinner("Spinner1", new Vector3(-2.5f, 0.5f, 0.5f), new Vector3(0, 60, 0), new Vector3(1, 0, 0));
        Spinner("Spinner2", new Vector3(2, 1, 2.5f), new Vector3(0, 0, 90), new Vector3(0, 0.8f, 0));
    }

    // Line of sight: the beam turret "Turret" burns the "Target" going to and fro; at its right end the "Wall" hides it.
    public static void LineOfSight()
    {
        MakeCamera(new Vector3(0, 3, -4), new Vector3(0, 0.5f, 2));
        LSTurret turret = Turret("Turret", 1);
        turret.ProjectileType = LSTurret.Projectile_Type.Beam;
        turret.ProjectileDamagePower = 50;
        turret.DetectionRadius = 6;
        turret.OccluderMask = 1 << WallLayer;
        turret.DefaultAmmunitionCount = 500;
        turret.ReloadTime = 1;
        turret.BeamEffects = new List<LSBeamEffect>
        {
            new LSBeamEffect { beamTexture = new Texture2D(32, 8) { name = "beam" }, beamColor = Color.red,
                beamSize = new Vector2(0.05f, 0.05f), beamMove = new Vector2(2, 0) },
        };
        Place(turret, Vector3.zero, 0);

        GameObject target = Build.Root("Target");
        target.layer = EnemyLayer;
        target.transform.position = new Vector3(-2, 0.5f, 4);
        Build.Box(target, new Vector3(0.5f, 0.5f, 0.5f));
        Build.Add<Renderer>(target).material = Colored("Target", Color.green);
        AddMoving(target, Vector3.right, 4);
        target.SetActive(true);

        GameObject wall = Build.Obj("Wall", null, 1.5f, 0.5f, 2.5f);
        wall.layer = WallLayer;
        Build.Box(wall, new Vector3(1.5f, 2, 0.2f));
        Build.Add<Renderer>(wall).material = Colored("Wall", new Color(0.5f, 0.5f, 0.5f));

        GameObject gui = Build.Root("GuiLOS");
        Build.Add<GuiLOS>(gui);
        gui.SetActive(true);
    }

    // Manual control: the "Player" point under the mouse is the target of the gun turret, which sits at the camera so
    // that its shots go on along the line under the mouse; the invaders stand and shoot back.
    public static void ManualControl()
    {
        MakeCamera(new Vector3(0, 1.2f, -6), new Vector3(0, 0.8f, 0.75f));
        LSTurret turret = HandTurret(Turret("GunTurret", 2));
        turret.DetectionRadius = 20;
        Place(turret, new Vector3(0, 0.85f, -5.9f), 0);

        GameObject spawn = Build.Root("Spawn");
        Build.Add<SpawnInvader>(spawn).enemies = new[] { ManualEnemyPrefab };
        spawn.SetActive(true);

        GameObject go = Build.Root("Player");
        Player player = Build.Add<Player>(go);
        player.turret = turret;
        player.crossHair = crossHair;
        go.SetActive(true);
    }

    // An inactive turret: root (LSTurret, its collider on the turret layer, the shot sound) > [BodyAxis] > [CanonAxis]
    // > [Weapon] x n. Set its values, then Place it (which activates it).
    public static LSTurret Turret(string name, int weapons)
    {
        GameObject root = Build.Root(name);
        root.layer = TurretLayer;
        Build.Box(root, new Vector3(0.6f, 0.6f, 0.6f)).center = new Vector3(0, 0.25f, 0);
        AudioSource audio = Build.Add<AudioSource>(root);
        audio.clip = Build.Clip(name + "Shot");
        audio.playOnAwake = false;
        Transform body = Build.Obj("[BodyAxis]", root.transform, 0, 0.15f, 0).transform;
        Build.Add<Renderer>(body.gameObject).material = Colored(name + "Body", new Color(0.5f, 0.5f, 0.5f));
        Transform canon = Build.Obj("[CanonAxis]", body, 0, 0.2f, 0).transform;
        for (int i = 0; i < weapons; i++)
            Build.Obj("[Weapon]", canon, (i % 2 == 0 ? -1 : 1) * (0.06f + 0.06f * (i / 2)), 0.04f * (i / 2), 0.3f);
        LSTurret t = Build.Add<LSTurret>(root);
        t.TargetLayer = 1 << EnemyLayer;
        t.TargetTag = "";
        t.MinYawRotation = 180;
        t.MaxYawRotation = 180;
        t.MinPitchRotation = 30;
        t.MaxPitchRotation = 80;
        t.ProjectileRadius = 0.05f;
        t.BulletSpeed = 10;
        return t;
    }

    // A turret that only follows the point it is given and fires when told (Menu, Player).
    static LSTurret HandTurret(LSTurret t)
    {
        t.Projectile = BulletPrefab;
        t.EnableRadar = false;
        t.AutoShoot = false;
        t.ThreatPriority = false;
        t.DetectionRadius = 10;
        t.MinPitchRotation = 90;
        t.MaxPitchRotation = 90;
        return t;
    }

    static void Place(LSTurret t, Vector3 position, float yaw)
    {
        t.transform.position = position;
        t.transform.rotation = Quaternion.Euler(0, yaw, 0);
        t.gameObject.SetActive(true);
    }

    static void MakeCamera(Vector3 position, Vector3 lookAt)
    {
        GameObject go = Build.Obj("Main Camera", null, position.x, position.y, position.z);
        go.tag = "MainCamera";
        go.transform.LookAt(lookAt);
        Build.Add<Camera>(go);
        Build.Add<AudioListener>(go);
    }

    // A target on the enemy layer (inactive when it is a root, so the caller can add to it first).
    static GameObject Target(string name, Transform parent, Vector3 local, Color color)
    {
        GameObject go = parent == null ? Build.Root(name) : Build.Obj(name, parent, local.x, local.y, local.z);
        if (parent == null) go.transform.position = local;
        go.layer = EnemyLayer;
        Build.Box(go, new Vector3(0.4f, 0.4f, 0.4f));
        Build.Add<Renderer>(go).material = Colored(name, color);
        return go;
    }

    static Moving AddMoving(GameObject go, Vector3 direction, float distance)
    {
        Moving m = Build.Add<Moving>(go);
        m.direction = direction;
        m.distance = distance;
        m.waitingTime = 2;
        m.acceleration = 0.5f;
        m.maxSpeed = 1.5f;
        m.amortization = 1;
        m.endRadius = 0.05f;
        return m;
    }

    static void Platform(string name, Vector3 position, Vector3 direction, float distance, bool notify)
    {
        GameObject go = Build.Root(name);
        go.transform.position = position;
        Build.Box(go, new Vector3(1, 0.1f, 1));
        AddMoving(go, direction, distance);
        GameObject target = Target(name.Replace("MovingPlatform", "Target"), go.transform, new Vector3(0, 0.4f, 0), new Color(0, 1, 1));
        if (notify) Build.Add<InvaderNotification>(target);
        go.SetActive(true);
    }

    static void Spinner(string name, Vector3 position, Vector3 turn, Vector3 arm)
    {
        GameObject go = Build.Root(name);
        go.transform.position = position;
        Build.Add<TurnObject>(go).turn = turn;
        Target(name.Replace("Spinner", "SpinTarget"), go.transform, arm, new Color(1, 0, 1));
        go.SetActive(true);
    }

    static GameObject Shape(string name, Color color)
    {
        GameObject go = Build.Obj(name);
        Build.Add<Renderer>(go).material = Colored(name, color);
        return go;
    }

    // Invader prefab: a flying rigidbody on the enemy layer with InvaderAI; the manual-control one stands still
    // (kinematic) and also carries IvaderAttack.
    static GameObject Invader(string name, Color color, bool manual)
    {
        GameObject go = Shape(name, color);
        go.layer = EnemyLayer;
        Build.Box(go, new Vector3(0.4f, 0.4f, 0.4f));
        Rigidbody body = Build.Add<Rigidbody>(go);
        body.useGravity = false;
        body.drag = 8;
        body.isKinematic = manual;
        InvaderAI ai = Build.Add<InvaderAI>(go);
        ai.explosion = ExplosionPrefab;
        ai.bullet = InvaderBulletPrefab;
        if (manual) Build.Add<IvaderAttack>(go).bullet = InvaderBulletPrefab;
        return go;
    }

    static Material Colored(string name, Color color)
    {
        Material m = Build.Mat(name);
        m.color = color;
        return m;
    }
}
