/*
 * A falling ball that breaks on its first trigger contact with anything that is neither on layer
 * 15 nor carrying a BallSpawnerScript. Breaking freezes its body, starts the break animation and
 * crash sound, and damages a Player it hit. BallFallBehaviour destroys it when its animator state
 * exits.
 */
using UnityEngine;

public class BallScript : MonoBehaviour
{
    [HideInInspector]
    public int state; // 0:tombe, 1:explose

    [Tooltip("Valeur de dégâts infligée")]
    public int damage = 1;

    public AudioClip crashSound;

    private Animator animator;
    private AudioSource audioSource;
    private Rigidbody2D body;
        
    private void Awake()
    {
        animator = GetComponentInChildren<Animator>();
        audioSource = GetComponent<AudioSource>();
        body = GetComponent<Rigidbody2D>();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        //explose aux collision avec le bloc et le sol
        if (state == 0 && other.gameObject.layer != 15 && other.gameObject.GetComponent<BallSpawnerScript>() == null)
        {
            // arrête tout mouvement
            body.isKinematic = true;
            body.velocity = new Vector2(0,0);

            //anim
            animator.SetBool("brise", true);

            AudioManager.PlaySound(audioSource, crashSound, 0.3f);

            state = 1;
            
            //inflige domage
            if (other.gameObject.CompareTag("Player"))
            {
                HealthBehaviour scriptHP = other.gameObject.GetComponent<HealthBehaviour>();
                if (scriptHP != null)
                {
                    scriptHP.Damage(damage, gameObject);
                }
            }
        }
    }
}
