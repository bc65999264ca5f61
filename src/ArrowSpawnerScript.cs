/*
 * Fires arrowPrefab instances on a timer: shootCooldown starts at shootingOffset, counts down each
 * physics step, and each Shot resets it to shootingRate. Arrows are made children of the spawner,
 * so OnReset can find and destroy them with GetComponentsInChildren. They also take the spawner's
 * rotation and its right-pointing direction.
 */
using UnityEngine;

public class ArrowSpawnerScript : ResettableBehaviour
{
    [Tooltip("Prefab du projectile à lancer")]
    public Transform arrowPrefab;
    [Tooltip("Temps avant le 1er tir (en seconde)")]
    public float shootingOffset;
    [Tooltip("Temps entre 2 tirs (en seconde)")]
    public float shootingRate = 0.25f;
    public AudioClip shotSound;

    private float shootCooldown;

    private Animator animator;
    private AudioSource audioSource;

    private void Start()
    {
        shootCooldown = shootingOffset;
        animator = GetComponentInChildren<Animator>();
        audioSource = GetComponent<AudioSource>();
    }

    public override void OnReset()
    {
        shootCooldown = shootingOffset;
        var arrows = GetComponentsInChildren<ArrowScript>();
        foreach (var arrow in arrows)
        {
            Destroy(arrow.gameObject);
        }
    }

    void FixedUpdate()
    {
        // At most one shot per step, because Shot immediately restores the cooldown to
        // shootingRate.
        shootCooldown -= Time.deltaTime;
        if (shootCooldown <= 0)
        {
            Shot();
        }
    }

    public void Shot()
    {
        // reload
        shootCooldown = shootingRate;

        // instantiate and init params
        Transform arrowInstance = Instantiate(arrowPrefab);
        arrowInstance.position = transform.position;

        AudioManager.PlaySound(audioSource, shotSound, 0.1f);

        ArrowScript scriptArrow = arrowInstance.gameObject.GetComponent<ArrowScript>();

        if (scriptArrow != null)
        {
            // Parenting here is what lets OnReset find the arrow; ArrowScript.Start applies
            // parentRotation.
            scriptArrow.transform.parent = transform;
            scriptArrow.parentRotation = transform.rotation;
        }
        StraightMoveScript script = arrowInstance.gameObject.GetComponent<StraightMoveScript>();
        if (script != null)
        {
            // The spawner's transform.right becomes the flight direction, e.g. a spawner rotated
            // 180 degrees around z fires toward negative x.
            script.direction = transform.right;
        }

        // anim
        if (animator != null)
        {
            animator.SetTrigger("reload");
        }
    }
}
