using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Le taureau, le second boss et la carte : salles construites comme celles de l'exemple.
/// </summary>
public class BossMapTests : GameTest
{
    // ---------------------------------------------------------------- taureau

    // Salle du taureau : RoomRoot de l'exemple, le groupe du taureau, le joueur en (3, 1.75)
    private static BullScript BullRoom()
    {
        BullScript bull = null;
        // The bull is taken from inside the scene builder, so it stays null until Room has run
        // that builder.
        Room("SalleTaureau", () => bull = Bull(Scenes.RoomRoot("SalleTaureau", new AudioClip("theme_salles", 90f))));
        Host.RunFrame();
        return bull;
    }

    // Groupe (animateur de mort) > taureau (x=24, course vers x=14, piliers jusqu'à x=20) > explosion
    private static BullScript Bull(GameObject root)
    {
        GameObject group = Prefabs.Child(root, "GroupeTaureau", Vector3.zero);
        AnimatorController groupAnim = new AnimatorController();
        groupAnim.AddState("combat", 1f, true);
        groupAnim.AddState("mort", 1f);
        // The source state is null, so the death trigger is not tied to the combat state.
        groupAnim.AddTransition(null, "mort", AnimatorCondition.Trigger("death"));
        group.AddComponent<Animator>().controller = groupAnim;

        GameObject obj = Scenes.Enemy(group, "Taureau", 24f, 2f, 2f, 2f);
        // Gravity is off, so the bull's height comes only from its jump and the top checked below
        // measures that arc.
        obj.GetComponent<Rigidbody2D>().gravityScale = 0;
        obj.AddComponent<BullHealthScript>().maxHp = 4;
        // Two DeathEventTrigger components sit on one object. Both events must be saved after the
        // death.
        obj.AddComponent<DeathEventTrigger>().gameEvent = GameEvent.demoDefeatBoss1;
        obj.AddComponent<DeathEventTrigger>().gameEvent = GameEvent.demoBullDoorOpen;
        GameObject kick = Prefabs.Child(obj, "Sabot", new Vector3(-1.2f, 0, 0));
        Prefabs.Box(kick, 1f, 1f, true);
        kick.AddComponent<AttackScript>().damage = 4;
        // The hoof stays inactive outside hoofKick, which shows it through shownChildren.
        kick.SetActive(false);
        // The lava is under the room root, outside the group. It must still be gone once the bull
        // dies.
        Prefabs.Child(root, "Lave", Vector3.zero).tag = "BullAOE";
        // The explosion is disabled until the death. The group is removed only after it has
        // played.
        Prefabs.Child(obj, "Explosion", Vector3.zero).AddComponent<ObjectExplosionScript>().enabled = false;

        BullScript bull = obj.AddComponent<BullScript>();
        bull.runCenterX = 14f;
        bull.runMaxX = 20f;

        AnimatorController c = new AnimatorController();
        c.AddState("idle", 1f, true);
        c.AddState("run", 0.5f, true);
        AnimatorState breath = c.AddState("fireBreath", 1.3f);
        breath.behaviours.Add(new BullFireBreathBehaviour { fireBreathPrefab = Host.Prefab(Flame) });
        breath.behaviours.Add(new BullAttackEndBehaviour());
        AnimatorState hoof = c.AddState("hoofKick", 0.8f);
        hoof.behaviours.Add(new BullAttackEndBehaviour());
        hoof.shownChildren.Add("Sabot");
        c.AddState("jump", 1.45f).behaviours.Add(new BullJumpBehaviour());
        c.AddState("fall", 0.5f, true);
        c.AddState("landing", 0.3f).behaviours.Add(new BullGroundedBehaviour { landingSound = new AudioClip("atterrissage") });
        c.AddTransition("idle", "run", AnimatorCondition.Bool("run", true));
        c.AddTransition("run", "idle", AnimatorCondition.Bool("run", false));
        foreach (string attack in new[] { "fireBreath", "hoofKick", "jump" })
        {
            c.AddTransition(null, attack, AnimatorCondition.Trigger(attack));
        }
        c.AddTransition("fireBreath", "idle", AnimatorCondition.End());
        c.AddTransition("hoofKick", "idle", AnimatorCondition.End());
        // The bool "falling" drives both jump to fall and fall to landing, so one flag ends the
        // flight.
        c.AddTransition("jump", "fall", AnimatorCondition.Bool("falling", true));
        c.AddTransition("fall", "landing", AnimatorCondition.Bool("falling", false));
        c.AddTransition("landing", "idle", AnimatorCondition.End());
        obj.AddComponent<Animator>().controller = c;
        return bull;
    }

