using UnityEngine;

public class GroundTrapScript : ResettableBehaviour
{
	[Tooltip("Temps en seconde avant que les piques ne sortent")]
	public float offset;
	
	private Bounds bounds;
	
	// Liée à l'enfant
	private GameObject spike;
	private SpikeScript spikeScript;
	
	private float cooldown;
	/// <summary>
	/// Each ground trap owns one child named "Spike", and the spike's state drives the visible
	/// cycle.
	/// </summary>
	private int trapActivated; // 0 : en attente, 1 : sur le point de s'activer, 2 : activée
	
    void Awake()
	{
		spike = transform.Find("Spike").gameObject;
		if(spike != null)
		{
			spikeScript = spike.GetComponent<SpikeScript>();
		}
		// The bounds are cached once, so the rays assume the trap never moves.
		bounds = GetComponent<Collider2D>().bounds;
	}
    
    public override void OnReset()
    {
		trapActivated = 0;
		if(spikeScript != null)
		{
			spikeScript.ResetSpike();
		}
    }

	// Update is called once per frame
	void Update ()
	{
		if(trapActivated == 1)
		{
			cooldown -= Time.deltaTime;
			if(cooldown <= 0)
			{
				trapActivated = 2;
				if(spikeScript != null)
				{
					spikeScript.Activate(this, GetComponentInChildren<Animator>());
				}
			}
		}
	}
	
	void FixedUpdate()
	{
		var layerMask = LayerMask.GetMask("Player");
		// On teste le dessus du piège en trois points : centre, gauche, droite (pour palier à la taille du joueur)
		RaycastHit2D hit = Physics2D.Raycast((Vector2)bounds.center + new Vector2(0, bounds.extents.y - 0.05f), Vector2.up, 0.3f, layerMask);
		if (hit.collider == null) {
			hit = Physics2D.Raycast((Vector2)bounds.center + new Vector2(-bounds.extents.x + 0.05f, bounds.extents.y - 0.05f), Vector2.up, 0.3f, layerMask);
			if (hit.collider == null) {
				hit = Physics2D.Raycast((Vector2)bounds.center + new Vector2(bounds.extents.x - 0.05f, bounds.extents.y - 0.05f), Vector2.up, 0.3f, layerMask);
			}
		}
		
		// Detection only starts the countdown from state 0, so a player who stays on the trap does
		// not restart the delay.
		if(trapActivated == 0 && hit.collider != null)
		{
			trapActivated = 1;
			// With offset 0, the spikes come out on the next Update.
			cooldown = offset;
		}
	}

	/// <summary>
	/// Called by the spike with 0 after it retracts, which re-arms the trap.
	/// </summary>
	public void setState(int state)
	{
		trapActivated = state;
	}
}
