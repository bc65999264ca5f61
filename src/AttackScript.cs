using UnityEngine;

/// <summary>
/// Attack hitbox, child of the player or of an enemy: it damages the health of what it touches on
/// the other side, as inflicted by itself.
/// </summary>
public class AttackScript : MonoBehaviour
{
    [Tooltip("Valeur de dégâts infligée")]
    public int damage = 1;

    void OnTriggerEnter2D(Collider2D other)
    {
        // Les coups du joueur touchent les ennemis, ceux d'un ennemi touchent le joueur
        string target = GetComponentInParent<PlayerHealthScript>() != null ? "Enemy" : "Player";
        if (other.gameObject.CompareTag(target))
        {
            HealthBehaviour health = other.gameObject.GetComponent<HealthBehaviour>();
            if (health != null)
            {
                health.Damage(damage, gameObject);
            }
        }
    }
}
