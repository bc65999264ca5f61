/*
 * Ground enemy variant: on death it disables only the AttackScript child's collider before the
 * base handling zeroes velocity. OnObjectDestroyEnd re-enables that collider and restores full
 * sprite alpha. OnReset also re-enables PnjPatrolScript and RandomPatrolScript after the base
 * reset.
 */
using UnityEngine;

public class GroundScarabHealthScript : PnjHealthScript
{
    public override void OnReset()
    {
        base.OnReset();
        OnObjectDestroyEnd();
        var patrolScript = GetComponent<PnjPatrolScript>();
        patrolScript.enabled = true;
        var randomScript = GetComponent<RandomPatrolScript>();
        randomScript.enabled = true;
    }

    public override void OnPnjDestroy(GameObject inflictedBy, Rigidbody2D body)
    {
        var collider = gameObject.GetComponentInChildren<AttackScript>().gameObject.GetComponent<Collider2D>();
        if (collider != null)
        {
            collider.enabled = false;
        }
        base.OnPnjDestroy(inflictedBy, body);
    }

    public override void OnObjectDestroyEnd()
    {
        // The true argument lets the lookup reach an AttackScript on an inactive child.
        var collider = gameObject.GetComponentInChildren<AttackScript>(true).gameObject.GetComponent<Collider2D>();
        if (collider != null)
        {
            collider.enabled = true;
        }
        var sprite = gameObject.GetComponentInChildren<SpriteRenderer>();
        sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 1);
    }
}
