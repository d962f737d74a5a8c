using Complete;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The prefabs of a round, shared by the scenes that play one: the players, Louise, the coins and
/// the level scenery. The table's geometry: the centre is TableCentre; seat n sits at
/// SeatRadius, at the yaw CommonValues.fPlayerViewpointArray[n - 1], facing the centre; Louise
/// flies at FlightRadius, over each seat's coins and sensor, and through CheckPoint1 and
/// CheckPoint2 each lap.
/// </summary>
public static partial class Scenes
{
    internal static readonly string[] Levels = { "Classic", "Farm", "Medieval", "Meadow" };
    internal static readonly Vector3 TableCentre = new Vector3(0f, 5f, 0f);
    internal const float SeatRadius = 8f;
    internal const float FlightRadius = 6f;
    // Louise starts between seats 2 and 6, away from coins and checkpoints.
    private const float LouiseStartYaw = 112.5f;

    /// <summary>A place at the seat's yaw and distance from the centre, height above the table.</summary>
    internal static Vector3 Around(float yaw, float radius, float height = 0f) =>
        TableCentre + Quaternion.Euler(0f, yaw, 0f) * new Vector3(0f, height, -radius);

    /// <summary>A coin prefab of each level: PlayerHealth copies four of them onto each seat.</summary>
    internal static GameObject[] CoinPrefabs()
    {
        GameObject[] coins = new GameObject[Levels.Length];
        for (int level = 0; level < Levels.Length; level++)
        {
            coins[level] = Prefab(Levels[level] + "Coin");
            coins[level].AddComponent<PlayerCoin>();
            coins[level].AddComponent<BoxCollider>().size = Vector3.one * 0.5f;
        }
        return coins;
    }

    /// <summary>
    /// Player id's prefab (1-based), built to sit at the origin facing +z (the centre). Per level
    /// an arm (its HitArea rises into Louise's path on a full swing), a base and a holder of the
    /// coins' SpawnPoint1..4 under Louise's path (above height 4, where a level-0 coin is lost);
    /// the PlayerCanvas, the PlayerSensor and the PlayerProtection over the coins.
    /// </summary>
    internal static GameObject PlayerPrefab(int id, GameObject[] coins)
    {
        GameObject player = Prefab("Player" + id);
        Player look = player.AddComponent<Player>();
        PlayerMovement movement = player.AddComponent<PlayerMovement>();
        PlayerHealth health = player.AddComponent<PlayerHealth>();
        for (int i = 0; i < 3; i++)
        {
            player.AddComponent<AudioSource>();
        }
        look.playerId = movement.playerId = movement.playerIdChanged = health.playerId = id;
        look.playerArmArray = new GameObject[Levels.Length];
        look.playerBaseArray = new GameObject[Levels.Length];
        health.playerHealthObjArray = new GameObject[Levels.Length];
        health.playerCoinArray = coins;
        movement.soundHit = new AudioClip[Levels.Length];
        health.soundCoinAppear = new AudioClip[Levels.Length];
        health.soundCoinDisappear = new AudioClip[Levels.Length];
        for (int level = 0; level < Levels.Length; level++)
        {
            GameObject arm = At(Levels[level] + "Arm", player.transform, new Vector3(0f, -0.27f, 0.5f));
            arm.transform.localRotation = Quaternion.Euler(5f, 0f, 0f);
            arm.AddComponent<MeshRenderer>();
            arm.AddComponent<Rigidbody>().isKinematic = true;
            GameObject hit = At("HitArea", arm.transform, new Vector3(0f, 0f, 1.5f));
            hit.AddComponent<MeshRenderer>();
            hit.AddComponent<BoxCollider>().size = Vector3.one * 0.5f;
            arm.SetActive(false);
            look.playerArmArray[level] = arm;

            look.playerBaseArray[level] = Obj(Levels[level] + "Base", player.transform, false);
            look.playerBaseArray[level].AddComponent<Rigidbody>().isKinematic = true;

            GameObject holder = At(Levels[level] + "Coins", player.transform, new Vector3(0f, 0f, SeatRadius - FlightRadius));
            At("SpawnPoint1", holder.transform, new Vector3(-0.4f, 0f, 0f));
            At("SpawnPoint2", holder.transform, Vector3.zero);
            At("SpawnPoint3", holder.transform, new Vector3(0.4f, 0f, 0f));
            At("SpawnPoint4", holder.transform, new Vector3(0f, 0f, 0.4f));
            health.playerHealthObjArray[level] = holder;

            movement.soundHit[level] = Clip(Levels[level] + "Hit", 0.3f);
            health.soundCoinAppear[level] = Clip(Levels[level] + "CoinAppear", 0.5f);
            health.soundCoinDisappear[level] = Clip(Levels[level] + "CoinDisappear", 0.5f);
        }

        GameObject canvas = Ui("PlayerCanvas", player.transform);
        movement.playerCanvas = canvas.AddComponent<Canvas>();
        look.playerState = Label("State", canvas.transform);
        GameObject slider = Ui("HitSlider", canvas.transform);
        slider.AddComponent<Slider>();
        Ui("Fill", Ui("Fill Area", slider.transform).transform).AddComponent<Image>();

        GameObject sensor = At("PlayerSensor", player.transform, new Vector3(0f, 0.75f, SeatRadius - FlightRadius));
        sensor.AddComponent<PlayerSensor>().playerId = id;
        Trigger(sensor, 2f);
        Trigger(At("PlayerProtection", player.transform, new Vector3(0f, 0.75f, SeatRadius - FlightRadius)), 2f);
        return player;
    }

