/*
 * Checks the player controllers, the health HUD, the lights, the camera and the small movement
 * scripts. Each test builds a room or starts the example game, drives the static Input, advances
 * frames through Host, then asserts on positions, velocities, animator states, hit points and
 * culling masks. Spawn and OldPlayer return the player of a freshly built room; Enemy, Light and
 * Cone add objects from inside the build callback; Hold, Apex and Shoot turn button presses into
 * frame sequences. Input state outlives each call, so tests set axes back to 0 when they are done
 * and release buttons so that the next press counts as a fresh down. Unless a test changes
 * Host.frameTime, a frame lasts 0.02 s, so 50 frames make one second.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Le joueur (Pharaon), sa vie et son HUD, les lumières, la caméra, les anciens contrôleurs et les
/// petits scripts de mouvement, dans l'exemple ou dans des salles construites comme les siennes.
/// </summary>
public class PlayerTests : GameTest
{
    // Salle de test construite comme celles de l'exemple : le Pharaon y apparaît en (3, 1.70)
    private static GameObject Spawn(Action<GameObject> build = null)
    {
        // The callback receives the room root, so a test's build action adds its objects to the
        // same room while it is being built.
        Room("Test", () =>
        {
            GameObject root = Scenes.RoomRoot("Test", new AudioClip("theme"));
            build?.Invoke(root);
        });
        // The player is looked up by its Player tag only after these frames have run in the new
        // room.
        Host.RunFrames(5);
        return Player();
    }

    /// <summary>
    /// Makes a 0.8 × 0.8 enemy box with 10 hit points. The attack tests expect each hit to take 2
    /// of them (10 → 8 → 6).
    /// </summary>
    private static PnjHealthScript Enemy(GameObject parent, float x, float y)
    {
        GameObject enemy = Prefabs.Child(parent, "Ennemi", new Vector3(x, y, 0));
        enemy.tag = "Enemy";
        enemy.layer = Prefabs.ENEMY_LAYER;
        Prefabs.Box(enemy, 0.8f, 0.8f, false);
        enemy.AddComponent<SpriteRenderer>();
        PnjHealthScript health = enemy.AddComponent<PnjHealthScript>();
        health.maxHp = 10;
        return health;
    }

    /// <summary>
    /// Generic over LightScript so the same helper places cone, ambient or ray lights. The color is
    /// one of the LightScript color constants, or 0.
    /// </summary>
    private static T Light<T>(GameObject parent, int color, float x, float y) where T : LightScript
    {
        GameObject light = Prefabs.Child(parent, "Lumiere", new Vector3(x, y, 0));
        T script = light.AddComponent<T>();
        script.color = color;
        return script;
    }

    /// <summary>
    /// Turned 180° about z so the cone shines down from y 8. That is why the angle test counts
    /// degrees from the vertical: atan(3.5 / 6.3) ≈ 29° for a player 3.5 to the side.
    /// </summary>
    private static ConeLightScript Cone(GameObject parent, int color, float x)
    {
        ConeLightScript cone = Light<ConeLightScript>(parent, color, x, 8f);
        cone.transform.rotation = Quaternion.Euler(0, 0, 180);
        cone.angle = 20f;
        cone.length = 10f;
        return cone;
    }

    /// <summary>
    /// Input only reports a press or release during the next frame run. So the button is held for
    /// exactly `frames` frames, GetButtonDown is true only in the first of them, and the release
    /// shows on the frame after.
    /// </summary>
    private static void Hold(string button, int frames)
    {
        Input.SetButton(button, true);
        Host.RunFrames(frames);
        Input.SetButton(button, false);
    }

    /// <summary>
    /// Releases Jump and runs one frame first, so the following press counts as a new down even if
    /// Jump was held before. Jump is then held for the first `frames` of 60 frames, and the highest
    /// y reached is returned.
    /// </summary>
    private static float Apex(int frames)
    {
        // Starts at 0, so a player who never leaves the ground still returns their y (1.7 in the
        // spawn room).
        float top = 0;
        Input.SetButton("Jump", false);
        Host.RunFrame();
        for (int i = 0; i < 60; i++)
        {
            Input.SetButton("Jump", i < frames);
            Host.RunFrame();
            top = Math.Max(top, Player().transform.position.y);
        }
        return top;
    }

    /// <summary>
    /// Counts the one-shot clips with that name played on the object's AudioSource, e.g. each
    /// footstep or jump sound.
    /// </summary>
    private static int Count(GameObject obj, string clip)
    {
        return obj.GetComponent<AudioSource>().oneShots.Count(c => c.name == clip);
    }

    [Fact]
    public void Movement_FromTheExample_WalksTurnsCrouchesJumpsAndLands()
    {
        StartNewGame();
        GameObject player = Player();
        Animator animator = player.GetComponent<Animator>();

        Program.Play("right:30");
        Assert.InRange(player.transform.position.x, 6.3f, 6.7f);
        Assert.True(player.transform.right.x > 0);
        Assert.Equal(2, Count(player, "pas"));   // 0.6 s de marche : un cycle, deux pas

        Program.Play("left:5");
        Assert.True(player.transform.right.x < 0);
        float x = player.transform.position.x;
        // x was read after turning left; holding down with left must then crouch in place to 2
        // decimals.
        Input.SetAxis("Vertical", -1);
        Program.Play("left:10");
        Assert.Equal("crouch", animator.currentStateName);
        Assert.Equal(x, player.transform.position.x, 2);
        Input.SetAxis("Vertical", 0);
        Program.Play("left:10");   // relevé, il remarche aussitôt
        Assert.True(player.transform.position.x < x - 1f);

        // From the ground height 1.7, the jump must rise by more than 1.3.
        Program.Play("jump");
        Assert.True(player.transform.position.y > 3f);
        Assert.Equal(1, Count(player, "saut"));
        Program.Play("wait:40");
        // After 40 more frames the player is back at ground height, having played the landing
        // sound once.
        Assert.Equal(1.7f, player.transform.position.y, 2);
        Assert.Equal(1, Count(player, "atterrissage"));
        Assert.Equal("idle", animator.currentStateName);

        // Saut suivant : jump puis fall, un seul atterrissage, au sol
        string states = "";
        // Jump is held for the first 5 of 60 frames, and each distinct consecutive state is
        // recorded. "@sol" marks frames within 0.05 of the ground (y ≤ 1.75). The first entry,
        // "jump@sol", shows the jump state starts before the player leaves the ground.
        for (int i = 0; i < 60; i++)
        {
            Input.SetButton("Jump", i < 5);
            Host.RunFrame();
            string state = animator.currentStateName + (player.transform.position.y > 1.75f ? "" : "@sol");
            // Only a repeat of the last recorded entry is skipped, so a state that comes back
            // later would still appear twice.
            states += states.EndsWith(state + " ") ? "" : state + " ";
        }
        Assert.Equal("jump@sol jump fall landing@sol idle@sol ", states);
    }

    [Fact]
    public void Movement_DeadZoneAndJumpCutAfterMinJumpTime()
    {
        GameObject player = Spawn();
        // An axis of 0.019 must leave x at 3 while one of -0.021 moves the player past x 2 in 10
        // frames. The dead zone therefore lies between those magnitudes, and a tiny axis past it
        // still walks more than a unit in 0.2 s.
        Input.SetAxis("Horizontal", 0.019f);
        Host.RunFrames(10);
        Assert.Equal(3f, player.transform.position.x, 3);
        Input.SetAxis("Horizontal", -0.021f);
        Host.RunFrames(10);
        Assert.True(player.transform.position.x < 2f);
        Input.SetAxis("Horizontal", 0);

        // Relâché au 1er pas, le saut monte encore jusqu'à minJumpTime puis est coupé
        float full = Apex(60);
        // A tap of one frame is compared with a jump held throughout. Its apex must be at least
        // 1.7 + 12 × 0.15 - 0.5 = 3.0, and at least 0.4 below the full jump's apex.
        float shortJump = Apex(1);
        Assert.InRange(shortJump, 1.7f + 12 * 0.15f - 0.5f, full - 0.4f);
    }

    [Fact]
    public void Movement_DoubleJumpRefusedInBlueLightAndKeptAfterLeavingIt()
    {
        // The blue cone is narrowed to 8° above the spawn point at x 3, so a short walk to the
        // right leaves it.
        GameObject player = Spawn(root => Cone(root, LightScript.BLUE, 3f).angle = 8f);
        Rigidbody2D body = player.GetComponent<Rigidbody2D>();
        LightEffectScript effect = player.GetComponent<LightEffectScript>();
        // A 24-frame jump and one more frame leave the player in the air inside the blue light.
        Hold("Jump", 24);
        Host.RunFrame();
        Assert.True(effect.isInBlueLight);
        // The second press is refused: the body keeps falling.
        Hold("Jump", 1);
        Assert.True(body.velocity.y < 0);

        // Sortie de la lumière en l'air : le double saut est toujours là
        Input.SetAxis("Horizontal", 1);
        Host.RunFrames(10);
        Assert.False(effect.isInBlueLight);
        // Once out of the light, the same press gives the double jump, at just under 9 upward. So
        // the refused press did not use it up.
        Hold("Jump", 1);
        Host.RunFrame();
        Assert.InRange(body.velocity.y, 8f, 9f);
        Input.SetAxis("Horizontal", 0);
    }

    [Fact]
    public void Movement_DropsOnlyThroughPlatformLayerAndCollidesAgainAfter04s()
    {
        // A 4 × 0.5 platform centred at (8, 2.75) on the Platform layer, reachable from x 3 by
        // walking right.
        GameObject player = Spawn(root =>
            Scenes.Solid(root, "Plateforme", 8f, 2.75f, 4f, 0.5f).layer = LayerMask.NameToLayer("Platform"));
        Program.Play("downjump");
        Assert.Equal(1.7f, player.transform.position.y, 2);   // le sol n'est pas traversé

        // Placed on top of the platform and given five frames to settle before dropping. Ending at
        // 1.7 again means the player fell through to the ground.
        player.transform.position = new Vector3(8f, 3.7f, 0);
        Host.RunFrames(5);
        Program.Play("downjump");
        Assert.Equal(1.7f, player.transform.position.y, 2);

        // Après 0.4 s la plateforme arrête de nouveau la tête du joueur
        Assert.InRange(Apex(60), 1.7f, 1.85f);
    }

    [Fact]
    public void Attack_MeleeHurtsEnemyAndFireballShotToo()
    {
        PnjHealthScript enemy = null;
        // The enemy stands 1.2 to the right of the spawn point, within reach of the melee hitbox.
        GameObject player = Spawn(root => enemy = Enemy(root, 4.2f, 1.7f));
        Program.Play("fire1");
        Assert.Equal(8, enemy.hp);

        // Tir après l'obtention de la boule de feu : il avance et blesse
        SaveData.setTrigger(GameEvent.demoObtainFireball, true, player.scene);
        Program.Play("wait:20");
        Input.SetButton("Fire2", true);
        Host.RunFrame();
        Input.SetButton("Fire2", false);
        // The shot exists right after the one-frame Fire2 press.
        Assert.NotNull(GameObject.Find("Tir(Clone)"));
        Host.RunFrames(20);
        Assert.Equal(6, enemy.hp);
        // Within 20 frames the shot has hit the enemy (8 → 6) and been destroyed.
        Assert.Null(GameObject.Find("Tir(Clone)"));
    }

    [Fact]
    public void Attack_CanAttackComesBackWhenAttackStateEnds()
    {
        GameObject player = Spawn();
        PlayerScript script = player.GetComponent<PlayerScript>();
        // The melee hitbox is the inactive child "Attaque", and it is active only while an attack
        // plays.
        GameObject hitbox = player.transform.Find("Attaque").gameObject;
        Hold("Fire1", 1);
        Host.RunFrame();
        Assert.False(script.canAttack);
        Assert.True(hitbox.activeSelf);
        Assert.False(script.canMove);   // au sol l'attaque bloque la marche
        // 20 frames (0.4 s) is enough for the ground attack state to end and restore both flags.
        Host.RunFrames(20);
        Assert.True(script.canAttack);
        Assert.True(script.canMove);
        Assert.False(hitbox.activeSelf);

        // En l'air : attaque sautée, la marche reste libre
        Hold("Jump", 5);
        Hold("Fire1", 1);
        Host.RunFrame();
        Assert.Equal("jumpAttack", player.GetComponent<Animator>().currentStateName);
        Assert.True(script.canMove);
    }

    /// <summary>
    /// Fires once with the given stick direction and returns the shot's direction, or zero when no
    /// shot appeared.
    /// </summary>
    private static Vector2 Shoot(float x, float y)
    {
        Input.SetAxis("Horizontal", x);
        Input.SetAxis("Vertical", y);
        Hold("Fire2", 1);
        Input.SetAxis("Horizontal", 0);
        Input.SetAxis("Vertical", 0);
        GameObject shot = GameObject.Find("Tir(Clone)");
        if (shot == null)
        {
            return Vector2.zero;
        }
        // The shot is destroyed right away so the next GameObject.Find sees only a new shot. This
        // also keeps these test shots from reaching the enemy.
        UnityEngine.Object.Destroy(shot);
        return shot.GetComponent<StraightMoveScript>().direction;
    }

    [Fact]
    public void Attack_SixRangedAimsNeedTheFireball()
    {
        PnjHealthScript enemy = null;
        GameObject player = Spawn(root => enemy = Enemy(root, 9f, 1.4f));
        // Without the fireball trigger, Fire2 produces no shot.
        Assert.Equal(Vector2.zero, Shoot(0, 0));
        SaveData.setTrigger(GameEvent.demoObtainFireball, true, player.scene);
        Host.RunFrames(20);

        Assert.Equal(new Vector2(1, 0), Shoot(0, 0));
        Host.RunFrames(20);
        Assert.Equal(new Vector2(0, 1), Shoot(0, 1));
        Host.RunFrames(20);
        // Diagonals give (±0.5, ±0.5), not a unit vector.
        Assert.Equal(new Vector2(0.5f, 0.5f), Shoot(1, 1));
        Host.RunFrames(20);
        // Down with a little left means crouching on the ground, so the shot goes straight left.
        Assert.Equal(new Vector2(-1, 0), Shoot(-0.5f, -1));   // accroupi, vers la gauche
        Assert.Equal(Vector2.zero, Shoot(0, 0));              // un seul tir à la fois
        Host.RunFrames(20);
        Hold("Jump", 22);
        // After 22 frames of jump the player is airborne, where down aims straight down.
        Assert.Equal(new Vector2(0, -1), Shoot(0, -1));
        Host.RunFrames(30);
        Hold("Jump", 22);
        Assert.Equal(new Vector2(-0.5f, -0.5f), Shoot(-1, -1));
        Host.RunFrames(2);
        // The last aim, down-left in the air, leaves the animator's distAttType parameter at -1.
        Assert.Equal(-1, player.GetComponent<Animator>().GetInteger("distAttType"));

        // Accroupi face à l'ennemi à 6 : le tir le touche, sans marcher, puis retour à "crouch"
        Input.SetAxis("Vertical", -1);
        // 40 frames of holding down leave the player crouched, and x is taken from that position.
        Host.RunFrames(40);
        float x = player.transform.position.x;
        Input.SetAxis("Horizontal", 1);
        Hold("Fire2", 1);
        // This shot is the only one not destroyed, so it alone reaches the enemy 6 units away at
        // the low height 1.4: hp 10 → 8.
        Host.RunFrames(50);
        Assert.Equal(8, enemy.hp);
        Assert.Equal(x, player.transform.position.x, 3);
        Assert.Equal("crouch", player.GetComponent<Animator>().currentStateName);
    }

    [Fact]
    public void Health_HitFromEnemyShowsOnHudFlashesAndDeathShowsGameOver()
    {
        GameObject player = Spawn(root =>
        {
            // A 0.5 × 0.5 claw dealing 5 damage lies in the walking path at x 6.
            GameObject claw = Prefabs.Child(root, "Griffe", new Vector3(6f, 1.7f, 0));
            Prefabs.Box(claw, 0.5f, 0.5f, true);
            claw.AddComponent<AttackScript>().damage = 5;
        });
        PlayerHealthScript health = player.GetComponent<PlayerHealthScript>();
        Program.Play("right:25");
        // Walking through the claw costs 5 once, 30 → 25.
        Assert.Equal(25, health.hp);

        Transform bar = GameObject.FindWithTag("LifeUI").transform.Find("Barre");
        // The bar's x scale and x position are both 25 / 30 ≈ 0.833.
        Assert.Equal(25 / 30f, bar.localScale.x, 3);
        Assert.Equal(25 / 30f, bar.localPosition.x, 3);   // bord gauche fixe en 0
        Transform number = GameObject.FindWithTag("LifeUI").transform.Find("Nombre");
        // Each digit is a child sprite named after its digit, so "2" + "5" reads 25.
        Assert.Equal("25", number.GetChild(0).GetComponent<SpriteRenderer>().sprite.name + number.GetChild(1).GetComponent<SpriteRenderer>().sprite.name);

        // 25 damage drops hp to 0: the first digit shows "0", the second digit's object is hidden,
        // the game-over layout appears and the player object is gone.
        health.Damage(25, player);
        Host.RunFrame();
        Assert.Equal("0", number.GetChild(0).GetComponent<SpriteRenderer>().sprite.name);
        Assert.False(number.GetChild(1).gameObject.activeSelf);
        Assert.NotNull(GameObject.FindWithTag("GameOverLayout"));
        Assert.Null(Player());
    }

    [Fact]
    public void Health_InvulnerabilityEndsAfterRecoverTimeSelfDamageIgnoresItAddLifeCapped()
    {
        GameObject player = Spawn();
        GameObject other = new GameObject("Autre");
        PlayerHealthScript health = player.GetComponent<PlayerHealthScript>();
        // Damage returns whether the hit counted. A second hit from another object is refused
        // while invulnerable.
        Assert.True(health.Damage(3, other));
        Assert.False(health.Damage(3, other));
        // Damage from the player itself counts even during invulnerability: 30 - 3 - 3 - 3 = 21.
        Assert.True(health.Damage(3, player));
        Host.RunFrames(24);
        // Still refused after 24 frames (0.48 s). After 2 more frames the sprite is shown steadily
        // and hits count again, so the recover time ends between 0.48 s and 0.52 s.
        Assert.False(health.Damage(3, other));
        Host.RunFrames(2);
        Assert.True(player.GetComponent<SpriteRenderer>().enabled);
        Assert.True(health.Damage(3, other));
        Assert.Equal(21, health.hp);

        health.AddLife(5);
        Assert.Equal(26, health.hp);
        // AddLife stops at 30: 26 + 10 gives 30.
        health.AddLife(10);
        Assert.Equal(30, health.hp);
    }

    [Fact]
    public void Lights_YellowHidesEnemiesRedHurtsInsideAndAfterLeaving()
    {
        PnjHealthScript enemy = null;
        GameObject player = Spawn(root =>
        {
            // A yellow cone over the spawn point, a red one at x 12, and an enemy far off at (20,
            // 4).
            Cone(root, LightScript.YELLOW, 3f);
            Cone(root, LightScript.RED, 12f);
            enemy = Enemy(root, 20f, 4f);
        });
        Camera camera = Camera.main;
        SpriteRenderer sprite = enemy.GetComponent<SpriteRenderer>();
        // Both cones add themselves to SharedData's light list.
        Assert.Equal(2, SharedData.GetInstance().lights.Count);
        Host.RunFrames(51);
        // After 51 frames in yellow light, the Enemy layer bit is cleared from the camera's
        // culling mask while the enemy sprite stays fully opaque.
        Assert.Equal(0, camera.cullingMask & LayerMask.GetMask("Enemy"));
        Assert.Equal(1f, sprite.color.a);

        // Hors de la lumière jaune, les ennemis redeviennent visibles et leur sprite s'efface
        player.transform.position = new Vector3(30f, 1.7f, 0);
        Host.RunFrames(2);
        Assert.NotEqual(0, camera.cullingMask & LayerMask.GetMask("Enemy"));
        Host.RunFrames(50);
        // Out of the yellow light the layer is shown again at once, and the sprite's alpha falls
        // to 0 within 50 frames.
        Assert.Equal(0f, sprite.color.a);

        // Dans le rouge : un coup par seconde ; en sortant, (int)(4 / 1.5) = 2 coups
        PlayerHealthScript health = player.GetComponent<PlayerHealthScript>();
        LightEffectScript effect = player.GetComponent<LightEffectScript>();
        effect.redLightDotValue = 2;
        effect.redLightExitDotFrequency = 1.5f;
        player.transform.position = new Vector3(12f, 1.7f, 0);
        Host.RunFrames(110);
        // 110 frames (2.2 s) in the red light at 2 damage a tick: 30 → 26.
        Assert.Equal(26, health.hp);
        player.transform.position = new Vector3(30f, 1.7f, 0);
        Host.RunFrames(250);
        // 250 frames after leaving, hp has fallen from 26 to 16.
        Assert.Equal(16, health.hp);

        // Sorti puis revenu avant le premier coup : un coup par seconde depuis le retour, pas deux
        effect.redLightExitDotFrequency = 0;
        player.transform.position = new Vector3(12f, 1.7f, 0);
        Host.RunFrames(25);
        player.transform.position = new Vector3(30f, 1.7f, 0);
        Host.RunFrames(10);
        player.transform.position = new Vector3(12f, 1.7f, 0);
        Host.RunFrames(110);
        // With no damage on exit, entering for 25 frames, leaving for 10 and entering again for
        // 110 frames costs 16 → 12, two ticks counted from the return.
        Assert.Equal(12, health.hp);
    }

    [Fact]
    public void Lights_ConeAngleAndBlockingAmbientAndRayOwnCollider()
    {
        ConeLightScript cone = null;
        AmbientLightScript ambient = null;
        RayLightScript ray = null;
        GameObject player = Spawn(root =>
        {
            cone = Cone(root, 0, 3f);
            // This enemy sits between the cone at y 8 and the player at y 1.7.
            Enemy(root, 3f, 4f);
            ambient = Light<AmbientLightScript>(root, 0, 20f, 1.3f);
            // The ray light shares the ambient light's object, and with it the 1 × 0.4 box added
            // on the next line.
            ray = ambient.gameObject.AddComponent<RayLightScript>();
            Prefabs.Box(ambient.gameObject, 1f, 0.4f, true);
        });
        Assert.True(cone.IsTargetInLight(player.transform));   // un ennemi ne fait pas d'ombre
        player.transform.position = new Vector3(6.5f, 1.7f, 0);
        // 3.5 to the side and 6.3 below the cone is about 29° from its axis, outside the 20° cone.
        Assert.False(cone.IsTargetInLight(player.transform));  // 29° > 20°
        player.transform.position = new Vector3(3f, 1.7f, 0);
        // A solid roof at (3, 5) between the cone and the player blocks the light.
        Scenes.Solid(GameObject.FindWithTag("RoomRoot"), "Toit", 3f, 5f, 2f, 0.5f);
        Assert.False(cone.IsTargetInLight(player.transform));

        // Sous sa propre boîte les deux sont allumées ; sans rien touché seule l'ambiante l'est
        player.transform.position = new Vector3(20f, 1.7f, 0);
        ambient.length = ray.length = 2f;
        Assert.True(ambient.IsTargetInLight(player.transform) && ray.IsTargetInLight(player.transform));
        ambient.length = ray.length = 0.1f;
        Assert.True(ambient.IsTargetInLight(player.transform));
        // At length 0.1 the ray reaches nothing, so it reports no light while the ambient light
        // still reaches the player.
        Assert.False(ray.IsTargetInLight(player.transform));
        player.transform.position = new Vector3(25f, 1.7f, 0);
        ambient.length = ray.length = 2f;
        // At x 25 the player is 5 from the light, beyond a length of 2, so neither reports light.
        Assert.False(ambient.IsTargetInLight(player.transform) || ray.IsTargetInLight(player.transform));
    }

    [Fact]
    public void Camera_FollowsInsideRoomBoundsAndStaysAloneAcrossRooms()
    {
        StartNewGame();
        Camera camera = Camera.main;
        // 5 × 1920 / 1080 ≈ 8.89 is the horizontal half extent of a view 10 units tall on the
        // stub's 1920 × 1080 screen.
        float half = 5f * 1920 / 1080;
        Assert.Equal(new Vector2(half, 5f), (Vector2)camera.transform.position);   // bord gauche et sol
        Program.Play("right:120");
        Assert.Equal(Player().transform.position.x, camera.transform.position.x, 3);
        Program.Play("right:100");
        // The camera stops at 36 - 8.89 ≈ 27.11 so the view never passes x 36.
        Assert.Equal(36f - half, camera.transform.position.x, 3);   // bord droit
        Program.Play("right:100");
        Assert.Equal("Salle2", SharedData.GetInstance().GetTrueSceneName());
        // After entering Salle2, only one MainCamera object exists, and it restarts at the room's
        // left bound.
        Assert.Single(GameObject.FindGameObjectsWithTag("MainCamera"));
        Assert.Equal(half, camera.transform.position.x, 3);

        CameraScript script = camera.GetComponent<CameraScript>();
        script.SwitchDebugVisible();
        Assert.Equal(0, camera.cullingMask & LayerMask.GetMask("Debug"));
        // Switching Release twice restores its visibility, so the mask bit ends up set.
        script.SwitchReleaseVisible();
        script.SwitchReleaseVisible();
        Assert.NotEqual(0, camera.cullingMask & LayerMask.GetMask("Release"));
        script.SetEnnemyVisible(false);
        Assert.Equal(0, camera.cullingMask & LayerMask.GetMask("Enemy"));
    }

    // Ancien contrôleur, construit comme le prefab construit le Pharaon
    private static GameObject OldPlayer(Action<GameObject> add)
    {
        GameObject player = null;
        Room("Vieux", () =>
        {
            GameObject root = new GameObject("Salle");
            // A 38 × 1 floor whose top is at 1.0, and a 1 × 10 wall whose left face is at 8.0.
            Scenes.Solid(root, "Sol", 18f, 0.5f, 38f, 1f);
            Scenes.Solid(root, "Mur", 8.5f, 6f, 1f, 10f);
            player = new GameObject("Pharaon");
            player.tag = "Player";
            player.layer = Prefabs.PLAYER_LAYER;
            // The 1.4-tall box centred at 1.7 has its feet at 1.0, on the floor.
            player.transform.position = new Vector3(3f, 1.7f, 0);
            player.AddComponent<Rigidbody2D>().gravityScale = 3f;
            Prefabs.Box(player, 1f, 1.4f, false);
            // An inactive trigger hitbox "Attaque" carrying an AttackScript, placed 0.8 in front
            // of the player.
            Prefabs.Box(Prefabs.Child(player, "Attaque", new Vector3(0.8f, 0.15f, 0)), 0.8f, 0.8f, true).gameObject.AddComponent<AttackScript>().gameObject.SetActive(false);
            AnimatorController controller = new AnimatorController();
            controller.AddState("idle", 1f, true);
            controller.AddState("glisse", 0.5f);
            // A null source state lets the glisse trigger enter "glisse" from any state.
            controller.AddTransition(null, "glisse", AnimatorCondition.Trigger("glisse"));
            player.AddComponent<Animator>().controller = controller;
            // The callback adds the controller under test before the room finishes building.
            add(player);
        });
        Host.RunFrames(3);
        return player;
    }

    // Contre le mur à droite, saut puis saut mural : repoussé à gauche, commande bloquée 10 pas,
    // puis la droite tenue tout du long reprend
    private static void WallJump(GameObject player, string jump)
    {
        Rigidbody2D body = player.GetComponent<Rigidbody2D>();
        Input.SetAxis("Horizontal", 1);
        Host.RunFrames(60);
        // 7.5 is the wall face at 8.0 minus the player's half width 0.5.
        Assert.Equal(7.5f, player.transform.position.x, 2);
        Hold(jump, 10);
        Host.RunFrames(2);
        // The second press comes while touching the wall in the air, and it is the wall jump.
        Hold(jump, 1);
        Host.RunFrames(5);
        Assert.Equal(-6f, body.velocity.x, 2);
        Assert.True(player.transform.right.x < 0);
        Host.RunFrames(8);
        // Right has been held all along. After the blocked steps, 13 frames after the wall jump,
        // the walk at speed 6 takes over again.
        Assert.Equal(6f, body.velocity.x, 2);
        Input.SetAxis("Horizontal", 0);
    }

    // En l'air, sans gravité, contre un mur dont le bas est à y 5.9 : saut mural s'il longe le
    // joueur sur 0.7 au moins (centre à y 6 : 0.8), refusé en deçà (centre à y 5.8 : 0.6)
    private static void ShortWallJump(GameObject player, string jump)
    {
        // Its bottom is at 10.9 - 5 = 5.9 and its left face at 21.5, so walking right from x 20
        // brings the player against it.
        Scenes.Solid(new GameObject("Suspendu"), "Mur", 22f, 10.9f, 1f, 10f);
        Rigidbody2D body = player.GetComponent<Rigidbody2D>();
        // Gravity is off and the velocity is cleared each round, so the player stays at the chosen
        // y while walking into the wall.
        body.gravityScale = 0;
        foreach (float y in new[] { 6f, 5.8f })
        {
            player.transform.position = new Vector3(20f, y, 0);
            body.velocity = Vector2.zero;
            Input.SetAxis("Horizontal", 1);
            Host.RunFrames(30);
            Hold(jump, 1);
            Host.RunFrames(2);
            Assert.Equal(y == 6f, body.velocity.x < 0);
            Input.SetAxis("Horizontal", 0);
            Host.RunFrames(20);
        }
    }

    [Fact]
    public void OldPlayerScript_WalksJumpsAttacksPausesAndWallJumps()
    {
        OldPlayerScript script = null;
        GameObject player = OldPlayer(p =>
        {
            script = p.AddComponent<OldPlayerScript>();
            script.speed = new Vector2(6f, 6f);
            script.jumpForce = 12f;
            script.doubleJumpForce = 9f;
            script.wallJumpForce = 10f;
        });
        Rigidbody2D body = player.GetComponent<Rigidbody2D>();
        Input.SetAxis("Horizontal", 0.01f);
        // An axis of 0.01 moves nothing in 5 frames.
        Host.RunFrames(5);
        Assert.Equal(3f, player.transform.position.x, 3);
        // Deux pas physiques par image : la marche, lue dès la 2e image, vaut pour les deux
        Host.frameTime = 0.04f;
        Input.SetAxis("Horizontal", 1);
        Host.RunFrames(6);
        Input.SetAxis("Horizontal", 0);
        Host.frameTime = 0.02f;
        // 5 frames × 2 steps × 0.02 s × speed 6 = 1.2, so x goes from 3 to 4.2.
        Assert.Equal(4.2f, player.transform.position.x, 2);
        Hold("Jump", 25);
        Host.RunFrame();
        // After 25 frames of jump plus one, the player is above 3.5 and already falling.
        Assert.True(player.transform.position.y > 3.5f && body.velocity.y < 0);
        Hold("Jump", 1);
        Host.RunFrame();
        // The double jump gives an upward speed just under doubleJumpForce 9.
        Assert.InRange(body.velocity.y, 8f, 9f);
        Host.RunFrames(60);

        Input.SetButton("Fire1", true);
        Host.RunFrame();
        // Unlike the newer controller, the hitbox stays active only while Fire1 is held.
        Assert.True(player.transform.Find("Attaque").gameObject.activeSelf);
        Input.SetButton("Fire1", false);
        Host.RunFrame();
        Assert.False(player.transform.Find("Attaque").gameObject.activeSelf);

        WallJump(player, "Jump");
        ShortWallJump(player, "Jump");

        Hold("Cancel", 1);
        // Cancel pauses in the same press: timeScale is 0 and the pause layout exists. A second
        // press plus one frame resumes.
        Assert.Equal(0f, Time.timeScale);
        Assert.NotNull(GameObject.FindWithTag("PauseLayout"));
        Hold("Cancel", 1);
        Host.RunFrame();
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void PlayerScriptAlt_WalksJumpsOnFire1SlidesAndWallJumps()
    {
        GameObject player = OldPlayer(p =>
        {
            p.AddComponent<MyMoveScript>();
            PlayerScriptAlt script = p.AddComponent<PlayerScriptAlt>();
            script.speed = new Vector2(6f, 6f);
            script.jumpForce = 12f;
            script.doubleJumpForce = 9f;
            script.wallJumpForce = 10f;
        });
        Rigidbody2D body = player.GetComponent<Rigidbody2D>();
        // Down with Fire1 fires the glisse trigger, so the animator is in "glisse" on the next
        // frame.
        Input.SetAxis("Vertical", -1);
        Hold("Fire1", 1);
        Host.RunFrame();
        Assert.Equal("glisse", player.GetComponent<Animator>().currentStateName);
        Input.SetAxis("Vertical", 0);

        Hold("Jump", 1);
        Hold("Fire1", 1);
        Host.RunFrame();
        // An upward speed of 11 to 12, near jumpForce 12, means this Fire1 press is the first
        // jump. The Jump press before it made no jump.
        Assert.InRange(body.velocity.y, 11f, 12f);
        Host.RunFrames(25);
        Hold("Fire1", 1);
        Host.RunFrame();
        // The next Fire1 press, 25 frames later, is the double jump.
        Assert.InRange(body.velocity.y, 8f, 9f);
        Host.RunFrames(60);

        WallJump(player, "Fire1");
        ShortWallJump(player, "Fire1");
    }

    [Fact]
    public void SmallMovers_MoveAlongTheirSpeedAndDirection()
    {
        GameObject mover = null, shot = null;
        Room("Petits", () =>
        {
            mover = new GameObject("Mobile");
            mover.AddComponent<Rigidbody2D>().gravityScale = 0;
            mover.AddComponent<MoveScript>();
            shot = new GameObject("Tir");
            shot.AddComponent<Rigidbody2D>().gravityScale = 0;
            StraightMoveScript straight = shot.AddComponent<StraightMoveScript>();
            straight.direction = new Vector2(0, 0.5f);
        });
        Host.RunFrames(50);
        // With no settings, MoveScript gives the body an x velocity of -10.
        Assert.Equal(-10f, mover.GetComponent<Rigidbody2D>().velocity.x);
        // 50 frames is one second, and 0.5 × 10 × 1 s = 5, the same speed of 10 applied along the
        // set direction.
        Assert.Equal(5f, shot.transform.position.y, 1);
    }

    [Fact]
    public void CollDetector_FirstGroundRayWithin002WinsWallTakesClosest()
    {
        Room("Rayons", () =>
        {
            // The parents stay at the origin, so each child's offset is its world position.
            Prefabs.Box(Prefabs.Child(new GameObject("A"), "Centre", new Vector3(0, -0.6f, 0)), 0.2f, 0.17f, false);
            Prefabs.Box(Prefabs.Child(new GameObject("B"), "Coin", new Vector3(-0.3f, -0.6f, 0)), 0.2f, 0.19f, false);
            Prefabs.Box(Prefabs.Child(new GameObject("C"), "Haut", new Vector3(1.0f, 0.2f, 0)), 0.2f, 0.1f, false);
            Prefabs.Box(Prefabs.Child(new GameObject("D"), "Milieu", new Vector3(1.2f, 0f, 0)), 0.2f, 0.1f, false);
        });
        Bounds bounds = new Bounds(Vector3.zero, new Vector3(1f, 1f, 0));
        // The box from -0.5 to 0.5 has its bottom at -0.5. "Centre" has its top at -0.6 + 0.085 =
        // -0.515 (gap 0.015) and "Coin" at -0.505 (gap 0.005). The centre ray is checked first and
        // its hit within 0.02 wins over the closer corner.
        Assert.Equal("Centre", CollDetector.hitBottom(Vector2.zero, bounds).collider.name);    // 0.015 avant 0.005
        Assert.Equal("Coin", CollDetector.hitBottom(new Vector2(0, 0.01f), bounds).collider.name);  // centre à 0.025
        // Raised by 0.02 the gaps become 0.035 and 0.025, both over 0.02, so nothing is hit.
        Assert.Null(CollDetector.hitBottom(new Vector2(0, 0.02f), bounds).collider);
        // To the right, "Haut" is 0.4 from the box face at 0.5 and "Milieu" 0.6, so the closer one
        // is returned.
        Assert.Equal("Haut", CollDetector.hitWall(Vector2.zero, bounds, 1f, true).collider.name);
        // false casts the other way, to the left, where nothing lies within 1.
        Assert.Null(CollDetector.hitWall(Vector2.zero, bounds, 1f, false).collider);
    }
}
