using UnityEngine;

public class ConeLightScript : LightScript
{
    [Tooltip("Angle du demi-cône")]
    public float angle;
    [Tooltip("Distance de projection de la lumière")]
    public float length;

    /// <summary>
    /// The target must be strictly within angle degrees of transform.up; with angle 30, a target
    /// 29° off-axis passes. The ray ignores enemies, so any hit on a non-Player collider blocks the
    /// light, while no hit within length counts as lit.
    /// </summary>
    public override bool IsTargetInLight(Transform target)
    {
        bool targetInLight = false;

        // vérifier que la cible est dans l'angle du cône
        Vector3 delta = target.position - transform.position;
        float angleBetweenVectors = Vector2.Angle(delta, transform.up);
        if (angleBetweenVectors < angle)
        {
            // vérifier avec un raycast que la cible est dans la lumière du cône
            RaycastHit2D hit = Physics2D.Raycast(transform.position, delta, length, ~LayerMask.GetMask("Enemy"));
            if ((hit == null || ! hit.collider) || (hit.collider.gameObject.CompareTag("Player")))
            {
                targetInLight = true;
            }
        }
        return targetInLight;
    }
}