    // Une flamme du souffle, qui brûle le joueur
    private static GameObject Flame()
    {
        GameObject flame = new GameObject("SouffleFeu");
        flame.layer = Prefabs.ENEMY_LAYER;
        Prefabs.Box(flame, 0.8f, 1f, true);
        flame.AddComponent<AttackScript>().damage = 3;
        flame.AddComponent<BullFireBreathScript>();
        return flame;
    }

    [Fact]
    public void BullFightsBreathesFireAndDiesWithItsGroup()
    {
        BullScript bull = BullRoom();
        AudioManager.ChangeMusic(Scenes.Music(bull.gameObject, new AudioClip("theme_taureau")), false, false, true);
        PlayerHealthScript player = Player().GetComponent<PlayerHealthScript>();
        Assert.NotNull(GameObject.Find("BossLifeUI(Clone)"));

        // course d'ouverture puis souffle de feu qui s'étend vers la gauche et brûle le joueur
        Host.RunFrames(620);
        // The opening run stops at 14.2, not at runCenterX (14).
        Assert.Equal(14.2f, bull.transform.localPosition.x, 2);
        List<float> flames = Object.FindObjectsOfType<BullFireBreathScript>().Select(f => f.transform.localPosition.x).ToList();
        // de 14.2 - 3.8 = 10.4 par pas de 0.8, jusqu'à 0.8 : la suivante passerait sous xMin (0.25)
        Assert.Equal(13, flames.Count);
        Assert.Equal(10.4f, flames.Max(), 2);
        Assert.Equal(0.8f, flames.Min(), 2);
        // The player starts at 30 hp, and one flame deals 3.
        Assert.True(player.hp < 30);

        // le joueur va frapper le taureau deux fois
        Program.Play("right:100");
        Program.Play("fire1");
        Program.Play("wait:20");
        Program.Play("fire1");
        GameObject group = bull.transform.parent.gameObject;
        Assert.Null(GameObject.Find("BossLifeUI(Clone)"));
        Assert.Equal("mort", group.GetComponent<Animator>().currentStateName);
        Assert.True(GameObject.FindWithTag("BullAOE") == null);
        // l'explosion dure 1 s, puis les événements de mort et le groupe retiré
        Assert.True(group != null);
        Assert.Empty(SaveData.getInstance().events);
        Host.RunFrames(40);
        Assert.True(group == null);
        Assert.Contains(GameEvent.demoDefeatBoss1, SaveData.getInstance().events);
        Assert.Contains(GameEvent.demoBullDoorOpen, SaveData.getInstance().events);
        // The room theme comes back in place of the bull theme set at the start.
        Assert.Equal("theme_salles", Music());
    }

    // Etats successifs de l'animateur pendant n images
    private static List<string> States(Animator animator, int frames, List<string> states = null)
    {
        // Only a fresh list starts with the current state. A list passed in is extended, so calls
        // can be chained.
        states = states ?? new List<string> { animator.currentStateName };
        for (int i = 0; i < frames; i++)
        {
            Host.RunFrame();
            // A state is recorded only when it changes, so a state held over many frames appears
            // once.
            if (states.Last() != animator.currentStateName) states.Add(animator.currentStateName);
        }
        return states;
    }

    [Fact]
    public void BullRunsFirstThenAttacksByRange()
    {
        BullScript bull = BullRoom();
        Animator animator = bull.GetComponent<Animator>();
        // 2 s : course d'ouverture ; 5 s plus tard, joueur loin : souffle
        List<string> states = States(animator, 420);
        Assert.Equal(new[] { "idle", "run", "idle", "fireBreath" }, states);
        // joueur proche (à gauche) : coup de sabot et souffle alternent
        Player().transform.position = new Vector3(12f, 1.7f, 0);
        States(animator, 930, states);
        Assert.Equal(new[] { "idle", "run", "idle", "fireBreath", "idle", "hoofKick", "idle", "fireBreath", "idle", "hoofKick" }, states);
    }

