using UnityEngine;

public class RayLightScript : LightScript
{
    [Tooltip("Distance de projection de la lumière")]
    public float length;

    /// <summary>
    /// Unlike the ambient light, this counts the target as lit only when the first hit below it is
    /// this light's own collider; no hit means unlit.
    /// </summary>
    public override bool IsTargetInLight(Transform target)
    {
        bool targetInLight = false;

        // vérifier avec un raycast que la cible est dans la lumière du cône
        RaycastHit2D hit = Physics2D.Raycast(target.position, -transform.up, length, ~LayerMask.GetMask("Enemy", "Player"));
        if ((hit != null && hit.collider) && (hit.collider.gameObject == gameObject))
        {
            targetInLight = true;
        }
        return targetInLight;
    }
}
