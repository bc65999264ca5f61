/*
 * Health that does nothing on damage and destroys its own object when hp reaches zero.
 */
using UnityEngine;

public class WeakPointHealthScript : HealthBehaviour
{ 
    public override void OnObjectDamage(int damageValue, GameObject inflictedBy)
    { }

    public override void OnObjectDestroy(GameObject inflictedBy)
    {
        Destroy(gameObject);
    }
}