    [Fact]
    public void PlayerFarRightStartsTheJumpCycle()
    {
        BullScript bull = BullRoom();
        // Loin à droite dès le début : pas de saut vers sa propre place, la course d'abord
        Player().transform.position = new Vector3(30f, 1.7f, 0);
        Host.RunFrames(90);
        // After 90 frames the bull has not moved from x=24 toward the player.
        Assert.Equal(24f, bull.transform.localPosition.x);
        List<int> cycle = new List<int> { bull.jumpState };
        float top = 0;
        int flight = 0;
        // The loop stops after seven states, one full cycle and a restart, or after 1200 frames.
        for (int i = 0; i < 1200 && cycle.Count < 7; i++)
        {
            Host.RunFrame();
            if (cycle.Last() != bull.jumpState) cycle.Add(bull.jumpState);
            // Flight frames are counted only during the first state after 0.
            if (!bull.grounded && cycle.Count == 2) flight++;
            if (cycle.Count == 2) top = Mathf.Max(top, bull.transform.localPosition.y);
        }
        Assert.Equal(new[] { 0, 1, 2, 3, 4, 0, 1 }, cycle);
        // saut parabolique de 14 à 24 : 6 de haut à mi-parcours, 40/speed = 4 s
        Assert.Equal(8f, top, 1);
        // 4 s at 50 frames per second is 200 frames.
        Assert.InRange(flight, 200, 202);
    }

    // ---------------------------------------------------------------- second boss

    // Salle du second boss : RoomRoot de l'exemple et un BossSpawner avec sa musique
    private static BossSpawner Boss2Room()
    {
        Room("SalleBoss2", BuildBoss2Room);
        Host.RunFrame();
        // The room holds exactly one spawner.
        return Object.FindObjectsOfType<BossSpawner>()[0];
    }

    private static void BuildBoss2Room()
    {
        GameObject root = Scenes.RoomRoot("SalleBoss2", new AudioClip("theme_salles", 90f));
        BossSpawner spawner = Prefabs.Child(root, "Boss2Spawner", Vector3.zero).AddComponent<BossSpawner>();
        spawner.bossPrefab = Host.Prefab(Boss2);
        // la musique hors du spawner, qui retire son premier enfant
        spawner.bossMusic = Scenes.Music(root, new AudioClip("theme_boss2", 60f));
    }

    [Fact]
    public void SpawnerInAZonePlaysTheBossMusicOnlyInTheCurrentRoom()
    {
        // The room is added to the zone only for this test. The finally block restores the shared
        // room list even when an assert fails.
        Host.RegisterScene("SalleBoss2", BuildBoss2Room);
        Scenes.Rooms.Add("SalleBoss2");
        try
        {
            StartNewGame();
            Host.RunFrames(200);
            Assert.Equal("theme_salles", Music());
            Transform spawner = SceneManager.GetSceneByName("SalleBoss2").GetRootGameObjects()[0].transform.Find("Boss2Spawner");
            // This is the boss placed when the zone loaded. It must be destroyed once the room is
            // entered.
            Transform hidden = spawner.GetChild(0);
            // une porte vers la salle du boss, comme ChangeSceneScript
            SharedData data = SharedData.GetInstance();
            // The scene name is set before ChangeScene, as a door does.
            data.SetSceneName("SalleBoss2");
            data.zoneManager.ChangeScene("SalleBoss2");
            Host.RunFrames(200);
            Assert.Equal("theme_boss2", Music());
            // le boss posé au chargement de la zone est remplacé par un nouveau
            Assert.True(hidden == null);
            Assert.Equal(1, spawner.childCount);
            Assert.True(spawner.GetChild(0).gameObject.activeInHierarchy);
        }
        finally
        {
            Scenes.Rooms.Remove("SalleBoss2");
        }
    }

