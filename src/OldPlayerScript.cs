/*
 * Drives a 2D player character that persists across scene loads. Update reads input for pause,
 * ducking, walking, jumping and attacking into the movement vector and flags. FixedUpdate then
 * writes that vector to the Rigidbody2D as velocity and raycasts to refresh the grounded and
 * wall-contact flags that the next jump press relies on. The grounded, falling, canDbleJump and
 * canWallJump flags are shared between these paths, and animator triggers fire when they change.
 * Only one instance is kept; later copies destroy themselves.
 */
using UnityEngine;

public class OldPlayerScript : MonoBehaviour
{
	/// <summary>
	/// Only the x component is read, as the walking speed written straight into velocity.
	/// </summary>
	[Tooltip("Vitesse de déplacement")]
	public Vector2 speed = new Vector2(50, 50);

	/// <summary>
	/// This and the two jump values below are written directly as the upward velocity on the jump
	/// step, not applied as forces.
	/// </summary>
	[Tooltip("Force du saut")]
	public float jumpForce= 400;

	[Tooltip("Force du 2ème saut")]
	public float doubleJumpForce = 200;

	[Tooltip("Force du saut mural")]
	public float wallJumpForce = 200;

    /// <summary>
    /// The one surviving player; it is set in Awake and cleared by DestroyInstance.
    /// </summary>
    private static OldPlayerScript instance;

    /// <summary>
    /// Velocity for the next physics step. While y is 0, FixedUpdate keeps the rigidbody's own
    /// vertical speed; a jump or a jump release sets y to a value that replaces it.
    /// </summary>
    Vector2 movement;
    Rigidbody2D rigidbodyComponent;
    Animator animator;
    LightEffectScript lightEffect;

    bool grounded;
    bool couching;
    bool canDbleJump;
    bool canWallJump;
    bool falling;

    bool paused;
    GameObject pausedScreen;

    /// <summary>
    /// Signed count of physics steps during which wall-jump momentum overrides input: negative
    /// pushes right, positive pushes left, and FixedUpdate moves it one step toward zero.
    /// </summary>
    int horizMovLocked;

	[HideInInspector]
	public bool isInYellowLight;

	[HideInInspector]
	public bool isInBlueLight;

	[HideInInspector]
	public bool isInRedLight;

	void Awake()
    {
        if (instance == null)
        {
            // The object is detached from its parent first, because DontDestroyOnLoad only keeps
            // root objects.
            transform.parent = null;
            DontDestroyOnLoad(gameObject);
            instance = this;

            // Components are cached only on the instance that is kept.
            animator = GetComponent<Animator>();
            lightEffect = GetComponent<LightEffectScript>();
        }

        else if (instance != this)
            Destroy(gameObject);
    }

