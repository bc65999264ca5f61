/*
 * A projectile that takes its rotation from parentRotation on start and removes itself after at
 * most 20 seconds. On trigger contacts it damages players, and also enemies when canDamageEnemy is
 * set, through HealthBehaviour.Damage. With ignoreFirstCollision, the first contact only clears
 * the flag, so it neither damages nor destroys the arrow.
 */
using UnityEngine;

public class ArrowScript : MonoBehaviour
{
    [Tooltip("Valeur de dégâts infligée")]
    public int damage = 1;
    [Tooltip("Indique si le tir blesse aussi les ennemis")]
    public bool canDamageEnemy;
    [Tooltip("Indique si la 1ère collision doit être ignorée")]
    public bool ignoreFirstCollision = true;

    [HideInInspector]
    public Quaternion parentRotation;

    private void Start()
    {
        Object.Destroy(gameObject, 20);
        transform.rotation = parentRotation;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (ignoreFirstCollision)
        {
            ignoreFirstCollision = false;
        }
        else
        {
            if (collision.gameObject.CompareTag("Player") || (canDamageEnemy && collision.gameObject.CompareTag("Enemy")))
            {
                HealthBehaviour scriptHP = collision.gameObject.GetComponent<HealthBehaviour>();
                if (scriptHP != null)
                {
                    scriptHP.Damage(damage, gameObject);
                }
            }
            // The arrow is destroyed unless the hit object is on layer 15; when canDamageEnemy is
            // false, layer 13 objects also leave it alive.
            if (canDamageEnemy || (collision.gameObject.layer != 13))
            {
                if (collision.gameObject.layer != 15)
                {
                    Destroy(gameObject, 0);
                }
            }
        }
    }
}
