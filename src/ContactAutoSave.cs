/*
 * When an object tagged Player enters this trigger, refills its health, sets the child animation's
 * activated flag, plays the child particles and saves the current save data. Awake finds the child
 * Animator and ParticleSystem, replacing any set in the Inspector. OnEnable stops the particles so
 * that they play only after contact.
 */
using UnityEngine;

public class ContactAutoSave : MonoBehaviour
{
    public Animator animator;
    public ParticleSystem ps;

    void Awake()
    {
        animator = gameObject.GetComponentInChildren<Animator>();
        ps = gameObject.GetComponentInChildren<ParticleSystem>();
    }

    void OnEnable()
    {
        if (ps != null)
        {
            ps.Stop();
        }
    }
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            PlayerHealthScript health = other.gameObject.GetComponent<PlayerHealthScript>();
            if (health != null)
            {
                health.Refill();
            }
            if (animator != null)
            {
                animator.SetBool("activated", true);
            }
            if (ps != null)
            {
                ps.Play();
            }
            SaveData save = SaveData.getInstance();
            Debug.Log(save.startRoom);
            // 1 = enregistrement lors de la prise d'un checkpoint
            SaveData.Save(save, 1);
        }
    }
}
