/*
 * Builds every scene of the demo in code. RegisterAll creates the two room themes and gives the
 * host one builder per scene name, and the host runs that builder when the scene is loaded. Title
 * builds the menu with its three buttons. Zone builds the shared cameras, the life bar and the
 * zone manager that lists the rooms. Each room builder starts from RoomRoot and adds doors, entry
 * points, walls and the room's content. All positions assume a 36 by 12 room whose ground top is
 * at y 1.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The host's part: the scenes of the demo as the engine would load them (title, Zone_Demo and
/// three rooms), built from the game's own scripts. Every rule stays in the scripts.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Order of the rooms given to the ZoneManagerScript; Zone copies it into a new list.
    /// </summary>
    public static readonly List<string> Rooms = new List<string> { "Salle1", "Salle2", "Salle3" };
    /// <summary>
    /// Room size in world units; the ground, the walls, the room map and the camera's map size are
    /// all derived from these two values.
    /// </summary>
    public const float ROOM_WIDTH = 36f;
    public const float ROOM_HEIGHT = 12f;

    /// <summary>
    /// One clip object is shared by Salle1 and Salle2. A music change that compares clips, as
    /// AudioManager.Change does, therefore keeps the music playing when the player moves between
    /// those two rooms.
    /// </summary>
    private static AudioClip roomTheme;
    private static AudioClip caveTheme;

    // Charge les prefabs et enregistre les scènes auprès du moteur
    public static void RegisterAll()
    {
        Prefabs.Register();
        // The themes are created once here and reused every time a room is built again.
        roomTheme = new AudioClip("theme_salles", 90f);
        caveTheme = new AudioClip("theme_grotte", 60f);
        Host.RegisterScene("Titre", Title);
        Host.RegisterScene("Zone_Demo", Zone);
        Host.RegisterScene("Salle1", Room1);
        Host.RegisterScene("Salle2", Room2);
        Host.RegisterScene("Salle3", Room3);
    }

    private static void Title()
    {
        new GameObject("EventSystem").AddComponent<EventSystem>();
        GameObject menu = new GameObject("Menu");
        menu.AddComponent<AudioSource>();
        GameObject newGame = Prefabs.Child(menu, "NewGame", Vector3.zero);
        Prefabs.Child(menu, "Continue", Vector3.zero);
        Prefabs.Child(menu, "Exit", Vector3.zero);
        MenuScript script = menu.AddComponent<MenuScript>();
        script.titleMusic = Music(menu, new AudioClip("theme_titre", 120f));
        script.selectSound = new AudioClip("selection");
        // NewGame is the selection the MouseDisableScript is given as its default.
        menu.AddComponent<MouseDisableScript>().defaultSelectedObj = newGame;
    }

    private static void Zone()
    {
        new GameObject("EventSystem").AddComponent<EventSystem>();
        GameObject shared = new GameObject("SharedData");
        SharedData data = shared.AddComponent<SharedData>();
        // The map and black-screen cameras start disabled and are reached through SharedData; the
        // map camera sits at z -20.
        data.mapCamera = DisabledCamera(Prefabs.Child(shared, "MapCamera", new Vector3(0, 0, -20)));
        data.blackScreenCamera = DisabledCamera(Prefabs.Child(shared, "BlackScreen", Vector3.zero));

        GameObject generalMap = new GameObject("GeneMapCamera");
        generalMap.tag = "GeneMapCamera";
        // Its camera starts disabled, and Report lists the general map only once this camera is
        // enabled.
        DisabledCamera(generalMap);

        GameObject image = new GameObject("Image");
        GameObject bar = Prefabs.Child(image, "Barre", new Vector3(1f, 0, 0));
        bar.AddComponent<LifeBarScript>();
        new GameObject("Camera").AddComponent<Camera>();

        ZoneManagerScript zone = new GameObject("ZoneManager").AddComponent<ZoneManagerScript>();
        // A copy of Rooms, so the manager never holds the static list itself; Salle1 is the room
        // active at start.
        zone.scenesName = new List<string>(Rooms);
        zone.activeSceneName = "Salle1";
    }

    private static Camera DisabledCamera(GameObject obj)
    {
        Camera camera = obj.AddComponent<Camera>();
        camera.enabled = false;
        return camera;
    }

    // Salle de départ : sol, murs, porte vers Salle2
    private static void Room1()
    {
        GameObject root = RoomRoot("Salle1", roomTheme);
        // The right wall is centred at 36.5 and is 8 high, so it spans y 4 to 12. The door below
        // it spans y 1 to 4, filling the gap between the ground top and the wall.
        Solid(root, "MurDroit", ROOM_WIDTH + 0.5f, 8f, 1f, 8f);
        Door(root, "PorteSalle2", "Salle2", ROOM_WIDTH - 0.5f, 2.5f, 1f, 3f);
        // The entry named Salle2 is where a player coming from Salle2 appears: at x 34, left of
        // the door's span from 35 to 36, with the camera at the same x and at y 6.
        Entry(root, "Salle2", ROOM_WIDTH - 2f, 2.5f);
    }

    // Checkpoint, piège à flèches, scarabée volant, portes vers Salle1 et Salle3
    private static void Room2()
    {
        GameObject root = RoomRoot("Salle2", roomTheme);
        // Left doors sit at x -0.5, under RoomRoot's left wall, which also spans y 4 to 12.
        Door(root, "PorteSalle1", "Salle1", -0.5f, 2.5f, 1f, 3f);
        Entry(root, "Salle1", 1.5f, 2.5f);
        Door(root, "PorteSalle3", "Salle3", ROOM_WIDTH - 0.5f, 2.5f, 1f, 3f);
        Entry(root, "Salle3", ROOM_WIDTH - 2f, 2.5f);
        Solid(root, "MurDroit", ROOM_WIDTH + 0.5f, 8f, 1f, 8f);

        // The checkpoint is centred at y 1.75 with height 1.5, so its base rests on the ground top
        // at y 1.
        Checkpoint(root, 5f, 1.75f);
        // The trap at x 24 faces left, so it shoots toward the checkpoint and the Salle1 door.
        ArrowTrap(root, 24f, 1.8f);
        FlyingScarab(root, 14f, 4.5f);
    }

    // Une plateforme traversable au-dessus du sol
    private static void Room3()
    {
        // Salle3 uses the cave theme, a different clip, so entering it from Salle2 changes the
        // music.
        GameObject root = RoomRoot("Salle3", caveTheme);
        Door(root, "PorteSalle2", "Salle2", -0.5f, 2.5f, 1f, 3f);
        Entry(root, "Salle2", 1.5f, 2.5f);
        // Here the right wall is 12 high, from y 0 to 12, so it leaves no gap, and no door to the
        // right is built.
        Solid(root, "MurDroit", ROOM_WIDTH + 0.5f, 6f, 1f, 12f);
        // The platform spans x 6 to 10 and y 2.5 to 3. Its Platform layer sets it apart from the
        // plain solids.
        GameObject platform = Solid(root, "Plateforme", 8f, 2.75f, 4f, 0.5f);
        platform.layer = LayerMask.NameToLayer("Platform");
    }

    /// <summary>
    /// RoomRoot at the origin with AutoSpawnScript and a CameraScript holding the room's size, a
    /// ground, a left wall above the doors, the room music and the room map.
    /// </summary>
    public static GameObject RoomRoot(string room, AudioClip theme)
    {
        GameObject root = new GameObject(room + "Root");
        root.tag = "RoomRoot";
        AutoSpawnScript spawn = root.AddComponent<AutoSpawnScript>();
        // Default player position (3, 1.75) and camera position (10, 6) handed to AutoSpawnScript.
        spawn.defaultPlayerPosition = new Vector2(3f, 1.75f);
        spawn.defaultCameraPosition = new Vector2(10f, 6f);
        spawn.roomMusic = Music(root, theme);
        root.AddComponent<CameraScript>().mapSize = new Vector2(ROOM_WIDTH, ROOM_HEIGHT);
        // The ground is centred at 18 and is 38 wide, so it spans x -1 to 37 under both walls,
        // with its top at y 1.
        Solid(root, "Sol", ROOM_WIDTH / 2, 0.5f, ROOM_WIDTH + 2, 1f);
        Solid(root, "MurGauche", -0.5f, 8f, 1f, 8f);
        RoomMap(root, room);
        return root;
    }

    // Carte de la salle, au centre de la salle, couverte de tuiles tant qu'elle n'est pas explorée
    public static RoomMapScript RoomMap(GameObject root, string room)
    {
        // The map is a child named after the room, placed at the room's centre (18, 6); its
        // "interieur" sprite has the room's size.
        GameObject map = Prefabs.Child(root, room, new Vector3(ROOM_WIDTH / 2, ROOM_HEIGHT / 2, 0));
        GameObject inside = Prefabs.Child(map, "interieur", Vector3.zero);
        inside.AddComponent<SpriteRenderer>().sprite = Prefabs.Blank(ROOM_WIDTH, ROOM_HEIGHT);
        return map.AddComponent<RoomMapScript>();
    }

    public static GameObject Music(GameObject parent, AudioClip clip)
    {
        // AudioManager.ChangeMusic reads the clip and the volume from this child's AudioSource, so
        // the 0.8 set here becomes the music's volume.
        GameObject music = Prefabs.Child(parent, "Musique", Vector3.zero);
        AudioSource source = music.AddComponent<AudioSource>();
        source.clip = clip;
        source.volume = 0.8f;
        return music;
    }

    public static GameObject Solid(GameObject parent, string name, float x, float y, float width, float height)
    {
        GameObject solid = Prefabs.Child(parent, name, new Vector3(x, y, 0));
        // Solids get a box that is not a trigger; doors, checkpoints and traps pass true instead.
        Prefabs.Box(solid, width, height, false);
        return solid;
    }

    public static ChangeSceneScript Door(GameObject parent, string name, string room, float x, float y, float width, float height)
    {
        GameObject door = Prefabs.Child(parent, name, new Vector3(x, y, 0));
        Prefabs.Box(door, width, height, true);
        ChangeSceneScript script = door.AddComponent<ChangeSceneScript>();
        script.sceneName = room;
        return script;
    }

    // Point d'entrée nommé d'après la salle d'où l'on vient
    public static EntryPoint Entry(GameObject parent, string from, float x, float y)
    {
        // The entry object stays at the origin. The positions are held in the script, and the
        // camera takes the same x at height 6.
        EntryPoint entry = Prefabs.Child(parent, from, Vector3.zero).AddComponent<EntryPoint>();
        entry.playerPosition = new Vector2(x, y);
        entry.cameraPosition = new Vector2(x, 6f);
        return entry;
    }

    public static ContactAutoSave Checkpoint(GameObject parent, float x, float y)
    {
        GameObject checkpoint = Prefabs.Child(parent, "Checkpoint", new Vector3(x, y, 0));
        Prefabs.Box(checkpoint, 1f, 1.5f, true);
        GameObject flame = Prefabs.Child(checkpoint, "Flamme", Vector3.zero);
        // The flame's animator goes from "eteint" to "allume" when its "activated" bool becomes
        // true; no transition leads back.
        AnimatorController controller = new AnimatorController();
        controller.AddState("eteint", 1f, true);
        controller.AddState("allume", 1f, true);
        controller.AddTransition("eteint", "allume", AnimatorCondition.Bool("activated", true));
        flame.AddComponent<Animator>().controller = controller;
        flame.AddComponent<ParticleSystem>();
        return checkpoint.AddComponent<ContactAutoSave>();
    }

    // Piège tourné vers la gauche : il tire le long de son axe droit
    public static ArrowSpawnerScript ArrowTrap(GameObject parent, float x, float y)
    {
        GameObject trap = Prefabs.Child(parent, "PiegeFleches", new Vector3(x, y, 0));
        // A 180° turn about y points the trap's right axis toward -x, so shots along that axis go
        // left.
        trap.transform.rotation = Quaternion.Euler(0, 180, 0);
        Prefabs.Box(trap, 1f, 1f, true);
        trap.AddComponent<AudioSource>();
        ArrowSpawnerScript spawner = trap.AddComponent<ArrowSpawnerScript>();
        // Arrows come from a prefab that the host builds with Arrow.
        spawner.arrowPrefab = Host.Prefab(Arrow).transform;
        spawner.shootingOffset = 1f;
        spawner.shootingRate = 2f;
        spawner.shotSound = new AudioClip("fleche");
        trap.AddComponent<ResettableObjectScript>();
        return spawner;
    }

    private static GameObject Arrow()
    {
        GameObject arrow = new GameObject("Fleche");
        // The arrow sits on the enemy layer and is kinematic with no gravity; StraightMoveScript
        // moves it at 6 units per second.
        arrow.layer = Prefabs.ENEMY_LAYER;
        Rigidbody2D body = arrow.AddComponent<Rigidbody2D>();
        body.isKinematic = true;
        body.gravityScale = 0;
        Prefabs.Box(arrow, 0.6f, 0.2f, true);
        arrow.AddComponent<ArrowScript>().damage = 3;
        arrow.AddComponent<StraightMoveScript>().speed = 6f;
        return arrow;
    }

    // Corps d'un ennemi : tag et calque Enemy, corps physique, boîte, sprite et source de son
    public static GameObject Enemy(GameObject parent, string name, float x, float y, float width, float height)
    {
        GameObject enemy = Prefabs.Child(parent, name, new Vector3(x, y, 0));
        // AttackScript looks for the Enemy tag on what the player's hits touch. This body's box is
        // solid, unlike the trigger of the attack hitbox.
        enemy.tag = "Enemy";
        enemy.layer = Prefabs.ENEMY_LAYER;
        enemy.AddComponent<Rigidbody2D>();
        Prefabs.Box(enemy, width, height, false);
        enemy.AddComponent<SpriteRenderer>().sprite = Prefabs.Blank(width, height);
        enemy.AddComponent<AudioSource>();
        return enemy;
    }

    // Coup de l'ennemi : un enfant déclencheur avec AttackScript, sur le calque Enemy
    public static AttackScript Hitbox(GameObject enemy, float width, float height, int damage)
    {
        // The hitbox has no PlayerHealthScript among its parents, so AttackScript aims it at
        // objects tagged Player.
        GameObject hitbox = Prefabs.Child(enemy, "Attaque", Vector3.zero);
        hitbox.layer = Prefabs.ENEMY_LAYER;
        Prefabs.Box(hitbox, width, height, true);
        AttackScript attack = hitbox.AddComponent<AttackScript>();
        attack.damage = damage;
        return attack;
    }

    /// <summary>
    /// Flying scarab: patrol, health, an attack hitbox child, and an animator whose death state
    /// disables the patrol and hides the scarab when it ends. Reset by its room.
    /// </summary>
    public static GameObject FlyingScarab(GameObject parent, float x, float y)
    {
        GameObject scarab = Enemy(parent, "Scarabee", x, y, 0.8f, 0.6f);
        // Gravity is off, so the scarab stays at its flying height.
        scarab.GetComponent<Rigidbody2D>().gravityScale = 0;
        Hitbox(scarab, 1f, 0.8f, 5);
        scarab.AddComponent<FlyingPnjPatrolScript>().speed = new Vector2(2f, 0);
        scarab.AddComponent<FlyingScarabHealthScript>().maxHp = 4;

        AnimatorController controller = new AnimatorController();
        controller.AddState("vol", 1f, true);
        // The death state lasts 0.5 s, and its DisableBehaviour switches off
        // FlyingPnjPatrolScript. The transition with no source state is taken on the "death"
        // trigger.
        controller.AddState("mort", 0.5f).behaviours.Add(new DisableBehaviour { scriptsName = new List<string> { "FlyingPnjPatrolScript" } });
        controller.AddTransition(null, "mort", AnimatorCondition.Trigger("death"));
        // When the death state ends, the animator goes back to the flight state.
        controller.AddTransition("mort", "vol", AnimatorCondition.End());
        scarab.AddComponent<Animator>().controller = controller;
        // On each re-enable after the first, ResettableObjectScript puts the scarab back at its
        // placed local position and calls OnReset on the ResettableBehaviours of the scarab and
        // its children.
        scarab.AddComponent<ResettableObjectScript>();
        return scarab;
    }
}
