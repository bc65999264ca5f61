/*
 * Sets the Rigidbody2D velocity each physics step to speed times direction per axis; the defaults
 * give (-10, 0).
 */
using UnityEngine;

public class MoveScript : MonoBehaviour
{
	private Vector2 movement;
	 
    public Vector2 speed = new Vector2(10, 10);
	public Vector2 direction = new Vector2(-1, 0);
	
	void Update ()
	{
         movement = new Vector2(
           speed.x * direction.x,
           speed.y * direction.y);
	}
	
	void FixedUpdate()
	{
		GetComponent<Rigidbody2D>().velocity = movement;
	}
}
