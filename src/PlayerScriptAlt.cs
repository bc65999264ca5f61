/*
 * Player controller that moves the character through a MyMoveScript component instead of writing
 * the body's velocity. Update reads the axes and sends force changes only when the horizontal
 * input starts, stops or reverses. It handles jumps on Fire1. FixedUpdate counts down the
 * horizontal lock and refreshes grounded and canWallJump from raycasts. A wall jump pushes away
 * from the held direction and sets the lock so input cannot steer back for ten physics steps.
 */
using UnityEngine;

public class PlayerScriptAlt : MonoBehaviour
{
    /// <summary>
    /// While nonzero, Update does not call ManageXAxis, and each FixedUpdate moves it one step
    /// toward zero. Wall jumps set it to -10 or 10.
    /// </summary>
    public int horizMovLocked;
    public bool isInYellowLight;
    public bool isInBlueLight;
    public bool isInRedLight;

    /// <summary>
    /// Permet de créer des instances du style Singleton.
    /// </summary>
    private static PlayerScriptAlt instance;

    [Tooltip("Vitesse de déplacement")]
    public Vector2 speed = new Vector2(50, 50);
    /// <summary>
    /// Vitesse instantanée à laquelle est appliquée la force du saut.
    /// </summary>
    [Tooltip("Force du saut")]
    public float jumpForce = 400;
    [Tooltip("Force du 2ème saut")]
    public float doubleJumpForce = 200;
    [Tooltip("Force du saut mural")]
    public float wallJumpForce = 200;

    private Vector2 movement;
    private Rigidbody2D body;
    private Animator animator;
    private MyMoveScript move;
    private LightEffectScript lightEffect;

    /// <summary>
    /// Input from the previous Update, so ManageXAxis acts only on transitions instead of every
    /// frame.
    /// </summary>
    private float previousInputX = 0;
    private bool grounded = false;
    private bool canDbleJump = false;
    private bool canWallJump = false;

