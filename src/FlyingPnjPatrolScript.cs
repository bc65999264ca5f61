/*
 * Moves a flying PNJ along its speed vector, and turning around negates both components. It
 * reverses when maxTime runs out or when a wall ray in the travel direction hits, ignoring the
 * Player and Enemy layers. Velocity is written every tick and movement is then zeroed, so a tick
 * that only reverses direction leaves it standing still.
 */
using UnityEngine;

public class FlyingPnjPatrolScript : PnjPatrolBehaviour {
    [Tooltip("Durée maximale avant que le PNJ change automatiquement de direction")]
    public float maxTime = 2;

    private Vector2 movement;
    private Rigidbody2D rigidbodyComponent;
    private float cooldown;

    public override void Awake() {
        base.Awake();
        DetectDirectionChange();
        cooldown = maxTime;
    }

    public override void OnReset() {
        base.OnReset();
        movement = new Vector2(0, 0);
        // Calling Awake again reruns base setup and restarts the cooldown.
        Awake();
    }

    void FixedUpdate() {
        if(rigidbodyComponent == null) {
            rigidbodyComponent = GetComponent<Rigidbody2D>();
        }

        if(!lockPatrol) {
            Bounds bounds = GetComponent<Collider2D>().bounds;

            int layerMask = ~LayerMask.GetMask("Player", "Enemy"); // selectionne tout ses autres calques qui ne sont pas Player ou Enemy

            DetectDirectionChange();
            cooldown -= Time.deltaTime;
            // On the tick the timer runs out, direction flips, movement stays zero, and so
            // velocity is zero for that tick.
            if(cooldown <= 0) {
                goToRight = !goToRight;
                cooldown = maxTime;
            } else {
                Vector2 futureMove = NextMove();
                // The ray length is the absolute x of the next move, so it looks exactly one step
                // ahead.
                RaycastHit2D hit = CollDetector.hitWall(rigidbodyComponent.position, bounds, futureMove.x < 0 ? -futureMove.x : futureMove.x,
                    goToRight, layerMask);
                if(hit != null && hit.collider != null) {
                    goToRight = !goToRight;
                    cooldown = maxTime;
                } else if(goToRight) {
                    movement.x = speed.x;
                    movement.y = speed.y;
                } else {
                    // Moving left negates y as well, so vertical drift also reverses with
                    // direction.
                    movement.x = -speed.x;
                    movement.y = -speed.y;
                }
            }
            rigidbodyComponent.velocity = movement;
            movement = new Vector2(0, 0);
        }
    }
}
