/*
 * Drives the PnjPatrolBehaviour on the same object from its physics steps: a countdown drawn
 * between minDelay and maxDelay triggers either a turn or a pause, and while paused the countdown
 * stops until pauseTime runs out and the lock is lifted.
 */
using UnityEngine;

/// <summary>
/// Beside a patrol: now and then, at random, turns it round or pauses it for a while.
/// </summary>
public class RandomPatrolScript : MonoBehaviour {
    [Tooltip("Temps minimal entre deux changements, en seconde")]
    public float minDelay = 2;
    [Tooltip("Temps maximal entre deux changements, en seconde")]
    public float maxDelay = 5;
    [Tooltip("Durée d'une pause, en seconde")]
    public float pauseTime = 1;

    private PnjPatrolBehaviour patrol;
    private float cooldown;
    private float pauseCooldown;

    void OnEnable() {
        patrol = GetComponent<PnjPatrolBehaviour>();
        cooldown = Random.Range(minDelay, maxDelay);
        pauseCooldown = 0;
    }

    void OnDisable() {
        if(patrol != null) {
            // Lifting the lock here keeps a pause cut short by disabling from freezing the patrol
            // for good.
            patrol.lockPatrol = false;
        }
    }

    void FixedUpdate() {
        if(pauseCooldown > 0) {
            pauseCooldown -= Time.deltaTime;
            if(pauseCooldown <= 0) {
                patrol.lockPatrol = false;
            }
            return;
        }
        cooldown -= Time.deltaTime;
        if(cooldown <= 0) {
            cooldown = Random.Range(minDelay, maxDelay);
            // Une chance sur deux : demi-tour ou pause
            if(Random.Range(0, 2) == 0) {
                // Only the flag flips; PnjPatrolScript turns the sprite on its next step.
                patrol.goToRight = !patrol.goToRight;
            } else {
                patrol.lockPatrol = true;
                pauseCooldown = pauseTime;
            }
        }
    }
}
