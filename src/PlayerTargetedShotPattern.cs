/*
 * A firing pattern: once PatternManager calls Fire after its cooldown runs out, it shoots one
 * bullet aimed at the Player-tagged object straight away. It then fires one bullet every frequency
 * seconds until duration plus 0.5 seconds have passed. isActive marks the run, and clearing it
 * lets PatternManager pick another pattern.
 */
using UnityEngine;

public class PlayerTargetedShotPattern : PatternBehaviour
{
    #region ParamPublic
    [Tooltip("Prefab du projectile")]
    public GameObject bulletPrefab;
    [Tooltip("Durée des tirs, en seconde")]
    public float duration;
    [Tooltip("Temps entre deux tirs, en seconde")]
    public float frequency;
    [Tooltip("Vitesse du projectile")]
    public float bulletSpeed;
    #endregion
    #region ParamPrivate
    GameObject player;
    float shotCooldown;
    float patternCooldown;
    #endregion

    #region Initialisation
    //Initialisation Awake before OnEnable (not like Start)
    void OnEnable()
    {
        // The player is found by tag once and cached; if none exists, Shot does nothing.
        if (player == null)
            player = GameObject.FindWithTag("Player");
        isActive = false;

    }
    #endregion

    #region Updaters
    void FixedUpdate()
    {
        if (isActive)
        {
            // Example: duration 2 and frequency 0.5 give about five bullets, the initial one and
            // then around 0.5, 1, 1.5 and 2 s. The end check comes first, so the run stops at 2.5
            // s without firing.
            patternCooldown -= Time.deltaTime;
            shotCooldown -= Time.deltaTime;
            if (patternCooldown <= 0)
            {
                isActive = false;
            }
            else if (shotCooldown <= 0)
            {
                Shot();
                shotCooldown = frequency;
            }
        }
    }
    #endregion

    #region PublicMethod
    public override void Fire()
    {
        isActive = true;
        //rajout d'un tir initial
        Shot();
        //Icnrementation du cooldown pour la main affichée
        patternCooldown = 0.5f + duration;
        // A frequency of zero or less ends the run right after the initial shot, instead of firing
        // every step.
        if (frequency <= 0)          //Securité pour la fréquence à 0
            isActive = false;
        else
            shotCooldown = frequency;
    }
    #endregion

    #region PrivateMethod
    void Shot()
    {
        if (player != null)
        {
            GameObject bullet = Instantiate(bulletPrefab);
            // Parenting places the bullet at the shooter's origin and makes it follow the
            // shooter's transform.
            bullet.transform.parent = transform;
            bullet.transform.localPosition = new Vector2(0, 0);
            StraightMoveScript script = bullet.gameObject.GetComponent<StraightMoveScript>();
            if (script != null)
            {
                // The aim is taken from the shooter to the player at the moment of each shot.
                Vector2 dir = player.transform.position - transform.position;
                script.direction = dir.normalized;
                script.speed = bulletSpeed;
            }
        }
    }
    #endregion
}
