/*
 * Drives a player character that persists across scene loads. Each frame, Update reads the axes
 * and buttons, opens or closes the pause and map screens, and handles crouching, walking, jumping
 * and both attacks. It writes the requested velocity into movement. FixedUpdate then keeps the
 * body's vertical speed when no jump was requested, fires the fall and landing animation triggers,
 * and applies movement to the Rigidbody2D. It then checks the ground with raycasts and clears
 * movement. Flags such as grounded, falling, canDbleJump and ignoreGround are shared by both
 * callbacks and by the jump and platform-drop code.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerScript : MonoBehaviour
{
    /// <summary>
    /// Holds the single live player. Awake replaces it only when it is null or flagged destroyed.
    /// DestroyInstance and SetGeneralPause reach the player through it.
    /// </summary>
    private static PlayerScript instance;

    [Tooltip("Prefab du projectile de l'attaque à distance")]
    public GameObject shotPrefab;
    public AudioClip jumpSound;
    public AudioClip landingSound;
    public AudioClip attackSound;
    public AudioClip distAttackSound;

    private Vector2 movement;
    private Rigidbody2D rigidbodyComponent;
    private Animator animator;
    private AudioSource audioSource;
    private LightEffectScript lightEffect;
    /// <summary>
    /// Seconds left before releasing Jump may cut the ascent. A jump sets it to minJumpTime or
    /// minDblJumpTime, and Update counts it down.
    /// </summary>
    private float jumpCooldown;
    /// <summary>
    /// Set when Jump is released while rising. Once jumpCooldown reaches zero, Update writes 0.01
    /// as the vertical speed to end the ascent.
    /// </summary>
    private bool jumpWillStop;
    /// <summary>
    /// True while dropping through a platform, so FixedUpdate skips the ground check until
    /// ReactivePlatform restores the collision.
    /// </summary>
    private bool ignoreGround;
    private bool couching;
    private bool canDbleJump;
    private bool falling;
    private bool paused;
    private bool mapPaused;
    /// <summary>
    /// Set through SetGeneralPause. While it is true, Update ignores Cancel and Map, so no pause
    /// screen can be opened or closed.
    /// </summary>
    private bool victoryPaused;
    private GameObject pausedScreen;

    [Tooltip("Force du saut mural")]
    public float wallJumpForce = 200f;
    [HideInInspector]
    public bool destroyed;

    /// <summary>
    /// Step counter that overrides walking. Below zero it forces movement right and counts up;
    /// above zero it forces movement left and counts down, one step per FixedUpdate. While it is
    /// nonzero, Update does not call ManageXAxis.
    /// </summary>
    private int horizMovLocked;
    [HideInInspector]
    public bool isInYellowLight;
    [HideInInspector]
    public bool isInBlueLight;
    [HideInInspector]
    public bool isInRedLight;

    [Tooltip("Vitesse de déplacement")]
    public Vector2 speed = new Vector2(50f, 50f);
    [Tooltip("Force du saut")]
    public float jumpForce = 400f;
    public float minJumpTime = 0.15f;
    [Tooltip("Force du 2ème saut")]
    public float doubleJumpForce = 200f;
    public float minDblJumpTime = 0.15f;

    private bool grounded = true;
    [HideInInspector]
    public bool canMove = true;
    [HideInInspector]
    public bool canAttack = true;

    private void Awake()
    {
        // Takes over when there is no player or the current one is flagged destroyed, removing the
        // old object first. The object is unparented because DontDestroyOnLoad only works on root
        // objects.
        if (instance == null || instance.destroyed)
        {
            if (instance != null)
            {
                Destroy(instance.gameObject);
            }
            transform.parent = null;
            DontDestroyOnLoad(gameObject);
            instance = this;

            animator = GetComponent<Animator>();
            audioSource = GetComponent<AudioSource>();
            lightEffect = GetComponent<LightEffectScript>();
        }
        else if (instance != this)
        {
            // A second player appearing while a live one exists removes itself, so the
            // carried-over object stays the player.
            Destroy(gameObject);
        }
    }

    private void Update()
    {
        if (!victoryPaused)
        {
            // Cancel is ignored while the map is held open, and Map while the pause menu is open,
            // so the two pause screens cannot overlap.
            if (Input.GetButtonDown("Cancel") && !mapPaused)
            {
                paused = !paused;
                if (paused)
                {
                    // A time scale of 0 freezes physics and scaled timers, but Update keeps
                    // running, which is what lets the Cancel button unpause.
                    Time.timeScale = 0f;
                    GameObject pauseLayout = (GameObject)Resources.Load("Prefabs/PauseLayout", typeof(GameObject));
                    pausedScreen = Instantiate(pauseLayout);
                }
                else
                {
                    Resume();
                }
            }
            else if (Input.GetButtonDown("Map") && !paused)
            {
                // Opening the map also sets paused, so the rest of Update returns early. The map
                // stays open only while Map is held; on release it closes and Resume clears paused
                // and restores the time scale.
                paused = true;
                mapPaused = true;
                Time.timeScale = 0f;
                GameObject mapCamera = GameObject.FindWithTag("GeneMapCamera");
                mapCamera.GetComponent<Camera>().enabled = true;
            }
            else if (Input.GetButtonUp("Map") && mapPaused)
            {
                mapPaused = false;
                GameObject mapCamera = GameObject.FindWithTag("GeneMapCamera");
                mapCamera.GetComponent<Camera>().enabled = false;
                Resume();
            }
        }

        if (paused)
        {
            return;
        }

        // GetAxisRaw skips input smoothing. Values strictly between -0.02 and 0.02 are then
        // zeroed, so later tests can compare against exactly 0.
        float inputX = Input.GetAxisRaw("Horizontal");
        float inputY = Input.GetAxisRaw("Vertical");
        if (inputX > -0.02 && inputX < 0.02)
        {
            inputX = 0f;
        }
        if (inputY > -0.02 && inputY < 0.02)
        {
            inputY = 0f;
        }

        // Gère l'accroupissement
        if (couching != (grounded && inputY < 0f))
        {
            // couching tracks being grounded with down held. The animator is only touched when
            // that value flips, so the trigger fires once per crouch. Standing is not restored
            // while falling, for example after a platform drop.
            couching = !couching;
            if (couching)
            {
                // Crouching blocks walking. The crouch state gives canMove back when it is left.
                canMove = false;
                animator.SetBool("standing", false);
                animator.SetTrigger("couching");
            }
            else if (!falling)
            {
                animator.SetBool("standing", true);
            }
        }

        // While the lock counts, input neither sets movement.x nor turns the body.
        if (horizMovLocked == 0)
        {
            ManageXAxis(inputX);
        }

        if (jumpCooldown > 0f)
        {
            jumpCooldown -= Time.deltaTime;
        }
        if (Input.GetButtonDown("Jump"))
        {
            OnJumpButtonTrigger(inputX, inputY);
            // Cleared on every press so that a release from an earlier jump cannot cut the new
            // one.
            jumpWillStop = false;
        }
        else if (Input.GetButtonUp("Jump") && rigidbodyComponent != null)
        {
            // Only a release while still rising shortens the jump. Releasing at or after the peak
            // changes nothing.
            if (rigidbodyComponent.velocity.y > 0f)
            {
                jumpWillStop = true;
            }
        }
        if (jumpWillStop && jumpCooldown <= 0f)
        {
            jumpWillStop = false;
            // 0.01 is nonzero, so FixedUpdate does not copy the body's upward speed back in, and
            // the body falls from almost zero. Example: with minJumpTime 0.15, releasing 0.05 s
            // after take-off delays the cut by about 0.1 s.
            movement.y = 0.01f;
        }

        if (Input.GetButtonDown("Fire1") && canAttack)
        {
            // canAttack is public and is not set back to true in this class, so a further melee or
            // ranged attack waits until it is restored.
            canAttack = false;
            if (grounded)
            {
                animator.SetTrigger(couching ? "crouchAttack" : "attack");
            }
            else
            {
                animator.SetTrigger("jumpAttack");
            }
            AudioManager.PlaySound(audioSource, attackSound, 0.2f);
        }

        // The ranged attack needs the fireball event recorded in save data. It shares canAttack
        // with the melee attack.
        if (SaveData.isTriggered(GameEvent.demoObtainFireball) && Input.GetButtonDown("Fire2") && canAttack)
        {
            canAttack = false;
            GameObject shot = Instantiate(shotPrefab);
            StraightMoveScript shotMove = shot.gameObject.GetComponent<StraightMoveScript>();

            int attackType;
            Vector3 offset;
            Vector3 direction;
            // Picks the distAttType value, spawn offset and flight direction: 5 crouching forward,
            // 4 straight up, 3 up-diagonal, 2 forward, 1 down-diagonal, 0 straight down.
            // transform.right points left when the body is turned 180 degrees, so shots follow the
            // facing.
            if (couching)
            {
                attackType = 5;
                offset = transform.right * 0.7f + transform.up * -0.15f;
                direction = transform.right;
            }
            else if (inputY > 0f)
            {
                if (inputX != 0f)
                {
                    attackType = 3;
                    offset = transform.right * 0.15f + transform.up * 0.52f;
                    // Facing right, this is (0.5, 0.5): a 45-degree diagonal of length about 0.71,
                    // passed on as it is.
                    direction = (transform.right + transform.up) / 2f;
                }
                else
                {
                    attackType = 4;
                    offset = transform.up * 0.65f;
                    direction = transform.up;
                }
            }
            else if (inputY < 0f)
            {
                if (inputX != 0f)
                {
                    attackType = 1;
                    offset = transform.right * 0.15f + transform.up * -0.25f;
                    direction = (transform.right - transform.up) / 2f;
                }
                else
                {
                    attackType = 0;
                    offset = transform.up * -0.3f;
                    direction = -transform.up;
                }
            }
            else
            {
                attackType = 2;
                offset = transform.right * 0.3f + transform.up * 0.25f;
                direction = transform.right;
            }

            animator.SetInteger("distAttType", attackType);
            AudioManager.PlaySound(audioSource, distAttackSound, 0.1f);
            shot.transform.position = transform.position + offset;
            // The direction is only set when the prefab carries a StraightMoveScript; otherwise
            // the shot is only positioned.
            if (shotMove != null)
            {
                shotMove.direction = direction;
            }
        }
    }

    private void FixedUpdate()
    {
        // The body is fetched here rather than in Awake. That is why Update checks it for null
        // before reading its velocity.
        if (rigidbodyComponent == null)
        {
            rigidbodyComponent = GetComponent<Rigidbody2D>();
        }
        if (lightEffect != null)
        {
            lightEffect.LightVerification();
        }

        // Timer du horizontal lock
        if (horizMovLocked < 0)
        {
            // Example: a lock of -10 forces rightward speed and facing for ten physics steps
            // before input steers again.
            movement.x = speed.x;
            transform.rotation = Quaternion.Euler(0, 0, 0);
            horizMovLocked++;
        }
        else if (horizMovLocked > 0)
        {
            movement.x = -speed.x;
            transform.rotation = Quaternion.Euler(0, 180, 0);
            horizMovLocked--;
        }

        // Zero means Update requested no jump, so the body's current vertical speed, such as
        // gravity or an ongoing jump, is kept.
        if (movement.y == 0f)
        {
            movement.y = rigidbodyComponent.velocity.y;
        }
        // Falling starts on the first step with downward speed while not grounded. The fall
        // trigger is skipped while a state tagged PJA plays. Otherwise, a state tagged PJNS
        // reached on the ground gets the landed trigger.
        if (!falling && !grounded && movement.y < 0f)
        {
            falling = true;
            if (!animator.GetCurrentAnimatorStateInfo(0).IsTag("PJA"))
            {
                animator.SetTrigger("fall");
            }
        }
        else if (animator.GetCurrentAnimatorStateInfo(0).IsTag("PJNS") && grounded)
        {
            animator.SetTrigger("landed");
        }

        // The velocity is overwritten as a whole, so horizontal speed is exactly -speed.x, 0 or
        // speed.x, with no momentum.
        rigidbodyComponent.velocity = movement;

        var bounds = GetComponent<Collider2D>().bounds;
        if (!ignoreGround)
        {
            // Skipped during a platform drop: IgnoreCollision does not affect raycasts, so the
            // platform still below would set grounded again at once.
            GroundedVerification(bounds);
        }
        // Cleared so each frame starts from zero, where a vertical value of zero means no request.
        movement = new Vector2(0, 0);
    }

    private void OnDestroy()
    {
    }

    /// <summary>
    /// Sets movement.x from the sign of inputX and turns the body 180 degrees around Y to face
    /// left. When canMove is false, as while crouching, it still turns the body but keeps it still.
    /// </summary>
    private void ManageXAxis(float inputX)
    {
        if (inputX == 0f)
        {
            animator.SetBool("walking", false);
            movement.x = 0f;
        }
        else if (!canMove)
        {
            animator.SetBool("walking", false);
            movement.x = 0f;
            transform.rotation = inputX < 0f ? Quaternion.Euler(0, 180, 0) : Quaternion.Euler(0, 0, 0);
        }
        else
        {
            animator.SetBool("walking", true);
            if (inputX < 0f)
            {
                movement.x = -speed.x;
                transform.rotation = Quaternion.Euler(0, 180, 0);
            }
            else
            {
                movement.x = speed.x;
                transform.rotation = Quaternion.Euler(0, 0, 0);
            }
        }
    }

    /// <summary>
    /// Down plus Jump on the ground drops through a platform. Otherwise it makes a ground jump or,
    /// once per airtime, a double jump.
    /// </summary>
    private void OnJumpButtonTrigger(float inputX, float inputY)
    {
        if (grounded)
        {
            if (inputY < 0f)
            {
                // Descente à travers une plateforme
                Collider2D playerCollider = GetComponent<Collider2D>();
                ContactFilter2D filter = new ContactFilter2D();
                filter.useLayerMask = true;
                filter.layerMask = LayerMask.GetMask("Platform");
                ContactPoint2D[] contacts = new ContactPoint2D[10];
                int contactCount = playerCollider.GetContacts(filter, contacts);
                for (int i = 0; i < contactCount; i++)
                {
                    ContactPoint2D contact = contacts[i];
                    // Only a contact with a normal pointing straight up, where the player stands
                    // on top and is not moving up into it, counts. At most 10 contacts are read.
                    if (contact.enabled && contact.normal.y == 1f && contact.relativeVelocity.y >= 0f)
                    {
                        Collider2D platform = contact.collider;
                        // Only this first matching platform is ignored, for 0.4 s.
                        // ReactivePlatform then re-enables it and clears ignoreGround.
                        Physics2D.IgnoreCollision(playerCollider, platform, true);
                        StartCoroutine(ReactivePlatform(playerCollider, platform, 0.4f));
                        ignoreGround = true;
                        grounded = false;
                        couching = false;
                        falling = true;
                        animator.SetTrigger("fall");
                        break;
                    }
                }
            }
            else
            {
                // A ground jump gives movement back even if crouching took it. grounded is cleared
                // now, so a further press before landing takes the double-jump branch.
                canMove = true;
                grounded = false;
                movement.y = jumpForce;
                falling = false;
                animator.SetTrigger(inputX == 0f ? "jump" : "diagJump");
                AudioManager.PlaySound(audioSource, jumpSound, 0.3f);
                jumpCooldown = minJumpTime;
            }
        }
        else if (canDbleJump)
        {
            // Blue light blocks the double jump without using it up, so it is still available
            // after leaving the light.
            if (lightEffect == null || !lightEffect.isInBlueLight)
            {
                canDbleJump = false;
                movement.y = doubleJumpForce;
                falling = false;
                animator.SetTrigger("dblJump");
                AudioManager.PlaySound(audioSource, jumpSound, 0.3f);
                jumpCooldown = minDblJumpTime;
            }
        }
    }

    /// <summary>
    /// Runs only while movement.y is not positive. It casts 0.3-unit rays down, ignoring the Player
    /// and Enemy layers, first at the centre and then at the left and right edges, and the first
    /// hit wins. Example: with extents.y 0.5, the origin sits 0.45 below the centre, so ground up
    /// to 0.25 below the collider's bottom counts.
    /// </summary>
    private void GroundedVerification(Bounds bounds)
    {
        if (movement.y <= 0f)
        {
            int layerMask = ~LayerMask.GetMask("Player", "Enemy");
            float originY = 0.05f - bounds.extents.y;
            RaycastHit2D groundCheck = Physics2D.Raycast(bounds.center + new Vector3(0f, originY, 0f), Vector2.down, 0.3f, layerMask);
            if (groundCheck.collider == null)
            {
                groundCheck = Physics2D.Raycast(bounds.center + new Vector3(-bounds.extents.x, originY, 0f), Vector2.down, 0.3f, layerMask);
                if (groundCheck.collider == null)
                {
                    groundCheck = Physics2D.Raycast(bounds.center + new Vector3(bounds.extents.x, originY, 0f), Vector2.down, 0.3f, layerMask);
                }
            }

            if (groundCheck.collider != null)
            {
                // The landing sound and trigger play only on the step that ends a fall, so walking
                // on flat ground stays silent. A PJA-tagged state suppresses only the trigger.
                if (falling)
                {
                    if (!animator.GetCurrentAnimatorStateInfo(0).IsTag("PJA"))
                    {
                        animator.SetTrigger("landed");
                    }
                    AudioManager.PlaySound(audioSource, landingSound, 0.2f);
                }
                falling = false;
                grounded = true;
                // Touching ground refills the double jump.
                canDbleJump = true;
            }
            else
            {
                grounded = false;
            }
        }
    }

    /// <summary>
    /// Contact-based ground test. The player is grounded when a contact outside the Player and
    /// Enemy layers has a normal of exactly straight up and is not moving up into the player. It
    /// logs the collider stood on.
    /// </summary>
    private void GroundedVerification2()
    {
        if (movement.y <= 0f)
        {
            Collider2D playerCollider = GetComponent<Collider2D>();
            int ignoredLayers = LayerMask.GetMask("Player", "Enemy");
            ContactFilter2D filter = new ContactFilter2D();
            filter.useLayerMask = true;
            filter.layerMask = ~ignoredLayers;
            bool onGround = false;
            ContactPoint2D[] contacts = new ContactPoint2D[10];
            int contactCount = playerCollider.GetContacts(filter, contacts);
            for (int i = 0; i < contactCount; i++)
            {
                ContactPoint2D contact = contacts[i];
                if (contact.enabled && contact.normal.y == 1f && contact.relativeVelocity.y >= 0f)
                {
                    Debug.LogFormat("Grounded on {0}.", contact.collider.name);
                    onGround = true;
                    break;
                }
            }

            if (onGround)
            {
                if (falling)
                {
                    animator.SetTrigger("landed");
                }
                falling = false;
                grounded = true;
                canDbleJump = true;
            }
            else
            {
                grounded = false;
            }
        }
    }

    public bool IsGrounded()
    {
        return grounded;
    }

    /// <summary>
    /// Called by the Cancel toggle and when the map closes. It removes the pause layout if there is
    /// one and sets the time scale back to 1.
    /// </summary>
    public void Resume()
    {
        paused = false;
        if (pausedScreen != null)
        {
            Destroy(pausedScreen);
        }
        Time.timeScale = 1;
    }

    /// <summary>
    /// Clearing instance lets the next player's Awake take over without needing the destroyed flag.
    /// </summary>
    public static void DestroyInstance()
    {
        if (instance != null)
        {
            Destroy(instance.gameObject);
            instance = null;
        }
    }

    /// <summary>
    /// Does nothing when no player exists.
    /// </summary>
    public static void SetGeneralPause(bool isPaused)
    {
        if (instance != null)
        {
            instance.victoryPaused = isPaused;
        }
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so pausing during a drop delays restoring the collision.
    /// </summary>
    private IEnumerator ReactivePlatform(Collider2D collider1, Collider2D collider2, float delay)
    {
        yield return new WaitForSeconds(delay);
        Physics2D.IgnoreCollision(collider1, collider2, false);
        ignoreGround = false;
    }
}
