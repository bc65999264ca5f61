/*
 * Builds in code the objects that the scripts load by path, and registers each builder under its
 * "Prefabs/…" path through Host.Prefab and Resources.Register. Each private builder creates a root
 * GameObject and adds components with their fields set. It uses Child for positioned children, Box
 * for colliders and Blank for empty sprites. The player builder also creates its shot template and
 * an AnimatorController whose states and transitions drive attacks, movement blocking, jumps and
 * landing. The game-over and win layouts share the generic Layout builder and differ only by name,
 * menu script and tag.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The prefabs that the scripts load with Resources.Load("Prefabs/…"), in their plainest working
/// form: the objects, components, tags, layers, names and children the scripts look up. Art and
/// sounds are blank placeholders. Register() hands them to the engine's Resources.
/// </summary>
public static class Prefabs
{
    /// <summary>
    /// The player, its melee hitbox child and its shot are all put on this layer.
    /// </summary>
    public const int PLAYER_LAYER = 8;
    public const int ENEMY_LAYER = 13;

    public static void Register()
    {
        // Each path must match the string the scripts pass to Resources.Load; the life bar is
        // registered as "LifeUI2", the name its root object also carries.
        Resources.Register("Prefabs/MainCamera", Host.Prefab(MainCamera));
        Resources.Register("Prefabs/Pharaon", Host.Prefab(Pharaon));
        Resources.Register("Prefabs/LifeUI2", Host.Prefab(LifeUI));
        Resources.Register("Prefabs/PauseLayout", Host.Prefab(PauseLayout));
        // Of the layouts built by Layout, only GameOverLayout gets a tag; the three win layouts
        // pass null, which leaves their tag unset.
        Resources.Register("Prefabs/GameOverLayout", Host.Prefab(() => Layout<GameOverScript>("GameOverLayout", "GameOverLayout")));
        Resources.Register("Prefabs/WinLayout", Host.Prefab(() => Layout<WinScript>("WinLayout", null)));
        Resources.Register("Prefabs/WinAltLayout", Host.Prefab(() => Layout<WinScript>("WinAltLayout", null)));
        Resources.Register("Prefabs/WinTrueLayout", Host.Prefab(() => Layout<WinScript>("WinTrueLayout", null)));
        Resources.Register("Prefabs/Enemies/BossLifeUI", Host.Prefab(BossLifeUI));
        Resources.Register("Prefabs/DepthMask", Host.Prefab(DepthMask));
    }

    // Sprite vide de la taille donnée
    public static Sprite Blank(float width, float height)
    {
        // Bounds takes a centre and a size, so the sprite is centred on its object: Blank(2f,
        // 0.3f) spans x from -1 to 1 around the origin.
        return new Sprite(new Bounds(Vector3.zero, new Vector3(width, height, 0)));
    }

    public static GameObject Child(GameObject parent, string name, Vector3 localPosition)
    {
        GameObject child = new GameObject(name);
        // The parent is set before localPosition, so the offset is measured from the parent:
        // Attaque at (0.8, 0.15) sits that far from the player's origin.
        child.transform.parent = parent.transform;
        child.transform.localPosition = localPosition;
        return child;
    }

    public static BoxCollider2D Box(GameObject obj, float width, float height, bool isTrigger)
    {
        // Each call adds a new collider, so calling it twice on one object leaves two colliders.
        BoxCollider2D box = obj.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = isTrigger;
        return box;
    }

    private static GameObject MainCamera()
    {
        GameObject camera = new GameObject("MainCamera");
        camera.tag = "MainCamera";
        // At z -10, the camera sits behind the sprites, which are all at z 0.
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioListener>();
        camera.AddComponent<CameraScript>().linkedToMap = true;
        return camera;
    }

    private static GameObject Pharaon()
    {
        GameObject player = new GameObject("Pharaon");
        player.tag = "Player";
        player.layer = PLAYER_LAYER;
        player.AddComponent<Rigidbody2D>().gravityScale = 3f;
        // The solid body collider has the same 1 x 1.4 size as the player's sprite.
        Box(player, 1f, 1.4f, false);
        player.AddComponent<AudioSource>();
        player.AddComponent<SpriteRenderer>().sprite = Blank(1f, 1.4f);
        player.AddComponent<LightEffectScript>();

        // Coup de corps à corps, montré pendant les attaques
        GameObject attack = Child(player, "Attaque", new Vector3(0.8f, 0.15f, 0));
        attack.layer = PLAYER_LAYER;
        // The hitbox is a trigger, so it reports overlaps without pushing anything.
        Box(attack, 0.8f, 0.8f, true);
        attack.AddComponent<AttackScript>().damage = 2;
        // The hitbox starts inactive; the three melee states list "Attaque" in shownChildren, so
        // it is shown only while attack, crouchAttack or jumpAttack plays.
        attack.SetActive(false);

        PlayerHealthScript health = player.AddComponent<PlayerHealthScript>();
        health.maxHp = 30;
        health.damageSound = new AudioClip("degat");
        health.destroySound = new AudioClip("mort");

        PlayerScript script = player.AddComponent<PlayerScript>();
        script.speed = new Vector2(6f, 6f);
        script.jumpForce = 12f;
        script.doubleJumpForce = 9f;
        // The shot is built as its own root object, not a child of the player, and is kept in
        // shotPrefab.
        script.shotPrefab = Shot();
        script.jumpSound = new AudioClip("saut");
        script.landingSound = new AudioClip("atterrissage");
        script.attackSound = new AudioClip("attaque");
        script.distAttackSound = new AudioClip("tir");

        player.AddComponent<Animator>().controller = PlayerController();
        return player;
    }

    // Tir de l'attaque à distance : il touche les ennemis, et son premier contact est le joueur
    private static GameObject Shot()
    {
        GameObject shot = new GameObject("Tir");
        shot.layer = PLAYER_LAYER;
        Rigidbody2D body = shot.AddComponent<Rigidbody2D>();
        // Kinematic with zero gravity, the body is moved neither by forces nor by gravity.
        body.isKinematic = true;
        body.gravityScale = 0;
        Box(shot, 0.5f, 0.5f, true);
        ArrowScript arrow = shot.AddComponent<ArrowScript>();
        arrow.canDamageEnemy = true;
        arrow.damage = 2;
        shot.AddComponent<StraightMoveScript>().speed = 8f;
        return shot;
    }

    private static AnimatorController PlayerController()
    {
        // The first state added, "entree", is the default one; its length is 0f, so its
        // condition-less transition to idle counts as reaching its end at the first check.
        AnimatorController controller = new AnimatorController();
        // État d'entrée : distAttType à -1 hors tir (sa valeur par défaut), sinon 0 lancerait un tir vers le bas
        controller.AddState("entree", 0f).behaviours.Add(new DistAttackBehaviour());
        controller.AddTransition("entree", "idle");
        controller.AddState("idle", 1f, true);
        controller.AddState("walk", 0.6f, true).behaviours.Add(new PlayerWalkBehaviour { walkSound = new AudioClip("pas") });
        // Accroupi : la marche est bloquée tant que l'état joue
        controller.AddState("crouch", 1f, true).behaviours.Add(new MoveBlockBehaviour());
        // PJNS : les états qui finissent sur "landed"
        controller.AddState("jump", 0.4f, false, "PJNS");
        controller.AddState("fall", 1f, true, "PJNS");
        controller.AddState("landing", 0.1f);
        // All three melee states last 0.3, block movement and show Attaque, and each is entered
        // from any state by a trigger with its own name; only jumpAttack gets the tag "PJA".
        foreach (string attack in new string[] { "attack", "crouchAttack", "jumpAttack" })
        {
            AnimatorState state = controller.AddState(attack, 0.3f, false, attack == "jumpAttack" ? "PJA" : null);
            state.behaviours.Add(new AttackEndBehaviour());
            state.behaviours.Add(new MoveBlockBehaviour());
            state.shownChildren.Add("Attaque");
            controller.AddTransition(null, attack, AnimatorCondition.Trigger(attack));
        }
        AnimatorState distAttack = controller.AddState("distAttack", 0.3f);
        distAttack.behaviours.Add(new DistAttackBehaviour());
        distAttack.behaviours.Add(new AttackEndBehaviour());
        // Tir accroupi (type 5) : la marche reste bloquée et il revient à "crouch", comme l'attaque accroupie
        controller.AddState("crouchDistAttack", 0.3f).behaviours.AddRange(new StateMachineBehaviour[] { new DistAttackBehaviour(), new AttackEndBehaviour(), new MoveBlockBehaviour() });
        // Values 0 to 4 of distAttType lead to distAttack and 5 leads to crouchDistAttack:
        // distAttType 3 enters distAttack, while -1 matches none of these transitions.
        for (int type = 0; type <= 5; type++)
        {
            controller.AddTransition(null, type == 5 ? "crouchDistAttack" : "distAttack", AnimatorCondition.Int("distAttType", type));
        }

        // The walking bool alone switches between idle and walk, in both directions.
        controller.AddTransition("idle", "walk", AnimatorCondition.Bool("walking", true));
        controller.AddTransition("walk", "idle", AnimatorCondition.Bool("walking", false));
        controller.AddTransition(null, "crouch", AnimatorCondition.Trigger("couching"));
        controller.AddTransition("crouch", "idle", AnimatorCondition.Bool("standing", true));
        // The three triggers jump, diagJump and dblJump all lead to the same "jump" state.
        foreach (string jump in new string[] { "jump", "diagJump", "dblJump" })
        {
            controller.AddTransition(null, "jump", AnimatorCondition.Trigger(jump));
        }
        controller.AddTransition(null, "fall", AnimatorCondition.Trigger("fall"));
        // Both airborne states wait for the "landed" trigger; landing then lasts 0.1 before it
        // returns to idle at its end.
        controller.AddTransition("fall", "landing", AnimatorCondition.Trigger("landed"));
        controller.AddTransition("jump", "landing", AnimatorCondition.Trigger("landed"));
        controller.AddTransition("landing", "idle", AnimatorCondition.End());
        // These End conditions send each attack back to where it began: the standing attacks
        // return to idle, the crouching ones to crouch, and jumpAttack to fall.
        controller.AddTransition("attack", "idle", AnimatorCondition.End());
        controller.AddTransition("crouchAttack", "crouch", AnimatorCondition.End());
        controller.AddTransition("jumpAttack", "fall", AnimatorCondition.End());
        controller.AddTransition("distAttack", "idle", AnimatorCondition.End());
        controller.AddTransition("crouchDistAttack", "crouch", AnimatorCondition.End());
        return controller;
    }

    private static GameObject LifeUI()
    {
        GameObject ui = new GameObject("LifeUI2");
        ui.tag = "LifeUI";
        // The bar sits at x 1 and its 2-wide sprite is centred on it, so the bar spans 0 to 2 from
        // the root; the number starts at 2.4, just past the bar.
        GameObject bar = Child(ui, "Barre", new Vector3(1f, 0, 0));
        bar.AddComponent<SpriteRenderer>().sprite = Blank(2f, 0.3f);
        bar.AddComponent<LifeBarScript>();
        GameObject number = Child(ui, "Nombre", new Vector3(2.4f, 0, 0));
        SpriteNumberScript digits = number.AddComponent<SpriteNumberScript>();
        // The sprite for digit i is stored at index i, because SpriteNumberScript picks a sprite
        // by subtracting '0' from each character; each sprite is also named after its digit.
        for (int i = 0; i < 10; i++)
        {
            digits.digits[i] = Blank(0.3f, 0.4f);
            digits.digits[i].name = i.ToString();
        }
        return ui;
    }

    private static GameObject PauseLayout()
    {
        GameObject layout = new GameObject("PauseLayout");
        layout.AddComponent<AudioSource>();
        GameObject pause = Child(layout, "Pause", Vector3.zero);
        // Pause and Aide are sibling children of the layout, each with its own tag and its own
        // child, named Help and Back.
        pause.tag = "PauseLayout";
        Child(pause, "Help", Vector3.zero);
        GameObject help = Child(layout, "Aide", Vector3.zero);
        help.tag = "HelpLayout";
        Child(help, "Back", Vector3.zero);
        layout.AddComponent<PauseScript>();
        return layout;
    }

    /// <summary>
    /// T must derive from MenuBehaviour; a null tag skips the tag assignment.
    /// </summary>
    private static GameObject Layout<T>(string name, string tag) where T : MenuBehaviour
    {
        GameObject layout = new GameObject(name);
        if (tag != null)
        {
            layout.tag = tag;
        }
        layout.AddComponent<AudioSource>();
        layout.AddComponent<T>();
        return layout;
    }

    private static GameObject BossLifeUI()
    {
        GameObject ui = new GameObject("BossLifeUI");
        // The bar sits at x -3 and its 6-wide sprite is centred on it, so it spans -6 to 0 from
        // the root; maxSizeInUnit is set to the same 6 units.
        GameObject bar = Child(ui, "Barre", new Vector3(-3f, 0, 0));
        bar.AddComponent<SpriteRenderer>().sprite = Blank(6f, 0.3f);
        bar.AddComponent<LifeBarScript>().maxSizeInUnit = 6f;
        return ui;
    }

    private static GameObject DepthMask()
    {
        GameObject mask = new GameObject("DepthMask");
        // DepthMask is only a 4 x 4 blank sprite renderer, with no script.
        mask.AddComponent<SpriteRenderer>().sprite = Blank(4f, 4f);
        return mask;
    }
}
