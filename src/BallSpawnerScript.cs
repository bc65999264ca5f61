/*
 * Drops a ball once the player is below. While state is 0, FixedUpdate casts downward on the
 * Player layer; on a hit it sets the "spawn" animator trigger, starts the trigger sound and moves
 * to state 1. Spawn, called by BallSpawningBehaviour on animator state exit, stops the sound and
 * creates the ball as a child at the spawner's local origin. OnReset returns to state 0 and
 * removes child balls.
 */
using UnityEngine;

public class BallSpawnerScript : ResettableBehaviour
{
    [Tooltip("Prefab de la boule à faire tomber")]
    public GameObject ballPrefab;
    [Tooltip("Longueur de détection du joueur sous le bloc")]
    public float detectionLength;
    public AudioClip triggerSound;

    [HideInInspector]
    public int state = 0; //0:repos, 1: spawn boule

    private Animator animator;
    private AudioSource audioSource;
    private Bounds bounds;

    private void Awake()
    {
        animator = GetComponentInChildren<Animator>();
        audioSource = GetComponent<AudioSource>();
        bounds = GetComponent<Collider2D>().bounds;
    }

    private void Start()
    {
    }

    public override void OnReset()
    {
        state = 0;
        var balls = GetComponentsInChildren<BallScript>();
        foreach(var ball in balls)
        {
            Destroy(ball.gameObject);
        }
    }

    void FixedUpdate()
    {
        if (state == 0)
        {
            //détection sous sol
            RaycastHit2D hit = CollDetector.hit(transform.position, bounds, detectionLength, CollDetector.DOWN, LayerMask.GetMask("Player"), false, 0.2f);
            if (hit.collider != null && hit.collider.gameObject.CompareTag("Player"))
            {
                animator.SetTrigger("spawn");
                AudioManager.StartSound(audioSource, triggerSound);
                state = 1;
            }
        }
        
    }

    public void Spawn()
    {
        AudioManager.StopSound(audioSource, triggerSound);
        GameObject instance = Instantiate(ballPrefab);
        // Parenting keeps the ball findable by OnReset and places it at the spawner through
        // localPosition.
        instance.transform.parent = this.transform;
        instance.transform.localPosition = new Vector2(0, 0);
    }
}
