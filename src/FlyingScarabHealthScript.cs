/*
 * Death and reset handling for a flying enemy. On death its own collider and the collider of its
 * AttackScript child are turned off. It is then pushed horizontally away from the attacker at
 * speed 5 with gravity scale 2, so it falls. OnObjectDestroyEnd restores the colliders, full
 * sprite alpha, zero velocity and zero gravity. OnReset runs that after the base reset and
 * re-enables FlyingPnjPatrolScript.
 */
using UnityEngine;

public class FlyingScarabHealthScript : PnjHealthScript
{
    public override void OnReset()
    {
        base.OnReset();
        OnObjectDestroyEnd();
        var patrolScript = GetComponent<FlyingPnjPatrolScript>();
        patrolScript.enabled = true;
    }
    public override void OnPnjDestroy(GameObject inflictedBy, Rigidbody2D body)
    {
        var collider = gameObject.GetComponent<Collider2D>();
        if (collider != null)
        {
            collider.enabled = false;
        }
        collider = gameObject.GetComponentInChildren<AttackScript>().gameObject.GetComponent<Collider2D>();
        if (collider != null)
        {
            collider.enabled = false;
        }

        // When the hit came from part of the player, the player's root transform is the origin.
        // e.g. an attacker directly to the left gives direction (1,0) and velocity (5,0).
        PlayerScript inflictedByPlayer = inflictedBy.GetComponentInParent<PlayerScript>();
        Transform playerTransform;
        if (inflictedByPlayer == null)
        {
            playerTransform = inflictedBy.transform;
        }
        else
        {
            playerTransform = inflictedByPlayer.gameObject.transform;
        }
        Vector2 direction = (transform.position - playerTransform.position).normalized;
        body.velocity = new Vector2(direction.x * 5, 0);
        body.gravityScale = 2;
    }

    public override void OnObjectDestroyEnd()
    {
        var collider = gameObject.GetComponent<Collider2D>();
        if (collider != null)
        {
            collider.enabled = true;
        }
        // Passing true includes inactive children, so the AttackScript is found even when its
        // object is inactive.
        collider = gameObject.GetComponentInChildren<AttackScript>(true).gameObject.GetComponent<Collider2D>();
        if (collider != null)
        {
            collider.enabled = true;
        }
        var sprite = gameObject.GetComponentInChildren<SpriteRenderer>();
        sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 1);
        var body = gameObject.GetComponent<Rigidbody2D>();
        body.velocity = new Vector2(0, 0);
        body.gravityScale = 0;
    }
}
