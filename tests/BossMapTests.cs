using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

/// <summary>
/// J18 (taureau), J19 (second boss) et J23 (carte) : salles construites comme celles de l'exemple.
/// </summary>
public class BossMapTests : GameTest
{
    private readonly ITestOutputHelper output;

    public BossMapTests(ITestOutputHelper output)
    {
        this.output = output;
    }

    // ---------------------------------------------------------------- taureau

    // Salle du taureau : RoomRoot de l'exemple, le groupe du taureau, le joueur en (3, 1.75)
    private static BullScript BullRoom(int hp = 4)
    {
        BullScript bull = null;
        Room("SalleTaureau", () => bull = Bull(Scenes.RoomRoot("SalleTaureau", new AudioClip("theme_salles", 90f)), hp));
        Host.RunFrame();
        return bull;
    }

    // Groupe (animateur de mort) > taureau (x=24, course vers x=14, piliers jusqu'à x=20) > explosion
    private static BullScript Bull(GameObject root, int hp)
    {
        GameObject group = Prefabs.Child(root, "GroupeTaureau", Vector3.zero);
        AnimatorController groupAnim = new AnimatorController();
        groupAnim.AddState("combat", 1f, true);
        groupAnim.AddState("mort", 1f);
        groupAnim.AddTransition(null, "mort", AnimatorCondition.Trigger("death"));
        group.AddComponent<Animator>().controller = groupAnim;

        GameObject obj = Prefabs.Child(group, "Taureau", new Vector3(24f, 2f, 0));
        obj.tag = "Enemy";
        obj.layer = Prefabs.ENEMY_LAYER;
        obj.AddComponent<Rigidbody2D>().gravityScale = 0;
        Prefabs.Box(obj, 2f, 2f, false);
        obj.AddComponent<SpriteRenderer>().sprite = Prefabs.Blank(2f, 2f);
        obj.AddComponent<AudioSource>();
        obj.AddComponent<BullHealthScript>().maxHp = hp;
        obj.AddComponent<DeathEventTrigger>().gameEvent = GameEvent.demoDefeatBoss1;
        obj.AddComponent<DeathEventTrigger>().gameEvent = GameEvent.demoBullDoorOpen;
        GameObject kick = Prefabs.Child(obj, "Sabot", new Vector3(-1.2f, 0, 0));
        Prefabs.Box(kick, 1f, 1f, true);
        kick.AddComponent<AttackScript>().damage = 4;
        kick.SetActive(false);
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

    private static List<BullFireBreathScript> Flames()
    {
        return Object.FindObjectsOfType<BullFireBreathScript>().ToList();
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
        Assert.Equal(14f, bull.transform.localPosition.x, 0);
        List<float> flames = Flames().Select(f => f.transform.localPosition.x).ToList();
        Assert.True(flames.Count >= 10 && flames.Min() >= 0.25f && flames.Min() < 1.05f, string.Join(" ", flames));
        Assert.True(player.hp < 30);

        // le joueur va frapper le taureau deux fois
        Program.Play("right:100");
        Program.Play("fire1");
        Program.Play("wait:20");
        Program.Play("fire1");
        GameObject group = bull.transform.parent.gameObject;
        Assert.Null(GameObject.Find("BossLifeUI(Clone)"));
        Assert.Equal("mort", group.GetComponent<Animator>().currentStateName);
        Host.RunFrames(60);
        Assert.True(group == null);
        Assert.Contains(GameEvent.demoDefeatBoss1, SaveData.getInstance().events);
        Assert.Contains(GameEvent.demoBullDoorOpen, SaveData.getInstance().events);
        Assert.Equal("theme_salles", GameObject.Find("AudioManager").GetComponent<AudioSource>().clip.name);
    }
}