    // Boss2 (animateur de mort) > Corps (santé, explosion), ElecBall > Pattern P1/P2, Phase2 > 3 points faibles
    private static GameObject Boss2()
    {
        GameObject boss = new GameObject("Boss2");
        // The spawner sits at zero, and the boss keeps this world position once spawned.
        boss.transform.position = new Vector3(26f, 5f, 0);
        AnimatorController c = new AnimatorController();
        c.AddState("combat", 1f, true);
        c.AddState("mort", 1f);
        c.AddTransition(null, "mort", AnimatorCondition.Trigger("death"));
        boss.AddComponent<Animator>().controller = c;

        GameObject body = Prefabs.Child(boss, "Corps", Vector3.zero);
        body.tag = "Enemy";
        body.layer = Prefabs.ENEMY_LAYER;
        Prefabs.Box(body, 3f, 3f, false);
        body.AddComponent<SpriteRenderer>().sprite = Prefabs.Blank(3f, 3f);
        body.AddComponent<AudioSource>();
        body.AddComponent<Boss2HealthScript>().maxHp = 6;
        Prefabs.Child(body, "Explosion", Vector3.zero).AddComponent<ObjectExplosionScript>().enabled = false;

        GameObject ball = Prefabs.Child(boss, "ElecBall", new Vector3(-3f, 0, 0));
        // Only P1 runs at the start. P2 takes over once phase 1 is beaten.
        Pattern(ball, "Pattern P1").enabled = true;
        Pattern(ball, "Pattern P2").enabled = false;

        GameObject phase2 = Prefabs.Child(boss, "Phase2", Vector3.zero);
        Boss2Phase2Script script = phase2.AddComponent<Boss2Phase2Script>();
        script.gameEvent = GameEvent.demoDefeatBoss2;
        script.frequency = 2f;
        // Phase 2 stays disabled until the body's health is gone.
        script.enabled = false;
        for (int i = 0; i < 3; i++)
        {
            // The weak points sit at x = -2, 0 and 2, below the body.
            GameObject weak = Prefabs.Child(phase2, "PointFaible" + i, new Vector3(2f * i - 2f, -2f, 0));
            weak.tag = "Enemy";
            Prefabs.Box(weak, 1f, 1f, false);
            weak.AddComponent<WeakPointHealthScript>().maxHp = 2;
            // All weak points start hidden, and phase 2 shows them one at a time.
            weak.SetActive(false);
        }
        // The prefab is inactive. The spawner's copy must be active in the hierarchy.
        boss.SetActive(false);
        return boss;
    }

    // Tirs visés : 1 s après l'activation, puis toutes les 2 s, 0.5 + 1 s de tirs toutes les 0.25 s
    private static PatternManager Pattern(GameObject ball, string name)
    {
        GameObject obj = Prefabs.Child(ball, name, Vector3.zero);
        PatternManager manager = obj.AddComponent<PatternManager>();
        manager.offset = 1f;
        PlayerTargetedShotPattern shots = obj.AddComponent<PlayerTargetedShotPattern>();
        shots.bulletPrefab = Host.Prefab(Bullet);
        shots.duration = 1f;
        shots.frequency = 0.25f;
        shots.bulletSpeed = 5f;
        shots.callFrequency = 2f;
        return manager;
    }

    private static GameObject Bullet()
    {
        GameObject bullet = new GameObject("BouleElec");
        Rigidbody2D body = bullet.AddComponent<Rigidbody2D>();
        // Kinematic and without gravity, the bullet only follows its StraightMoveScript direction.
        body.isKinematic = true;
        body.gravityScale = 0;
        Prefabs.Box(bullet, 0.4f, 0.4f, true);
        bullet.AddComponent<AttackScript>().damage = 2;
        bullet.AddComponent<StraightMoveScript>();
        return bullet;
    }

    private static string Music()
    {
        AudioSource source = GameObject.Find("AudioManager").GetComponent<AudioSource>();
        // This gives null when the source is silent, so a stopped track never matches a clip name.
        return source.isPlaying ? source.clip.name : null;
    }

