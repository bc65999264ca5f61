/*
 * Holds a body at speed times direction, reapplied every physics step; the defaults give (-10, 0).
 */
using UnityEngine;

public class StraightMoveScript : MonoBehaviour
{
	private Vector2 movement;
	private Rigidbody2D body;
	 
    [Tooltip("Vitesse du projectile (par seconde)")]
	public float speed = 10f;
	
	[Tooltip("Direction du mouvement")]
	public Vector2 direction = new Vector2(-1, 0);
	
	void Awake()
	{
		body = GetComponent<Rigidbody2D>();
	}
	
	/// <summary>
	/// Computed only here, so later edits to speed or direction are ignored.
	/// </summary>
	void Start ()
	{
         movement = new Vector2(
           speed * direction.x,
           speed * direction.y);
	}
	
	void FixedUpdate()
	{
		body.velocity = movement;
	}
}
