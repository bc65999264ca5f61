using UnityEngine;

/// <summary>
/// Base of the patrols: a speed, a direction and a lock. On reset the PNJ goes back where and as it
/// started.
/// </summary>
public class PnjPatrolBehaviour : ResettableBehaviour {
    [Tooltip("Vitesse de déplacement")]
    public Vector2 speed = new Vector2(2, 0);
    [Tooltip("Indique si le PNJ part vers la droite")]
    public bool goToRight = true;
    [Tooltip("Bloque la patrouille")]
    public bool lockPatrol;

    private Vector3 startPosition;
    private bool startGoToRight;

    public virtual void Awake() {
        startPosition = transform.localPosition;
        startGoToRight = goToRight;
    }

    public override void OnReset() {
        transform.localPosition = startPosition;
        goToRight = startGoToRight;
        lockPatrol = false;
        DetectDirectionChange();
    }

    // Tourne le PNJ dans le sens de la patrouille
    public void DetectDirectionChange() {
        transform.rotation = goToRight ? Quaternion.Euler(0, 0, 0) : Quaternion.Euler(0, 180, 0);
    }

    // Déplacement de ce pas de physique
    public Vector2 NextMove() {
        return new Vector2(goToRight ? speed.x : -speed.x, goToRight ? speed.y : -speed.y) * Time.deltaTime;
    }
}