    [Fact]
    public void SecondBossFightsInTwoPhasesUntilTheWinScreen()
    {
        BossSpawner spawner = Boss2Room();
        Transform boss = spawner.transform.GetChild(0);
        Transform p1 = boss.Find("ElecBall").Find("Pattern P1");
        Transform phase2 = boss.Find("Phase2");
        Assert.Equal(new Vector3(26f, 5f, 0), boss.position);
        Host.RunFrames(200);
        Assert.Equal("theme_boss2", Music());

        // la barre de vie attend l'intro ; les tirs visés partent déjà
        Assert.Null(GameObject.Find("BossLifeUI(Clone)"));
        Assert.True(p1.childCount > 0);
        // The life bar waits for demoStartBoss2, even though the aimed shots have already begun.
        SaveData.setTrigger(GameEvent.demoStartBoss2, true, spawner.gameObject.scene);
        Host.RunFrame();
        Assert.NotNull(GameObject.Find("BossLifeUI(Clone)"));

        // défaite de la phase 1 : gris, tirs arrêtés, explosion puis phase 2
        Boss2HealthScript health = boss.GetComponentInChildren<Boss2HealthScript>();
        // 6 damage equals maxHp, so exactly phase 1 is beaten.
        health.Damage(6, Player());
        // A red channel of 0.625 is the grey tint of the beaten body.
        Assert.Equal(0.625f, health.GetComponent<SpriteRenderer>().color.r);
        Assert.False(p1.GetComponent<PatternManager>().enabled);
        // 60 frames (1.2 s) cover the explosion before phase 2 starts.
        Host.RunFrames(60);
        Assert.True(phase2.GetComponent<Boss2Phase2Script>().enabled);
        Assert.True(boss.Find("ElecBall").Find("Pattern P2").GetComponent<PatternManager>().enabled);

        // chaque bascule (101 pas) montre un autre point ; le dernier enfant brisé un pas avant la
        // bascule : un autre est montré
        Transform last = phase2.GetChild(2);
        WeakPointHealthScript point = null;
        // since counts the frames since the shown point last changed. It is reset to -1 and the
        // loop's since++ brings it to 0.
        for (int frame = 0, since = 0; frame < 600; frame++, since++)
        {
            // The last child is broken at frame 99, one before the switch, and another point must
            // then be shown.
            if (since == 99 && point.transform == last) point.Damage(2, Player());
            Host.RunFrame();
            WeakPointHealthScript now = phase2.GetComponentInChildren<WeakPointHealthScript>();
            if (now != point) { point = now; since = -1; }
            // A switch happens at least every 100 frames.
            Assert.True(since < 100);
        }
        Assert.True(last == null);

        // points faibles un à la fois ; tous brisés : le boss meurt et l'écran de victoire s'affiche
        for (int broken = 0; broken < 2; broken++)
        {
            List<WeakPointHealthScript> shown = phase2.GetComponentsInChildren<WeakPointHealthScript>().ToList();
            Assert.Single(shown);
            shown[0].Damage(2, Player());
            Host.RunFrames(2);
        }
        Host.RunFrames(60);
        // Breaking the last weak point kills the boss. The win screen then pauses the game, and
        // only the defeat event stays saved.
        Assert.True(boss == null);
        Assert.NotNull(GameObject.Find("WinLayout(Clone)"));
        Assert.Equal(0, Time.timeScale);
        Assert.Contains(GameEvent.demoDefeatBoss2, SaveData.getInstance().events);
        Assert.DoesNotContain(GameEvent.demoStartBoss2, SaveData.getInstance().events);
    }

    // Phase 1 vaincue, puis les trois points faibles brisés
    private static void Defeat(Transform boss)
    {
        boss.GetComponentInChildren<Boss2HealthScript>().Damage(6, Player());
        Host.RunFrames(60);
        for (int broken = 0; broken < 3; broken++)
        {
            boss.Find("Phase2").GetComponentInChildren<WeakPointHealthScript>().Damage(2, Player());
            Host.RunFrames(2);
        }
        Host.RunFrames(60);
    }

    [Fact]
    public void BeatenBossShowsNoBarAndNoWinScreen()
    {
        // The boss is already beaten and started, so neither the bar nor the win screen may
        // appear.
        SaveData.getInstance().events.AddRange(new[] { GameEvent.demoDefeatBoss2, GameEvent.demoStartBoss2 });
        Transform boss = Boss2Room().transform.GetChild(0);
        Host.RunFrames(10);
        Assert.Null(GameObject.Find("BossLifeUI(Clone)"));
        Defeat(boss);
        Assert.True(boss == null);
        Assert.Null(GameObject.Find("WinLayout(Clone)"));
        Assert.Equal(1, Time.timeScale);
        // The start event is removed, and the defeat event is not added a second time.
        Assert.Equal(new[] { GameEvent.demoDefeatBoss2 }, SaveData.getInstance().events);
    }

    [Fact]
    public void RevealedMapGivesTheOtherWinScreen()
    {
        // A revealed map switches the win screen to the alternate layout.
        SaveData.getInstance().events.Add(GameEvent.demoMapRevealed);
        Defeat(Boss2Room().transform.GetChild(0));
        Assert.NotNull(GameObject.Find("WinAltLayout(Clone)"));
        Assert.Null(GameObject.Find("WinLayout(Clone)"));
    }

