/*
 * Tests for traps and enemies, run inside a Salle3 that each test rebuilds around the pieces it
 * needs, with the player playing in it. PlayIn registers the room builder, starts a new game and
 * shows the room the way a door would. The builder factories put each piece together from a
 * collider, its script, an Animator state graph and ResettableObjectScript. Most tests then step
 * time with Seconds and assert the player's health, the piece's state, or what comes back after
 * leaving and re-entering the room through Go.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Traps and enemies in a Salle3 rebuilt with them, inside Zone_Demo with the player.
/// </summary>
public class TrapEnemyTests : GameTest
{
    // Salle3 construite comme celles de l'exemple, avec les pièges du test ; nouvelle partie, puis
    // la salle est montrée comme par une porte
    private static GameObject PlayIn(Action<GameObject> build)
    {
        GameObject room = null;
        // The builder has to be registered before StartNewGame and Go so that showing Salle3
        // builds this room. The returned `room` is only the value the closure set when the room
        // was built.
        Host.RegisterScene("Salle3", () =>
        {
            room = Scenes.RoomRoot("Salle3", new AudioClip("theme_grotte"));
            // This is the solid wall just past the room's right edge.
            // FlyingPatrolTurnsAtAWallAndAfterMaxTime counts on it at x = 36.
            Scenes.Solid(room, "MurDroit", Scenes.ROOM_WIDTH + 0.5f, 8f, 1f, 8f);
            build(room);
        });
        StartNewGame();
        Go("Salle3");
        return room;
    }

    // Ce que fait une porte : nom de la salle, puis le gestionnaire de zone la montre
    private static void Go(string room)
    {
        SharedData data = SharedData.GetInstance();
        // The scene name is recorded in SharedData before ChangeScene is called. The extra frame
        // lets the new room run once before the test asserts anything.
        data.SetSceneName(room);
        data.zoneManager.ChangeScene(room);
        Host.RunFrame();
    }

    private static int Hp()
    {
        return Player().GetComponent<PlayerHealthScript>().hp;
    }

    private static void Seconds(float time)
    {
        // The frame count is truncated, so a time that is not a whole number of frames runs a
        // little short.
        Host.RunFrames((int)(time / Host.frameTime));
    }

    // Bloc du plafond qui lâche une boule quand le joueur passe dessous
    public static BallSpawnerScript BallTrap(GameObject parent, float x, float y)
    {
        GameObject trap = Prefabs.Child(parent, "PiegeBoule", new Vector3(x, y, 0));
        Prefabs.Box(trap, 1f, 1f, false);
        trap.AddComponent<AudioSource>();
        BallSpawnerScript spawner = trap.AddComponent<BallSpawnerScript>();
        // The ball is passed as a factory method and not as a built object, so the spawner can
        // make a new ball each time it fires.
        spawner.ballPrefab = Host.Prefab(Ball);
        spawner.detectionLength = 10f;
        spawner.triggerSound = new AudioClip("grondement");
        AnimatorController controller = new AnimatorController();
        controller.AddState("repos", 1f, true);
        // BallSpawningBehaviour sits on the 0.5 s "spawn" state, and the End transition brings the
        // trap back to "repos" afterwards.
        controller.AddState("spawn", 0.5f).behaviours.Add(new BallSpawningBehaviour());
        controller.AddTransition("repos", "spawn", AnimatorCondition.Trigger("spawn"));
        controller.AddTransition("spawn", "repos", AnimatorCondition.End());
        trap.AddComponent<Animator>().controller = controller;
        trap.AddComponent<ResettableObjectScript>();
        return spawner;
    }

    private static GameObject Ball()
    {
        GameObject ball = new GameObject("Boule");
        ball.layer = Prefabs.ENEMY_LAYER;
        ball.AddComponent<Rigidbody2D>();
        Prefabs.Box(ball, 0.6f, 0.6f, true);
        ball.AddComponent<AudioSource>();
        BallScript script = ball.AddComponent<BallScript>();
        script.damage = 4;
        script.crashSound = new AudioClip("fracas");
        AnimatorController controller = new AnimatorController();
        controller.AddState("chute", 1f, true);
        controller.AddState("brise", 0.3f).behaviours.Add(new BallFallBehaviour());
        // The "brise" state is entered when the bool is set. BallFallBehaviour runs during its 0.3
        // s. The ball does 4 damage, so a hit takes the player from 30 to 26.
        controller.AddTransition("chute", "brise", AnimatorCondition.Bool("brise", true));
        controller.AddTransition("brise", "chute", AnimatorCondition.End());
        ball.AddComponent<Animator>().controller = controller;
        return ball;
    }

    // Bloc qui tremble, tombe quand le joueur passe dessous et se brise au contact
    public static BlockScript FallingBlock(GameObject parent, float x, float y)
    {
        GameObject block = Prefabs.Child(parent, "BlocChute", new Vector3(x, y, 0));
        block.AddComponent<Rigidbody2D>().isKinematic = true;
        Prefabs.Box(block, 1f, 1f, true);
        BlockScript script = block.AddComponent<BlockScript>();
        script.detectionLength = 10f;
        AnimatorController controller = new AnimatorController();
        controller.AddState("repos", 1f, true);
        controller.AddState("tremble", 0.4f);
        // The block goes from "repos" to "tremble" on the "sort" trigger, then to "chute" when the
        // 0.4 s tremble ends, where FallBlockBehaviour runs, then to "brise" on the bool. "brise"
        // has no way out.
        controller.AddState("chute", 1f, true).behaviours.Add(new FallBlockBehaviour());
        controller.AddState("brise", 0.3f);
        controller.AddTransition("repos", "tremble", AnimatorCondition.Trigger("sort"));
        controller.AddTransition("tremble", "chute", AnimatorCondition.End());
        controller.AddTransition("chute", "brise", AnimatorCondition.Bool("brise", true));
        block.AddComponent<Animator>().controller = controller;
        block.AddComponent<ResettableObjectScript>();
        return script;
    }

    // Dalle au sol dont les piques sortent après un délai quand le joueur marche dessus
    public static GroundTrapScript SpikeTrap(GameObject parent, float x)
    {
        GameObject trap = Prefabs.Child(parent, "PiegePiques", new Vector3(x, 0.75f, 0));
        Prefabs.Box(trap, 2f, 0.5f, false);
        GroundTrapScript script = trap.AddComponent<GroundTrapScript>();
        // The offset of 0.5 is the height the spikes rise to. SpikeTrapRisesUnderThePlayer expects
        // a local y of 0.5 once they are out.
        script.offset = 0.5f;
        GameObject spike = Prefabs.Child(trap, "Spike", Vector3.zero);
        spike.AddComponent<Rigidbody2D>().isKinematic = true;
        Prefabs.Box(spike, 2f, 0.5f, true);
        spike.AddComponent<AudioSource>();
        // The 3 damage comes from AttackScript on the Spike child. The trap's Animator is on the
        // parent, not on the spike.
        spike.AddComponent<AttackScript>().damage = 3;
        SpikeScript spikes = spike.AddComponent<SpikeScript>();
        spikes.upSpeed = 5f;
        spikes.stayTime = 1f;
        spikes.downSpeed = 2f;
        spikes.spikeOutSound = new AudioClip("piques_sortent");
        spikes.spikeInSound = new AudioClip("piques_rentrent");
        AnimatorController controller = new AnimatorController();
        controller.AddState("repos", 1f, true);
        controller.AddState("sortie", 0.2f);
        controller.AddState("rentree", 0.2f);
        controller.AddTransition("repos", "sortie", AnimatorCondition.Trigger("trigger_out"));
        controller.AddTransition("sortie", "rentree", AnimatorCondition.Trigger("trigger_in"));
        controller.AddTransition("rentree", "repos", AnimatorCondition.End());
        trap.AddComponent<Animator>().controller = controller;
        trap.AddComponent<ResettableObjectScript>();
        return script;
    }

    /// <summary>
    /// Ground scarab: patrol (with random turns and pauses), health, an attack hitbox child, and a
    /// death state that disables both patrols and hides it when it ends.
    /// </summary>
    public static GameObject GroundScarab(GameObject parent, float x)
    {
        GameObject scarab = Scenes.Enemy(parent, "ScarabeeSol", x, 1.3f, 0.8f, 0.6f);
        Scenes.Hitbox(scarab, 1f, 0.8f, 8);
        scarab.AddComponent<PnjPatrolScript>().speed = new Vector2(1.5f, 0);
        scarab.AddComponent<RandomPatrolScript>();
        scarab.AddComponent<GroundScarabHealthScript>().maxHp = 4;
        AnimatorController controller = new AnimatorController();
        controller.AddState("marche", 1f, true);
        // The death state turns off both patrol scripts and the AttackScript by their type names.
        // GroundScarabHurtsThePlayerAndDiesToHisAttack checks that AttackScript is enabled again
        // afterwards.
        controller.AddState("mort", 0.5f).behaviours.Add(new DisableBehaviour { scriptsName = new List<string> { "PnjPatrolScript", "RandomPatrolScript", "AttackScript" } });
        controller.AddTransition(null, "mort", AnimatorCondition.Trigger("death"));
        controller.AddTransition("mort", "marche", AnimatorCondition.End());
        scarab.AddComponent<Animator>().controller = controller;
        scarab.AddComponent<ResettableObjectScript>();
        return scarab;
    }

    [Fact]
    public void ArrowTrapOfSalle2ShootsThePlayer()
    {
        StartNewGame();
        Go("Salle2");
        Program.Play("right:40");
        // FindObjectsOfType()[0] takes the first arrow trap found in Salle2.
        ArrowSpawnerScript trap = UnityEngine.Object.FindObjectsOfType<ArrowSpawnerScript>()[0];
        Seconds(1f);
        ArrowScript arrow = trap.GetComponentInChildren<ArrowScript>();
        // One second in, the arrow is already more than 3 units left of the trap.
        Assert.True(arrow.transform.position.x < trap.transform.position.x - 3f);
        Seconds(3f);
        // The player is expected to end at 27 after one arrow hit, and the arrow is gone by then.
        Assert.Equal(27, Hp());
        Assert.True(arrow == null);
    }

    [Fact]
    public void BallTrapDropsABallOnThePlayerBelow()
    {
        BallSpawnerScript trap = null;
        PlayIn(root => trap = BallTrap(root, 3f, 6f));
        Seconds(2f);
        Assert.Equal(26, Hp());
        // State 1 with no BallScript left under the trap means one ball was dropped and has
        // already been used up.
        Assert.Equal(1, trap.state);
        Assert.Null(trap.GetComponentInChildren<BallScript>());
    }

    [Fact]
    public void FallingBlockFallsOnThePlayerAndHides()
    {
        BlockScript block = null;
        PlayIn(root => block = FallingBlock(root, 3f, 6f));
        // Salle quittée en pleine chute : au retour le bloc est en place et tremble avant de tomber
        Seconds(0.6f);
        // After 0.6 s the block is in state 2. The room is then left and re-entered in the middle
        // of that state.
        Assert.Equal(2, block.state);
        Go("Salle1");
        Go("Salle3");
        Seconds(0.2f);
        // 0.2 s after coming back, the block is still at its starting height of 6, in its tremble
        // phase.
        Assert.Equal(6f, block.transform.position.y);
        Seconds(1.5f);
        Assert.Equal(3, block.state);
        Assert.False(block.gameObject.activeSelf);
    }

    [Fact]
    public void SpikeTrapRisesUnderThePlayer()
    {
        GroundTrapScript trap = null;
        PlayIn(root => trap = SpikeTrap(root, 3f));
        Transform spike = trap.transform.Find("Spike");
        Seconds(0.4f);
        Assert.False(spike.gameObject.activeSelf);
        Seconds(0.4f);
        Assert.True(spike.gameObject.activeSelf);
        Assert.Equal(0.5f, spike.localPosition.y, 3);
        Assert.Equal(27, Hp());
    }

    [Fact]
    public void GroundScarabHurtsThePlayerAndDiesToHisAttack()
    {
        GameObject scarab = null;
        PlayIn(root =>
        {
            scarab = GroundScarab(root, 7f);
            scarab.GetComponent<PnjPatrolScript>().goToRight = false;
            // With maxHp set to 2, one fire1 kills the scarab. With goToRight false, it walks left
            // from x = 7 toward the player.
            scarab.GetComponent<GroundScarabHealthScript>().maxHp = 2;
        });
        Seconds(2f);
        // 30 − 8 from the hitbox gives 22, and by then the scarab has moved past x = 5.
        Assert.Equal(22, Hp());
        Assert.True(scarab.transform.position.x < 5f);
        Program.Play("fire1");
        // Straight after the kill, health goes from 22 to 27.
        Assert.Equal(27, Hp());
        Seconds(0.5f);
        Assert.False(scarab.activeSelf);
        // The `true` argument also finds the AttackScript on the inactive object.
        Assert.True(scarab.GetComponentInChildren<AttackScript>(true).enabled);
        // Tué puis salle quittée pendant sa mort : son coup revient au retour
        Go("Salle1");
        Go("Salle3");
        // This kills the scarab again right after returning, then leaves during its death. The
        // hitbox collider must be enabled on the next return.
        scarab.GetComponent<GroundScarabHealthScript>().Damage(2, Player());
        Go("Salle1");
        Go("Salle3");
        Assert.True(scarab.transform.Find("Attaque").GetComponent<Collider2D>().enabled);
    }

    [Fact]
    public void ArrowSkipsItsFirstContactAndPassesLayers13And15()
    {
        ArrowSpawnerScript trap = null;
        PnjHealthScript enemy = null;
        PlayIn(root =>
        {
            trap = Scenes.ArrowTrap(root, 12f, 1.8f);
            GameObject target = Scenes.Solid(root, "Momie", 9f, 1.8f, 1f, 1f);
            target.tag = "Enemy";
            target.layer = Prefabs.ENEMY_LAYER;
            enemy = target.AddComponent<PnjHealthScript>();
            enemy.maxHp = 10;
            // In line from the trap at x = 12 are the mummy at 9 and the layer-15 grate at 7.
            Scenes.Solid(root, "Grille", 7f, 1.8f, 0.5f, 2f).layer = 15;
        });
        // Tirée à 1 s, la flèche passe la momie et la grille et touche le joueur
        Seconds(2.5f);
        Assert.Equal(27, Hp());
        Assert.Equal(10, enemy.hp);
        // Une flèche qui blesse les ennemis s'arrête sur la momie
        trap.arrowPrefab.GetComponent<ArrowScript>().canDamageEnemy = true;
        Seconds(2f);
        Assert.Equal(7, enemy.hp);
        Assert.Equal(27, Hp());
        Assert.Null(trap.GetComponentInChildren<ArrowScript>());
    }

    [Fact]
    public void ArrowLastsTwentySecondsAndResetClearsArrows()
    {
        ArrowSpawnerScript trap = null;
        PlayIn(root =>
        {
            trap = Scenes.ArrowTrap(root, 20f, 6f);
            // A 90° rotation makes the trap fire upward, which the y > 6 check confirms. A
            // shooting rate of 100 keeps it to one shot during the test.
            trap.transform.rotation = Quaternion.Euler(0, 0, 90);
            trap.shootingRate = 100f;
        });
        Seconds(1.5f);
        Assert.Single(trap.GetComponentsInChildren<ArrowScript>());
        // Salle quittée puis remontrée : flèches effacées, premier tir après le délai initial
        Go("Salle1");
        Go("Salle3");
        Assert.Empty(trap.GetComponentsInChildren<ArrowScript>());
        Seconds(1.1f);
        ArrowScript arrow = trap.GetComponentInChildren<ArrowScript>();
        Assert.True(arrow.transform.position.y > 6f);
        // The shot comes about 1 s after re-entering. At +19.5 s the arrow is about 19.6 s old and
        // still there. At +0.6 s more it is about 20.2 s old and gone.
        Seconds(19.5f);
        Assert.False(arrow == null);
        Seconds(0.6f);
        Assert.True(arrow == null);
    }

    [Fact]
    public void BallTrapFiresOncePerResetAndTheBallIgnoresItsSpawner()
    {
        BallSpawnerScript trap = null;
        PlayIn(root =>
        {
            trap = BallTrap(root, 3f, 6f);
            // The layer-15 grate lies between the trap at y 6 and the player, and the ball still
            // gets through.
            Scenes.Solid(root, "Grille", 3f, 4.5f, 2f, 0.3f).layer = 15;
        });
        Seconds(2f);
        Assert.Equal(26, Hp());
        // Le joueur reste dessous : pas de 2e boule
        Seconds(3f);
        Assert.Equal(26, Hp());
        Go("Salle1");
        Go("Salle3");
        Seconds(2f);
        // After a reset the trap fires once more, and 26 − 4 gives 22.
        Assert.Equal(22, Hp());
    }

    [Fact]
    public void BlockShattersOnlyWhileFallingAndIsPutBackOnReset()
    {
        BlockScript block = null;
        BallSpawnerScript trap = null;
        PlayIn(root =>
        {
            trap = BallTrap(root, 3f, 9f);
            block = FallingBlock(root, 3f, 5f);
            // With a detection length of 1.5 the block does not see the player standing below. The
            // ball trap, with a length of 10, does.
            block.detectionLength = 1.5f;
        });
        // La boule se brise sur le bloc en place, qui n'en tombe pas
        Seconds(2f);
        Assert.Equal(1, trap.state);
        // The ball breaks on the block that is still in place, so the player stays at 30 and the
        // block keeps state 0 at y 5.
        Assert.Equal(30, Hp());
        Assert.Equal(0, block.state);
        Assert.Equal(5f, block.transform.position.y);
        // Le joueur saute dessous : le bloc tombe, se brise, puis disparaît
        Program.Play("jump");
        Seconds(0.8f);
        Assert.Equal(3, block.state);
        Assert.False(block.gameObject.activeSelf);
        Go("Salle1");
        Go("Salle3");
        Assert.True(block.gameObject.activeSelf);
        Assert.Equal(0, block.state);
        Assert.Equal(new Vector3(3f, 5f, 0), block.transform.position);
    }

    [Fact]
    public void SpikeTrapKeepsItsDelayWhileThePlayerStaysAndRearms()
    {
        GroundTrapScript trap = null;
        PlayIn(root => trap = SpikeTrap(root, 3f));
        GameObject spike = trap.transform.Find("Spike").gameObject;
        // Délai 0,5 s, montée 0,1 s, 1 s sortis, descente 0,25 s
        Seconds(0.7f);
        Assert.True(spike.activeSelf);
        Seconds(1.3f);
        Assert.False(spike.activeSelf);
        Seconds(0.6f);
        Assert.True(spike.activeSelf);
        // Salle quittée piques sortis : rentrés et piège réarmé au retour
        Go("Salle1");
        Go("Salle3");
        Assert.False(spike.activeSelf);
        Assert.Equal(0f, spike.transform.localPosition.y);
        Seconds(0.7f);
        Assert.True(spike.activeSelf);
    }

    [Fact]
    public void FlyingPatrolTurnsAtAWallAndAfterMaxTime()
    {
        GameObject scarab = null;
        PlayIn(root => scarab = Scenes.FlyingScarab(root, 33f, 6f));
        // Mur droit à x = 36 : demi-tour avant maxTime (2 s)
        Seconds(1.6f);
        // Starting from x 33, the scarab reaches the wall and turns before 1.6 s, without getting
        // to x 35.5.
        Assert.True(scarab.transform.right.x < 0);
        Assert.True(scarab.transform.position.x < 35.5f);
        Seconds(1.5f);
        Assert.True(scarab.transform.right.x < 0);
        Seconds(0.6f);
        // The next turn comes between 3.1 s and 3.7 s. That fits maxTime being counted again from
        // the turn at the wall.
        Assert.True(scarab.transform.right.x > 0);
    }

    [Fact]
    public void GroundPatrolTurnsAtTheLedgesOfItsBlock()
    {
        GameObject scarab = null;
        PlayIn(root =>
        {
            Scenes.Solid(root, "Bloc", 16f, 2.5f, 4f, 1f);
            scarab = GroundScarab(root, 16f);
            scarab.transform.localPosition = new Vector3(16f, 3.3f, 0);
            // With RandomPatrolScript off, the only turns are the ones made at the ledges.
            scarab.GetComponent<RandomPatrolScript>().enabled = false;
        });
        float min = 16f, max = 16f;
        // The lowest and highest x are recorded over 400 frames, so both ledges are reached at
        // least once.
        for (int i = 0; i < 400; i++)
        {
            Host.RunFrame();
            min = Mathf.Min(min, scarab.transform.position.x);
            max = Mathf.Max(max, scarab.transform.position.x);
        }
        // Demi-tour aux deux bords du bloc (x 14 à 18), sans tomber
        Assert.InRange(min, 14f, 14.6f);
        Assert.InRange(max, 17.4f, 18f);
        // The y stays at 3.3 to one decimal, so the scarab never falls off the block.
        Assert.Equal(3.3f, scarab.transform.position.y, 1);
    }

    [Fact]
    public void KilledScarabHealsFiresItsEventsAndComesBackWholeOnReset()
    {
        GameObject scarab = null;
        PlayIn(root =>
        {
            scarab = Scenes.FlyingScarab(root, 6f, 1.9f);
            scarab.GetComponent<FlyingPnjPatrolScript>().goToRight = false;
            scarab.GetComponent<FlyingScarabHealthScript>().maxHp = 2;
            scarab.GetComponentInChildren<AttackScript>().damage = 8;
            scarab.AddComponent<DeathEventTrigger>().gameEvent = GameEvent.demoTrigger1;
        });
        Seconds(1.5f);
        Program.Play("fire1");
        Assert.True(SaveData.isTriggered(GameEvent.demoTrigger1));
        Assert.False(scarab.transform.Find("Attaque").GetComponent<Collider2D>().enabled);
        // Patrouille coupée, il tombe ; l'animation de mort l'estompe, puis il disparaît
        SpriteRenderer sprite = scarab.GetComponent<SpriteRenderer>();
        // The alpha is lowered by hand so the reset check below can show it is put back to 1.
        sprite.color = new Color(1, 1, 1, 0.3f);
        Seconds(0.2f);
        // With its patrol turned off, the scarab falls below y 1 within 0.2 s of its death.
        Assert.True(scarab.transform.position.y < 1f);
        Seconds(0.3f);
        Assert.False(scarab.activeSelf);
        Go("Salle1");
        Go("Salle3");
        Assert.True(scarab.activeSelf);
        Assert.Equal(2, scarab.GetComponent<FlyingScarabHealthScript>().hp);
        Assert.True(scarab.GetComponent<Collider2D>().enabled);
        Assert.True(scarab.transform.Find("Attaque").GetComponent<Collider2D>().enabled);
        Assert.Equal(1f, sprite.color.a);
        // Remis à sa place, il repart de là
        Assert.InRange(scarab.transform.position.x, 5.9f, 6f);
        // Tué de nouveau, salle quittée pendant sa mort : il revient entier aussi
        Seconds(1.5f);
        Program.Play("fire1");
        Assert.False(scarab.GetComponent<Collider2D>().enabled);
        Go("Salle1");
        Go("Salle3");
        Assert.True(scarab.GetComponent<Collider2D>().enabled);
        Assert.True(scarab.transform.Find("Attaque").GetComponent<Collider2D>().enabled);
        // The gravity scale is back at 0 after a reset in the middle of the fall.
        Assert.Equal(0f, scarab.GetComponent<Rigidbody2D>().gravityScale);
    }

    [Fact]
    public void WeakPointKillingStateAndKillOnDisableRemoveForGood()
    {
        List<GameObject> enemies = new List<GameObject>();
        PlayIn(root =>
        {
            foreach (string name in new[] { "PointFaible", "Momie", "Chauve-souris" })
            {
                // All three enemies overlap at x 4, so one fire1 hits them all.
                GameObject enemy = Scenes.Solid(root, name, 4f, 1.8f, 0.6f, 0.6f);
                enemy.tag = "Enemy";
                enemy.layer = Prefabs.ENEMY_LAYER;
                enemies.Add(enemy);
            }
            enemies[0].AddComponent<WeakPointHealthScript>().maxHp = 2;
            enemies[1].AddComponent<Rigidbody2D>().isKinematic = true;
            enemies[1].AddComponent<PnjHealthScript>().maxHp = 2;
            AnimatorController controller = new AnimatorController();
            controller.AddState("vie", 1f, true);
            controller.AddState("mort", 0.5f).behaviours.Add(new KillingBehaviour());
            controller.AddTransition(null, "mort", AnimatorCondition.Trigger("death"));
            controller.AddTransition("mort", "vie", AnimatorCondition.End());
            enemies[1].AddComponent<Animator>().controller = controller;
            enemies[2].AddComponent<PnjHealthScript>().maxHp = 2;
            enemies[2].AddComponent<KillOnDisableScript>();
        });
        Program.Play("fire1");
        // The weak point and the KillOnDisable enemy are destroyed at once. The mummy is destroyed
        // only after its 0.5 s "mort" state with KillingBehaviour.
        Assert.True(enemies[0] == null);
        Assert.True(enemies[1] != null);
        Assert.True(enemies[2] == null);
        Seconds(0.5f);
        Assert.True(enemies[1] == null);
    }
}
