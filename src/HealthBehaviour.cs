/*
 * Base health component: Damage asks InflictDamage for flag bits and subtracts hp when DO_DAMAGE
 * is set. At zero hp it runs OnObjectDestroy; otherwise, with ENABLE_RECOVERY and a positive
 * recoverTime, it opens a window in which canDamage is false while the sprites flash, and Update
 * counts that window down. Subclasses override InflictDamage, OnObjectDamage and OnObjectDestroy
 * to change who can be hurt and what follows. OnReset reruns Awake to refill hp and clear the dead
 * state.
 */
using System.Collections;
using UnityEngine;

public class HealthBehaviour : ResettableBehaviour
{
    /// <summary>
    /// Bit flags returned by InflictDamage that can be combined, as the base class does with
    /// DO_DAMAGE | ENABLE_RECOVERY, which is 3.
    /// </summary>
    public const int DO_DAMAGE = 1;
    public const int ENABLE_RECOVERY = 2;

    [Tooltip("Nombre de points de vie maximal")]
    public int maxHp;
    [Tooltip("Nombre de points de vie restant")]
    public int hp;
    [Tooltip("Indique si l'objet peut subir des dégâts")]
    public bool canDamage;
    [Tooltip("Temps d'invincibilité entre 2 coups, en seconde")]
    public float recoverTime = 0.5f;

    public AudioClip damageSound;
    public AudioClip destroySound;

    protected float recoverCooldown;
    /// <summary>
    /// Once set, Damage ignores every further hit until Awake runs again through OnReset.
    /// </summary>
    private bool isDead;

    private AudioSource audioSource;

    public virtual void Awake()
    {
        hp = maxHp;
        canDamage = true;
        recoverCooldown = 0;
        isDead = false;
        // The null check keeps the cached AudioSource across OnReset calls.
        if (audioSource == null)
        {
            audioSource = GetComponent<AudioSource>();
        }
    }

    public override void OnReset()
    {
        this.Awake();
    }

    public virtual void Update()
    {
        // Counts down only during an invincibility window opened by Damage.
        if (!canDamage && recoverCooldown > 0)
        {
            recoverCooldown -= Time.deltaTime;
            if (recoverCooldown <= 0)
            {
                canDamage = true;
            }
        }
    }

    public bool Damage(int damageValue, GameObject inflictedBy)
    {
        bool dealtDamage = false;
        if (!isDead)
        {
            int flags = InflictDamage(damageValue, inflictedBy);
            if ((flags & DO_DAMAGE) > 0)
            {
                dealtDamage = true;
                // Example: hp 3 hit for 5 goes to -2, is clamped to 0, and takes the death path;
                // isDead then blocks any repeat.
                hp -= damageValue;
                if (hp <= 0)
                {
                    hp = 0;
                    isDead = true;
                    AudioManager.PlaySound(audioSource, destroySound, 0.3f);
                    OnObjectDestroy(inflictedBy);
                }
                else
                {
                    if ((flags & ENABLE_RECOVERY) > 0 && recoverTime > 0)
                    {
                        recoverCooldown = recoverTime;
                        canDamage = false;

                        var sprites = GetComponentsInChildren<SpriteRenderer>();
                        StartCoroutine(FlashSprites(sprites, recoverTime, 0.1f));
                    }

                    AudioManager.PlaySound(audioSource, damageSound, 0.2f);
                    OnObjectDamage(damageValue, inflictedBy);
                }
            }
        }
        // True only when the hit was applied, including the killing blow; false for a dead object
        // or when InflictDamage returned no DO_DAMAGE bit.
        return dealtDamage;
    }

    public virtual int InflictDamage(int damageValue, GameObject inflictedBy)
    {
        return canDamage ? (DO_DAMAGE | ENABLE_RECOVERY) : 0;
    }

    public virtual void OnObjectDamage(int damageValue, GameObject inflictedBy)
    {
    }

    public virtual void OnObjectDestroy(GameObject inflictedBy)
    {
        gameObject.SetActive(false);
    }


    /// <summary>
    /// Alternates the sprites hidden (or at half alpha when disable is false) and restored, each
    /// phase lasting delay seconds, until totalTime is used up. e.g. totalTime 0.5 and delay 0.1
    /// give about three hidden and two shown phases, ending shown.
    /// </summary>
    IEnumerator FlashSprites(SpriteRenderer[] sprites, float totalTime, float delay, bool disable = true)
    {
        while (totalTime > 0)
        {
            for (int i = 0; i < sprites.Length; i++)
            {
                if (disable)
                {
                    sprites[i].enabled = false;
                }
                else
                {
                    sprites[i].color = new Color(sprites[i].color.r, sprites[i].color.g, sprites[i].color.b, 0.5f);
                }
            }
            // A last phase shorter than delay is cut to the remaining time, and the restore step
            // still runs before the loop ends.
            if (totalTime <= delay)
            {
                delay = totalTime;
                totalTime = 0;
            }
            else
            {
                totalTime -= delay;
            }
            yield return new WaitForSeconds(delay);
            for (int i = 0; i < sprites.Length; i++)
            {
                if (disable)
                {
                    sprites[i].enabled = true;
                }
                else
                { 
                    sprites[i].color = new Color(sprites[i].color.r, sprites[i].color.g, sprites[i].color.b, 1);
                }
            }
            if (totalTime <= delay)
            {
                break;
            }
            else
            {
                totalTime -= delay;
            }
            yield return new WaitForSeconds(delay);
        }
    }
}