    [Fact]
    public void PatternsRunOneAtATimeAndShotsAimAtThePlayer()
    {
        PlayerTargetedShotPattern[] shots = null;
        Room("SalleBoss2", () =>
        {
            GameObject root = Scenes.RoomRoot("SalleBoss2", new AudioClip("theme_salles", 90f));
            GameObject ball = Pattern(Prefabs.Child(root, "ElecBall", new Vector3(26f, 5f, 0)), "Pattern P1").gameObject;
            // A second pattern goes on the same object. Both patterns must never be active at
            // once.
            ball.AddComponent<PlayerTargetedShotPattern>().bulletPrefab = Host.Prefab(Bullet);
            shots = ball.GetComponents<PlayerTargetedShotPattern>();
            // The first pattern keeps duration 1 s. The second lasts 0.5 s and fires every 0.5 s.
            shots[0].callFrequency = shots[1].callFrequency = 0.5f;
            shots[1].duration = shots[1].frequency = 0.5f;
        });
        Transform ball = shots[0].transform;
        int[] first = { -1, -1 };
        Vector3 aim = Vector3.zero;
        for (int frame = 1; frame < 200; frame++)
        {
            Host.RunFrame();
            Assert.False(shots[0].isActive && shots[1].isActive);
            for (int p = 0; p < 2; p++)
            {
                if (first[p] < 0 && shots[p].isActive) first[p] = frame;
            }
            // le joueur se déplace après le premier tir
            if (frame == first[0])
            {
                // The aim is taken before the player moves, so the first bullet must keep the old
                // direction.
                aim = (Player().transform.position - ball.position).normalized;
                Player().transform.position = new Vector3(10f, 1.7f, 0);
            }
        }
        // 1 s de décalage puis 0.5 s ; le second attend la fin du premier (0.5 + 1 s)
        Assert.InRange(first[0], 75, 77);
        // The second waits for the first to end: 0.5 + 1 s = 1.5 s, or 75 frames.
        Assert.InRange(first[1] - first[0], 75, 77);
        Vector2 dir0 = ball.GetChild(0).GetComponent<StraightMoveScript>().direction;
        Vector2 dir1 = ball.GetChild(1).GetComponent<StraightMoveScript>().direction;
        Vector2 toNew = (Player().transform.position - ball.position).normalized;
        Assert.Equal(aim.x, dir0.x, 3);
        Assert.Equal(aim.y, dir0.y, 3);
        Assert.Equal(toNew.x, dir1.x, 2);
        Assert.Equal(toNew.y, dir1.y, 2);
    }

    // ---------------------------------------------------------------- carte

    private static int Tiles(RoomMapScript map)
    {
        // Inactive tiles count too, so a hidden map can be checked.
        return map.GetComponentsInChildren<SpriteRenderer>(true).Count(r => r.name == "DepthMask(Clone)");
    }

    [Fact]
    public void ExploringRoomsClearsTheirMapTiles()
    {
        StartNewGame();
        RoomMapScript map = SharedData.GetCurrentRoomMapScript();
        GameObject nextMap = SceneManager.GetSceneByName("Salle2").GetRootGameObjects()[0].GetComponentInChildren<RoomMapScript>(true).gameObject;
        Assert.Equal("Salle1", map.name);
        Assert.False(nextMap.activeSelf);
        // 9 x 3 tuiles de 4 unités ; la vue de départ (x 0 à 17.8) en a retiré 5 colonnes
        Assert.Equal(12, Tiles(map));
        Assert.Equal(15, SaveData.getInstance().rooms["Salle1"].cases.Count);

        // traversée de la salle : tout est dévoilé, et la carte de Salle2 apparaît, couverte
        Program.Play("right:300");
        Assert.Equal("Salle2", SharedData.GetCurrentRoomMapScript().name);
        Assert.Equal(0, Tiles(map));
        Assert.True(SaveData.getInstance().rooms["Salle1"].exploree);
        Assert.True(nextMap.activeSelf);
        Assert.Equal(12, Tiles(nextMap.GetComponent<RoomMapScript>()));
    }

    // Deux cartes de salle 36x12 (9 x 3 tuiles de 4), dans une scène, comme RoomRoot les pose
    private static RoomMapScript[] Maps()
    {
        RoomMapScript[] maps = new RoomMapScript[2];
        Room("Cartes", () =>
        {
            GameObject root = new GameObject("Racine");
            maps[0] = Scenes.RoomMap(root, "Carte1");
            maps[1] = Scenes.RoomMap(root, "Carte2");
        });
        return maps;
    }