    /// <summary>
    /// Louise of a level: LouiseBase (a body LouiseMovement spins about y) carries LouiseArm, which
    /// carries LouiseObject (LouiseMovement, its own kinematic body and a box that meets the coins,
    /// sensors and checkpoints) and on it Louise (LouiseAnimator) and the LouiseCamera.
    /// CheckPoint1 and CheckPoint2 stay still, on opposite sides between seats.
    /// </summary>
    internal static GameObject LouisePrefab(int level)
    {
        GameObject louise = Prefab(Levels[level] + "Louise");
        GameObject louiseBase = Obj("LouiseBase", louise.transform);
        louiseBase.transform.localRotation = Quaternion.Euler(0f, LouiseStartYaw, 0f);
        louiseBase.AddComponent<MeshRenderer>();
        louiseBase.AddComponent<Rigidbody>();

        GameObject arm = Obj("LouiseArm", louiseBase.transform);
        arm.AddComponent<MeshRenderer>();
        arm.AddComponent<AudioSource>();
        arm.AddComponent<LouiseArm>().soundBouncing = Clip("Bouncing", 0.5f);

        GameObject plane = At("LouiseObject", arm.transform, new Vector3(0f, 0.75f, -FlightRadius));
        plane.AddComponent<MeshRenderer>();
        Rigidbody body = plane.AddComponent<Rigidbody>();
        body.isKinematic = true;
        plane.AddComponent<BoxCollider>().size = Vector3.one * 1.5f;
        plane.AddComponent<AudioSource>();
        plane.AddComponent<AudioSource>();
        Animator planeAnimator = plane.AddComponent<Animator>();
        LouiseMovement movement = plane.AddComponent<LouiseMovement>();
        movement.baseObject = louiseBase;
        movement.armObject = arm;
        movement.soundIdle = Clip("Idle");
        movement.soundLowSpeed = Clip("LowSpeed");
        movement.soundMediumSpeed = Clip("MediumSpeed");
        movement.soundHighSpeed = Clip("HighSpeed");
        movement.soundCrash = Clip("Crash", 0.5f);
        movement.soundHit = Clip("Hit", 0.3f);
        plane.AddComponent<ParticleSystem>();
        plane.AddComponent<LouiseEmission>().planeRigidbody = body;

        GameObject pilot = Obj("Louise", plane.transform);
        pilot.AddComponent<MeshRenderer>();
        for (int i = 0; i < 3; i++)
        {
            pilot.AddComponent<AudioSource>();
        }
        Animator animator = pilot.AddComponent<Animator>();
        StandIn.Engine.AddAnimatorState(animator, "Idle");
        StandIn.Engine.AddAnimatorState(animator, "Classic_Victory", 2f, "Idle");
        StandIn.Engine.AddAnimatorState(animator, "Classic_Happy");
        LouiseAnimator louiseAnimator = pilot.AddComponent<LouiseAnimator>();
        louiseAnimator.louiseAnimator = animator;
        louiseAnimator.louiseObjectAnimator = planeAnimator;
        louiseAnimator.soundLaughing = Clip("Laughing", 2f);
        louiseAnimator.soundVictory = Clip("Victory", 2f);
        At("LouiseCamera", plane.transform, new Vector3(0f, 2f, 3f)).AddComponent<Camera>();

        Trigger(At("CheckPoint1", louise.transform, Around(22.5f, FlightRadius, 0.75f) - TableCentre), 1f);
        Trigger(At("CheckPoint2", louise.transform, Around(202.5f, FlightRadius, 0.75f) - TableCentre), 1f);
        return louise;
    }

    /// <summary>A blank prefab of each level, named by the level and the part, e.g. "FarmGround".</summary>
    internal static GameObject[] LevelPrefabs(string part)
    {
        GameObject[] prefabs = new GameObject[Levels.Length];
        for (int level = 0; level < Levels.Length; level++)
        {
            prefabs[level] = Prefab(Levels[level] + part);
        }
        return prefabs;
    }

    /// <summary>The seats' colours: assets whose Text names the colour and whose SpriteRenderer
    /// holds it, as the player managers read them.</summary>
    internal static GameObject[] PlayerColors()
    {
        string[] names = { "RED", "BLUE", "GREEN", "YELLOW", "ORANGE", "PURPLE", "CYAN", "PINK" };
        Color[] colors = { Color.red, Color.blue, Color.green, Color.yellow, new Color(1f, 0.5f, 0f), new Color(0.5f, 0f, 1f), new Color(0f, 1f, 1f), new Color(1f, 0.4f, 0.7f) };
        GameObject[] array = new GameObject[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            array[i] = Prefab(names[i]);
            array[i].AddComponent<Text>().text = names[i];
            array[i].AddComponent<SpriteRenderer>().color = colors[i];
        }
        return array;
    }

    /// <summary>The eight seats' spawn points under parent, each facing the centre.</summary>
    internal static Transform[] SeatSpawnPoints(Transform parent)
    {
        Transform[] points = new Transform[CommonValues.fPlayerViewpointArray.Length];
        for (int i = 0; i < points.Length; i++)
        {
            float yaw = CommonValues.fPlayerViewpointArray[i];
            points[i] = At("SpawnPoint" + (i + 1), parent, Around(yaw, SeatRadius), yaw).transform;
        }
        return points;
    }

    private static void Trigger(GameObject go, float size)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = Vector3.one * size;
    }
}