    private void Awake()
    {
        // There is no destroyed check here, so the first instance stays and any later copy removes
        // itself.
        if (instance == null)
        {
            DontDestroyOnLoad(gameObject);
            instance = this;

            animator = GetComponent<Animator>();
            body = GetComponent<Rigidbody2D>();
            move = GetComponent<MyMoveScript>();
            lightEffect = GetComponent<LightEffectScript>();
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    private void Update()
    {
        float inputX = Input.GetAxis("Horizontal");
        float inputY = Input.GetAxis("Vertical");
        if (inputX > -0.02 && inputX < 0.02)
        {
            inputX = 0f;
        }
        if (inputY > -0.02 && inputY < 0.02)
        {
            inputY = 0f;
        }

        if (horizMovLocked == 0)
        {
            ManageXAxis(inputX);
        }

        // Gère la glissade
        animator.SetBool("couching", grounded && inputY<0);
        
        // Fire1 is the jump button in this controller.
        if (Input.GetButtonDown("Fire1"))
        {
            OnJumpButtonTrigger(inputX, inputY);
        }
        // While locked no input is taken, so the direction held when the lock ends counts as a
        // change.
        previousInputX = horizMovLocked == 0 ? inputX : 0;
    }

    private void FixedUpdate()
    {
        if (lightEffect != null)
        {
            lightEffect.LightVerification();
        }

        var bounds = GetComponent<Collider2D>().bounds;

        // Timer du horizontal lock
        if (horizMovLocked < 0)
        {
            horizMovLocked++;
        }
        else if (horizMovLocked > 0)
        {
            horizMovLocked--;
        }
        
        GroundedVerification(bounds);
        WallVerification(bounds);
    }

    private void OnDestroy()
    {
    }

    private void ManageXAxis(float inputX)
    {
        // Example: holding right adds speed.x once on the first frame. Releasing cancels
        // horizontal forces. Switching straight from right to left cancels and adds -speed.x in
        // the same frame.
        if (previousInputX != 0 && inputX == 0)
        {
            animator.SetBool("walking", false);
            move.CancelForces(true, false);
        }
        else if (inputX < 0 && previousInputX >= 0)
        {
            animator.SetBool("walking", true);
            move.CancelForces(true, false);
            move.AddForce(new Vector2(-speed.x, 0));
            transform.rotation = Quaternion.Euler(0, 180, 0);
        }
        else if (inputX > 0 && previousInputX <= 0)
        {
            animator.SetBool("walking", true);
            move.CancelForces(true, false);
            move.AddForce(new Vector2(speed.x, 0));
            transform.rotation = Quaternion.Euler(0, 0, 0);
        }
    }

    private void OnJumpButtonTrigger(float inputX, float inputY)
    {
        if (grounded)
        {
            // Down plus jump on the ground only triggers the glisse animation and does not leave
            // the ground.
            if (inputY < 0)
            {
                animator.SetTrigger("glisse");
            }
            else
            {
                grounded = false;
                move.AddImpulse(new Vector2(0, jumpForce));
            }
        }
        else
        {
            // In the air, a wall jump is tried first when a direction is held; the double jump is
            // used only if no wall jump happens.
            if (canWallJump && inputX != 0)
            {
                canWallJump = false;
                move.AddImpulse(new Vector2(0, wallJumpForce));
                // The push goes opposite to the held direction. Holding left sends the player
                // right with a lock of -10, and holding right mirrors it with 10.
                if (inputX < 0)
                {
                    move.CancelForces(true, false);
                    move.AddForce(new Vector2(speed.x, 0));
                    transform.rotation = Quaternion.Euler(0, 0, 0);
                    horizMovLocked = -10;
                }
                else
                {
                    move.CancelForces(true, false);
                    move.AddForce(new Vector2(-speed.x, 0));
                    transform.rotation = Quaternion.Euler(0, 180, 0);
                    horizMovLocked = 10;
                }
            }
            else if (canDbleJump)
            {
                if (lightEffect == null || !lightEffect.isInBlueLight)
                {
                    canDbleJump = false;
                    move.AddImpulse(new Vector2(0, doubleJumpForce));
                }
            }
        }
    }

    /// <summary>
    /// Runs only while not rising. Rays start 1 unit below the body position at x offsets 0, -0.2
    /// and 0.2 and reach 1 unit down, and the next ray is tried while the previous one missed or
    /// hit at 0.05 or more. Example: a centre hit at 0.03 sets grounded and refills the double
    /// jump, while hits at 0.2 on all three leave grounded false.
    /// </summary>
    private void GroundedVerification(Bounds bounds)
    {
        var vel = body.velocity;
        if (vel.y <= 0)
        {
            RaycastHit2D groundCheck = Physics2D.Raycast(body.position + new Vector2(0, -1), Vector2.down, 1f);
            if (groundCheck != null && groundCheck.collider == null || groundCheck.distance >= 0.05f)
            {
                groundCheck = Physics2D.Raycast(body.position + new Vector2(-0.2f, -1), Vector2.down, 1f);
                if (groundCheck != null && groundCheck.collider == null || groundCheck.distance >= 0.05f)
                {
                    groundCheck = Physics2D.Raycast(body.position + new Vector2(0.2f, -1), Vector2.down, 1f);
                }
            }
            if (groundCheck != null && groundCheck.collider != null)
            {
                Debug.DrawLine(groundCheck.transform.position, groundCheck.point);
                if (groundCheck.distance < 0.05f)
                {
                    grounded = true;
                    canDbleJump = true;
                }
                else
                {
                    grounded = false;
                }
            }
            else
            {
                grounded = false;
            }
        }
    }

    /// <summary>
    /// Casts 1-unit rays toward the horizontal velocity from just outside the collider's side: at
    /// the centre, then 0.7 below, then 0.7 above. canWallJump needs a hit within 0.05 and at least
    /// 0.7 of wallSpan.
    /// </summary>
    private void WallVerification(Bounds bounds)
    {
        float wallDist = 0;
        Vector2 direction;
        var vel = body.velocity;
        if (vel.x > 0)
        {
            wallDist = bounds.extents.x + 0.01f;
            direction = Vector2.right;
        }
        else if (vel.x < 0)
        {
            // A negative wallDist puts the ray origin 0.01 beyond the left side.
            wallDist = -bounds.extents.x + -0.01f;
            direction = Vector2.left;
        }
        else
        {
            direction = Vector2.right;
        }
        // wallDist stays 0 only without horizontal speed, which clears canWallJump.
        if (wallDist != 0)
        {
            RaycastHit2D wallCheck = Physics2D.Raycast(body.position + new Vector2(wallDist, 0), direction, 1f);
            float wallSpan = 0;
            if (wallCheck != null && wallCheck.collider == null || wallCheck.distance >= 0.05f)
            {
                wallCheck = Physics2D.Raycast(body.position + new Vector2(wallDist, -0.7f), direction, 1f);
                if (wallCheck != null && wallCheck.collider == null || wallCheck.distance >= 0.05f)
                {
                    wallCheck = Physics2D.Raycast(body.position + new Vector2(wallDist, 0.7f), direction, 1f);
                    if (wallCheck != null && wallCheck.collider != null && wallCheck.distance < 0.05f)
                    {
                        // wallSpan is the overlap between the player's vertical extent and the
                        // wall's extent, measured relative to the hit point, 0.7 above the centre
                        // here. Example: player extents.y 1, wall top 0.5 above and bottom 3 below
                        // the hit gives min(0.3,0.5)-max(-1.7,-3) = 2.
                        wallSpan = Mathf.Min(bounds.extents.y - 0.7f, wallCheck.collider.bounds.max.y - wallCheck.point.y)
                                    - Mathf.Max(-bounds.extents.y - 0.7f, wallCheck.collider.bounds.min.y - wallCheck.point.y);
                    }
                }
                else
                {
                    // Lower ray hit: the hit point is 0.7 below the centre, so the player's extent
                    // measured from it shifts up by 0.7.
                    wallSpan = Mathf.Min(bounds.extents.y + 0.7f, wallCheck.collider.bounds.max.y - wallCheck.point.y)
                                - Mathf.Max(-bounds.extents.y + 0.7f, wallCheck.collider.bounds.min.y - wallCheck.point.y);
                }
            }
            else
            {
                // Centre hit. Example: extents.y 1 and a wall running from 0.4 above to 5 below
                // the hit give min(1, 0.4) - max(-1, -5) = 1.4, enough for a wall jump.
                wallSpan = Mathf.Min(bounds.extents.y, wallCheck.collider.bounds.max.y - wallCheck.point.y)
                            - Mathf.Max(-bounds.extents.y, wallCheck.collider.bounds.min.y - wallCheck.point.y);
            }
            if (wallCheck != null && wallCheck.collider != null)
            {
                Debug.DrawLine(wallCheck.transform.position, wallCheck.point);
                if (wallSpan >= 0.7f)
                {
                    canWallJump = true;
                }
                else
                {
                    canWallJump = false;
                }
            }
            else
            {
                canWallJump = false;
            }
        }
        else
        {
            canWallJump = false;
        }
    }
}