    [Fact]
    public void MapTilesCoverTheRoomAndTheViewRemovesTheCellsItReaches()
    {
        // Carte1 déjà visitée : ses cases explorées restent découvertes
        SaveData.getInstance().rooms["Carte1"] = new RoomData { visitee = true, cases = new List<string> { "0,0", "8,2" } };
        RoomMapScript[] maps = Maps();
        // The two saved cells stay uncovered: 27 - 2 = 25.
        Assert.Equal(25, Tiles(maps[0]));
        Assert.False(maps[1].gameObject.activeSelf);
        maps[1].Activate();
        List<Vector3> tiles = maps[1].GetComponentsInChildren<SpriteRenderer>().Where(r => r.name == "DepthMask(Clone)").Select(r => r.transform.localPosition).ToList();
        Assert.Equal(27, tiles.Count);
        // Tiles are centred on the map, 9 columns from -16 to 16 and 3 rows from -4 to 4.
        Assert.Equal(new Vector3(-16f, -4f, 0), tiles.First());
        Assert.Equal(new Vector3(16f, 4f, 0), tiles.Last());

        // un bord compte une case s'il y entre d'au moins 0.99
        List<string> cases = SaveData.getInstance().rooms["Carte2"].cases;
        // Cells are counted from the room's lower-left corner. At x=3.02, column 0 gets 0.98 (<
        // 0.99) and column 1 gets 3.02, so only "1,0" is added.
        Assert.False(maps[1].RemoveTiles(new Vector3(3.02f, 0, 0), new Vector3(4f, 4f, 0)));
        Assert.Equal(new[] { "1,0" }, cases);
        // At x=3, column 0 gets 1.0 ≥ 0.99, so "0,0" is added.
        maps[1].RemoveTiles(new Vector3(3f, 0, 0), new Vector3(4f, 4f, 0));
        // 0.98 into column 2 is not enough. The width of 1 below is.
        maps[1].RemoveTiles(new Vector3(8f, 4f, 0), new Vector3(0.98f, 4f, 0));
        Assert.Equal(new[] { "1,0", "0,0" }, cases);
        maps[1].RemoveTiles(new Vector3(8f, 4f, 0), new Vector3(1f, 4f, 0));
        Assert.Equal(new[] { "1,0", "0,0", "2,1" }, cases);
        // 27 - 3 cells = 24.
        Assert.Equal(24, Tiles(maps[1]));
    }

    [Fact]
    public void CompletARevealsTheRoomAndTheTwentyFirstRevealsTheSecret()
    {
        // 19 rooms are already explored, so Carte2 is the 20th and Carte1 the 21st.
        for (int i = 0; i < 19; i++)
        {
            SaveData.getInstance().rooms["Salle" + i] = new RoomData { visitee = true, exploree = true };
        }
        RoomMapScript[] maps = Maps();
        // à la moitié des cases, toute la salle se dévoile (20e salle : pas encore le secret)
        maps[1].completA = 0.5f;
        maps[1].Activate();
        // Row 0 is 9 of 27 cells, a third, which is below completA.
        Assert.False(maps[1].RemoveTiles(new Vector3(0, 0, 0), new Vector3(36f, 3f, 0)));
        // Five cells of row 1 make 14 of 27, which passes one half.
        Assert.True(maps[1].RemoveTiles(new Vector3(0, 4f, 0), new Vector3(20f, 3f, 0)));
        Host.RunFrame();
        Assert.Equal(0, Tiles(maps[1]));
        Assert.True(SaveData.getInstance().rooms["Carte2"].exploree);
        // Once the room is explored, its cell list is emptied.
        Assert.Empty(SaveData.getInstance().rooms["Carte2"].cases);
        Assert.Empty(SaveData.getInstance().events);

        // completA à 1 : il faut toutes les cases ; la 21e salle dévoilée lance le secret
        maps[0].Activate();
        // 8 columns × 3 rows = 24 of 27 cells. With completA at 1 that is not enough.
        Assert.False(maps[0].RemoveTiles(new Vector3(0, 0, 0), new Vector3(32f, 12f, 0)));
        Assert.Empty(SaveData.getInstance().events);
        // The last column completes the map, and this 21st revealed room adds both events in this
        // order.
        Assert.True(maps[0].RemoveTiles(new Vector3(32f, 0, 0), new Vector3(4f, 12f, 0)));
        Assert.Equal(new[] { GameEvent.demoMapRevealed, GameEvent.demoPlaySecretSong }, SaveData.getInstance().events);
    }
}