    void Update()
    {
        if (Input.GetButtonDown("Cancel"))
        {
            // Pausing sets timeScale to 0, which also stops FixedUpdate, and spawns the
            // PauseLayout prefab from Resources; a second press calls Resume.
            paused = !paused;
            if (paused)
            {
                Time.timeScale = 0;
                var prefab = Resources.Load("Prefabs/PauseLayout", typeof(GameObject)) as GameObject;
                pausedScreen = Instantiate(prefab);
            }
            else
            {
                Resume();
            }
        }

        if (!paused)
        {
            float inputXAxis = Input.GetAxisRaw("Horizontal");
            float inputYAxis = Input.GetAxisRaw("Vertical");

            // Raw axis values within ±0.02 count as no input, so slight stick drift neither walks
            // nor turns the player.
            if (inputXAxis > -0.02 && inputXAxis < 0.02)
                inputXAxis = 0;
            if (inputYAxis > -0.02 && inputYAxis < 0.02)
                inputYAxis = 0;

            // couching follows whether the player is grounded with down held. The body runs only
            // when that changes, so each trigger fires once per transition.
            if (couching != (grounded && inputYAxis < 0)) // Ducking management
            {
                couching = !couching;
                if (couching)
                {
                    animator.SetTrigger("couching");
                    // The true argument includes inactive children, so the attack hitbox is found
                    // even while hidden. Ducking lowers it to a local y of -0.08, and standing
                    // raises it to 0.15.
                    var attack = GetComponentInChildren<AttackScript>(true);
                    if (attack != null)
                    {
                        attack.transform.localPosition = new Vector3(attack.transform.localPosition.x, -0.08f, attack.transform.localPosition.z);
                    }
                }
                else
                {
                    animator.SetTrigger("standing");
                    var attack = GetComponentInChildren<AttackScript>(true);
                    if (attack != null)
                    {
                        attack.transform.localPosition = new Vector3(attack.transform.localPosition.x, 0.15f, attack.transform.localPosition.z);
                    }
                }
            }

            // Input walking is skipped while a wall-jump lock counts down, so it does not
            // overwrite the push forced by FixedUpdate.
            if (horizMovLocked == 0)
                ManageXAxis(inputXAxis);

            if (Input.GetButtonDown("Jump"))
                OnJumpButtonTrigger(inputXAxis, inputYAxis);
            else if (Input.GetButtonUp("Jump") && rigidbodyComponent != null)
            {
                // Releasing jump while rising sets a small upward speed. Being non-zero, it
                // replaces the vertical velocity in FixedUpdate, which cuts the jump short and
                // gives a variable jump height.
                if (rigidbodyComponent.velocity.y > 0) // We are rising
                    movement.y = 0.01f;
            }

            if (Input.GetButtonDown("Fire1"))
            {
                // The attack object is shown while Fire1 is held and hidden again on release.
                var attack = GetComponentInChildren<AttackScript>(true);
                if (attack != null)
                {
                    attack.gameObject.SetActive(true);
                }
            }
            else  if (Input.GetButtonUp("Fire1"))
            {
                var attack = GetComponentInChildren<AttackScript>(true);
                if (attack != null)
                {
                    attack.gameObject.SetActive(false);
                }
            }
        }
    }

