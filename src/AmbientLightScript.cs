using UnityEngine;

public class AmbientLightScript : LightScript
{
    [Tooltip("Distance max du test")]
    public float length;

    /// <summary>
    /// Casts from the target along the light's down axis, ignoring enemies and the player. The
    /// target is lit when nothing is hit within length, or when the first hit is this light's own
    /// collider.
    /// </summary>
    public override bool IsTargetInLight(Transform target)
    {
        bool targetInLight = false;

        // vérifier avec un raycast que la cible est dans la lumière du cône
        RaycastHit2D hit = Physics2D.Raycast(target.position, -transform.up, length, ~LayerMask.GetMask("Enemy", "Player"));
        if ((hit == null || ! hit.collider) || hit.collider.gameObject == gameObject)
        {
            targetInLight = true;
        }
        return targetInLight;
    }
}
