using UnityEngine;

/// <summary>
/// Moves the Rigidbody2D each physics step: lasting forces give the speed on their axis, an impulse
/// sets a speed once (a jump), and gravity keeps the vertical speed otherwise.
/// </summary>
public class MyMoveScript : MonoBehaviour
{
    private Rigidbody2D body;
    private Vector2 forces;
    private Vector2 impulse;

    void Awake()
    {
        body = GetComponent<Rigidbody2D>();
    }

    // Poussée durable, jusqu'à son annulation
    public void AddForce(Vector2 force)
    {
        forces += force;
    }

    public void CancelForces(bool x, bool y)
    {
        if (x)
        {
            forces.x = 0;
        }
        if (y)
        {
            forces.y = 0;
        }
    }

    // Vitesse instantanée, appliquée au prochain pas
    public void AddImpulse(Vector2 speed)
    {
        impulse += speed;
    }

    void FixedUpdate()
    {
        Vector2 velocity = body.velocity;
        velocity.x = forces.x + impulse.x;
        if (impulse.y != 0)
        {
            velocity.y = impulse.y;
        }
        velocity.y += forces.y * Time.deltaTime;
        body.velocity = velocity;
        impulse = Vector2.zero;
    }
}