    void FixedUpdate()
    {
        //Component gestion
        if (rigidbodyComponent == null)
            rigidbodyComponent = GetComponent<Rigidbody2D>();

        if (lightEffect != null)
        {
            lightEffect.LightVerification();
        }

        // Example: a wall jump that sets -10 gives +speed.x facing right for the next 10 physics
        // steps, counting from -10 up to 0.
        if (horizMovLocked < 0)
        {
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

        // At zero, no jump is pending, so the current vertical velocity is kept and gravity keeps
        // acting.
        if (movement.y == 0) // sinon basculer en state machine
            movement.y = rigidbodyComponent.velocity.y;

        // The fall trigger fires once when the player is airborne and moving down; falling stays
        // set until a jump or a landing clears it.
        if (!falling && !grounded && movement.y < 0)
        {
            falling = true;
            animator.SetTrigger("fall");
        }
        rigidbodyComponent.velocity = movement;

        // The ground check reads movement.y before it is cleared, so on a jump step it is skipped
        // and the player stays ungrounded.
        Bounds bounds = GetComponent<Collider2D>().bounds;
        GroundedVerification(bounds);
        WallVerification(bounds);

        // The jump is cleared after each physics step so it applies only once; the walk set by
        // Update stays for the next steps until Update runs again.
        movement = new Vector2(movement.x, 0);
    }

    void OnDestroy()
    {
    }

    // Manage the horizontal movement of the player, according the inputs.
    void ManageXAxis(float inputX)
    {
        // With no input the player stops at once, with no deceleration.
        if (inputX == 0)
        {
            animator.SetBool("walking", false);
            movement.x = 0;
        }
        else if (couching)
        {
            // While ducking, the player turns to face the input but stays in place.
            animator.SetBool("walking", false);
            movement.x = 0;
            if (inputX < 0)
            {
                // A 180° turn around Y mirrors the character to face left.
                transform.rotation = Quaternion.Euler(0, 180, 0);
            }
            else
            {
                transform.rotation = Quaternion.Euler(0, 0, 0);
            }
        }
        else
        {
            animator.SetBool("walking", true);
            if (inputX < 0)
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

    void OnJumpButtonTrigger(float inputX, float inputY)
    {
        if (grounded)
        {
            // Holding down while grounded gives no jump.
            if (inputY < 0) // Down dash
            { }
            else
            {
                // grounded is cleared at once, so a second press before the next ground check
                // falls through to the wall-jump or double-jump branch.
                grounded = false;
                movement.y = jumpForce;
                falling = false;
                if (inputX == 0)
                {
                    animator.SetTrigger("jump");
                }
                else
                {
                    animator.SetTrigger("diagJump");
                }
            }
        }
        else if (canWallJump && inputX != 0)
        {
            // A wall jump needs horizontal input and a wall found on the last physics step. It
            // pushes the player opposite to the input and locks walking input for 10 steps.
            canWallJump = false;
            movement.y = wallJumpForce;
            falling = false;
            animator.SetTrigger("dblJump");
            if (inputX < 0)
            {
                movement.x = speed.x; //On force nous même la vitesse pour ne pas risquer les erreurs de calcul
                transform.rotation = Quaternion.Euler(0, 0, 0);
                horizMovLocked = -10;
            }
            else
            {
                movement.x = -speed.x;
                transform.rotation = Quaternion.Euler(0, 180, 0);
                horizMovLocked = 10;
            }
        }
        else if (canDbleJump)
        {
            // Blue light blocks the double jump, and canDbleJump is re-armed only by a ground
            // contact.
            if ((lightEffect == null || !lightEffect.isInBlueLight))
            {
                canDbleJump = false;
                movement.y = doubleJumpForce;
                falling = false;
                animator.SetTrigger("dblJump");
            }
        }
    }

    // S'occupe de la verificatuion du contact avec le sol.
    void GroundedVerification(Bounds bounds)
    {
        if (movement.y <= 0) // Si le joueur est en train d'augmenter sa vitesse verticale, il n'est pas au sol.
        {
            // Three rays of length 0.3 start 0.05 above the bottom of the bounds, at its centre,
            // left edge and right edge, so ground up to 0.25 below the feet counts. Each later ray
            // is cast only if the earlier ones miss.
            Vector2 rayDirection = Vector2.down;

            int mask = LayerMask.GetMask(new string[] { "Player", "Enemy" }); // On ne veut pas le collider du joueur
            // After inversion, the mask keeps every layer except Player and Enemy.
            mask = ~mask;

            RaycastHit2D hit = Physics2D.Raycast(bounds.center + new Vector3(0, 0.05f - bounds.extents.y, 0), rayDirection, 0.3f, mask);
            if (hit.collider == null)
            {
                hit = Physics2D.Raycast(bounds.center + new Vector3(-bounds.extents.x, 0.05f - bounds.extents.y, 0), rayDirection, 0.3f, mask);
                if (hit.collider == null)
                {
                    hit = Physics2D.Raycast(bounds.center + new Vector3(bounds.extents.x, 0.05f - bounds.extents.y, 0), rayDirection, 0.3f, mask);
                }
            }

            if (hit.collider != null)
            {
                // landed fires only after a fall trigger, so walking onto ground does not replay
                // it.
                if (falling)
                {
                    animator.SetTrigger("landed");
                }
                falling = false;
                grounded = true;
                // Each ground contact re-arms the double jump.
                canDbleJump = true;
            }
            else
                grounded = false;
        }
    }


    /// <summary>
    /// Contact-based ground check: up to 10 current contacts outside the Player and Enemy layers
    /// are read, and one with an upward normal and a non-negative relative y velocity counts as
    /// floor.
    /// </summary>
    void GroundedVerification2()
    {
        if (movement.y <= 0) // Si le joueur est en train d'augmenter sa vitesse verticale, il n'est pas au sol.
        {
            Collider2D collider = GetComponent<Collider2D>();

            int mask = LayerMask.GetMask(new string[] { "Player", "Enemy" }); // On ne veut pas le collider du joueur

            ContactFilter2D contactFilter2D = new ContactFilter2D();
            contactFilter2D.useLayerMask = true;
            contactFilter2D.layerMask = ~mask;

            bool isOnFloor = false;

            ContactPoint2D[] contacts = new ContactPoint2D[10];
            int contactCount = collider.GetContacts(contactFilter2D, contacts);

            for (int i = 0; i < contactCount; i++)
            {
                ContactPoint2D cPoint = contacts[i];

                // The exact 1f comparison accepts only perfectly flat surfaces; a slope's normal
                // fails it.
                if (cPoint.enabled && cPoint.normal.y == 1f && cPoint.relativeVelocity.y >= 0)
                {
                    Debug.LogFormat("Grounded on {0}.", cPoint.collider.name);
                    isOnFloor = true;
                    break;
                }
            }

            if (isOnFloor)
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
                grounded = false;
        }
    }
    /// <summary>
    /// Sets canWallJump from the direction of horizontal movement; with no x movement no ray is
    /// cast and wall jumping is off.
    /// </summary>
    void WallVerification(Bounds bounds)
    {
        float distance = 0;
        Vector2 rayDirection;

        if (movement.x > 0)
        {
            // distance is the signed half-width, so the rays start at the player's leading side.
            distance = bounds.extents.x;
            rayDirection = Vector2.right;
        }
        else if (movement.x < 0)
        {
            distance = -bounds.extents.x;
            rayDirection = Vector2.left;
        }
        else
            rayDirection = Vector2.right;

        if (distance != 0)
        {
            // Platform is excluded as well, so platforms never count as walls.
            int mask = LayerMask.GetMask(new string[] { "Player", "Enemy" , "Platform"}); // On ne veut pas le collider du joueur
            mask = ~mask;

            // Rays start at the rigidbody position rather than the bounds centre and reach 1 unit,
            // but only hits closer than 0.02 count as touching. The middle ray is tried first,
            // then one 0.7 lower, then one 0.7 higher.
            RaycastHit2D hit = Physics2D.Raycast(rigidbodyComponent.position + new Vector2(distance , 0), rayDirection, 1f, mask);

            // wallHeight is the vertical overlap between the player's bounds and the wall
            // collider, both measured from the hit point. Example: middle ray, extents.y 1, wall
            // from 0.3 below to 2 above the hit gives min(1, 2) - max(-1, -0.3) = 1.3.
            float wallHeight = 0;

            if (hit.collider == null || hit.distance >= 0.02)
            {
                hit = Physics2D.Raycast(rigidbodyComponent.position + new Vector2(distance,- 0.7f), rayDirection, 1f, mask);
                if (hit.collider == null || hit.distance >= 0.02)
                {
                    hit = Physics2D.Raycast(rigidbodyComponent.position + new Vector2(distance, 0.7f), rayDirection, 1f, mask);
                    if (hit.collider != null && hit.distance < 0.02)
                        wallHeight = Mathf.Min(bounds.extents.y - 0.7f, hit.collider.bounds.max.y - hit.point.y) - Mathf.Max(-bounds.extents.y - 0.7f, hit.collider.bounds.min.y - hit.point.y);

                }
                else
                {
                    wallHeight = Mathf.Min(bounds.extents.y + 0.7f, hit.collider.bounds.max.y - hit.point.y) - Mathf.Max(-bounds.extents.y + 0.7f, hit.collider.bounds.min.y - hit.point.y);
                }
            }
            else
            {
                wallHeight = Mathf.Min(bounds.extents.y, hit.collider.bounds.max.y - hit.point.y) - Mathf.Max(-bounds.extents.y, hit.collider.bounds.min.y - hit.point.y);
            }
            // A hit found beyond 0.02 leaves wallHeight at 0, so it still fails the 0.7 minimum.
            if (hit.collider != null)
            {
                // Draws a debug line from the wall's origin to the hit point.
                Debug.DrawLine(hit.transform.position, hit.point);
                
                if (wallHeight >= 0.7f)
                {
                    canWallJump = true;
                }
                else
                    canWallJump = false;
            }
            else
                canWallJump = false;
        }
        else
            canWallJump = false;
    }


    /// <summary>
    /// Undoes the pause set in Update: the pause screen is destroyed and time scale returns to 1.
    /// </summary>
    public void Resume()
    {
        paused = false;
        Destroy(pausedScreen);
        Time.timeScale = 1;
    }
    /// <summary>
    /// Removes the persistent player and clears instance, so the next Awake can set up a new one.
    /// </summary>
    public static void DestroyInstance()
    {
        if (instance != null)
        {
            Destroy(instance.gameObject);
            instance = null;
        }
    }
}
