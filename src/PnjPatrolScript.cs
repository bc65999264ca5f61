using UnityEngine;

/// <summary>
/// Ground patrol: walks while grounded and turns round at a wall or at the edge of the ground.
/// </summary>
public class PnjPatrolScript : PnjPatrolBehaviour {
    private Rigidbody2D body;

    void FixedUpdate() {
        if(body == null) {
            body = GetComponent<Rigidbody2D>();
        }
        Bounds bounds = GetComponent<Collider2D>().bounds;
        // Le joueur et les ennemis ne sont ni des murs ni du sol
        int layerMask = ~LayerMask.GetMask("Player", "Enemy");

        DetectDirectionChange();
        if(lockPatrol || CollDetector.hitBottom(body.position, bounds, layerMask).collider == null) {
            body.velocity = new Vector2(0, body.velocity.y);
            return;
        }
        Vector2 move = NextMove();
        RaycastHit2D wall = CollDetector.hitWall(body.position, bounds, Mathf.Abs(move.x), goToRight, layerMask);
        // Bord du vide : les deux coins ne seraient plus au sol après ce pas
        bool ledge = !CollDetector.isFullGrounded(body.position + new Vector2(move.x, 0), bounds, layerMask);
        if(wall.collider != null || ledge) {
            goToRight = !goToRight;
            DetectDirectionChange();
            body.velocity = new Vector2(0, body.velocity.y);
        } else {
            body.velocity = new Vector2(goToRight ? speed.x : -speed.x, body.velocity.y);
        }
    }
}
