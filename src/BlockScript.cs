/*
 * Drops the block onto a player who passes beneath it. While the block is in place, FixedUpdate
 * probes downward, and a Player-tagged hit fires the sort trigger. Update then waits for the
 * animator's chute flag before making the body dynamic. The first trigger contact while falling
 * freezes the block and sets brise, and once detruit is raised the object is deactivated.
 */
using UnityEngine;

public class BlockScript : ResettableBehaviour
{
	// Longueur de détection du joueur sous le bloc
	[Tooltip("Longueur de détection du joueur sous le bloc")]
	public float detectionLength;
	[HideInInspector]
	public int state; // 0 : en place, 1 : tombe, 2 : en chute, 3 : explosé
	
	private Animator animator;
	private Rigidbody2D body;
	private Bounds bounds;
	
	void Awake()
	{
		animator = GetComponent<Animator>();
		body = GetComponent<Rigidbody2D>();
		// Captured once from the starting position, and the downward probe keeps using this box.
		bounds = GetComponent<Collider2D>().bounds;
	}
	// Use this for initialization
	void Start ()
	{	
	}
	
	public override void OnReset()
	{
		state = 0;
		body.isKinematic = true;
		body.velocity = Vector2.zero;
		animator.SetBool("chute",false);
		animator.SetBool("brise",false);
		animator.SetBool("detruit",false);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(state == 1 && animator.GetBool("chute"))
			{
				body.isKinematic = false;
			    state = 2;
			}
		
		if(state == 3 && animator.GetBool("detruit"))
		{
			gameObject.SetActive(false);
		}
	}
	
	void FixedUpdate()
	{
		if(state == 0)
		{
			RaycastHit2D hit = CollDetector.hit(transform.position, bounds, detectionLength, CollDetector.DOWN, LayerMask.GetMask("Player", "Enemy"), true, 0.3f);
			if(hit != null && hit.collider != null && hit.collider.gameObject.CompareTag("Player"))
			{
				animator.SetTrigger("sort");
				state = 1;	
			}
		}	
	}
	
	void OnTriggerEnter2D(Collider2D other)
	{
		if(state == 2)
		{
			body.isKinematic = true;
			body.velocity = Vector2.zero;
			
            animator.SetBool("brise",true);
			state = 3;
		}
	}
}
