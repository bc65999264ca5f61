/*
 * Runs a ground trap's spikes through a four-step cycle held in state. Activate, called by
 * GroundTrapScript, shows the object and moves it up at upSpeed. FixedUpdate stops it exactly at
 * endY and starts the stayTime countdown, which Update runs down before sending it back at
 * downSpeed. On reaching startY, the object hides and tells its parent trap to return to waiting.
 * ResetSpike cuts the cycle short and snaps the spike back to its rest height.
 */
using UnityEngine;

public class SpikeScript : MonoBehaviour
{
	[Tooltip("Vitesse de sortie des piques")]
	public float upSpeed;
	
	[Tooltip("Durée, en seconde, de sortie des piques")]
	public float stayTime;
	
	[Tooltip("Vitesse de rétractation des piques")]
	public float downSpeed;
	
	public AudioClip spikeOutSound;
	public AudioClip spikeInSound;
	
	private int state; // 0 : inactif, 1 : sort, 2 : déployé, 3 : rentre
	
	private Rigidbody2D body;
	private float startY;
	private float endY;
	
	private GroundTrapScript parent;
	private Animator animator;
	private AudioSource audioSource;
	
	private Vector2 movement;
	private float cooldown;
	
    void Awake()
	{
		body = GetComponent<Rigidbody2D>();
		startY = transform.localPosition.y;
		// The raised height is one collider height above the rest height; for example, rest 0 and
		// height 1.5 give 1.5.
		endY = startY + GetComponent<Collider2D>().bounds.size.y;
		audioSource = GetComponent<AudioSource>();
		gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (state == 2)
		{
			cooldown -= Time.deltaTime;
			if (cooldown <= 0)
			{
				state = 3;
				movement = new Vector2(0, -downSpeed);
				if (animator != null)
				{
					animator.SetTrigger("trigger_in");
				}
				AudioManager.PlaySound(audioSource, spikeInSound, 0.3f);
			}
		}
	}
	
	void FixedUpdate()
	{	
		float goal = transform.localPosition.y + movement.y * Time.deltaTime;
		if (state == 1)
		{
			if (goal >= endY)	
			{
				// This velocity lands the spike exactly on endY this step instead of overshooting;
				// for example, y 1.2, endY 1.5 and a 0.02 step give 15.
				movement = (Time.deltaTime > 0 ? new Vector2(0, (endY - transform.localPosition.y) / Time.deltaTime) : new Vector2(0, 0));
				state = 2;
				cooldown = stayTime;
			}
		}
		else if (state == 2)
		{
			movement = new Vector2(0, 0);
		}
		else if (state == 3)
		{
			if (goal <= startY)	
			{
				// Same exact-landing velocity as on the way up, so the spike stops at startY
				// rather than going below it.
				movement = (Time.deltaTime > 0 ? new Vector2(0, (startY - transform.localPosition.y) / Time.deltaTime) : new Vector2(0, 0));
				state = 0;
	
				gameObject.SetActive(false);
				if(parent != null)
				{
					parent.setState(0);
					parent = null;
				}
			}
		}
		body.velocity = movement;
	}
	
	public void Activate(GroundTrapScript parent, Animator animator)
	{
		if (state == 0)
		{
			this.parent = parent;
			this.animator = animator;
			state = 1;
			gameObject.SetActive(true);
			if (animator != null)
			{
				animator.SetTrigger("trigger_out");
			}
			AudioManager.PlaySound(audioSource, spikeOutSound, 0.3f);
			movement = new Vector2(0, upSpeed);
		}
	}
	
	public void ResetSpike()
	{
		state = 0;	
		gameObject.SetActive(false);
		transform.localPosition = new Vector3(transform.localPosition.x, startY, transform.localPosition.z);	
	}
}
