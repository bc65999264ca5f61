using UnityEngine;

public class BullScript : MonoBehaviour {
    private Vector2 movement;
    private Rigidbody2D body;
    private Animator animator;
    private Transform playerTransform;

    public bool grounded;
    public bool falling;
    public bool running; // /!\ n'est pas i.e. si grounded = false, mais correspond a l'envie de booger du sol
    public bool attacking; // empeche le taureau de faire 2 actions a la fois
    public Vector2 startPosition;

    private bool initRun;


    [Tooltip("Vitesse de course")]
    public float speed = 10;
    [Tooltip("Temps en seconde entre 2 attaques")]
    public float attackFrequency = 5;
    [Tooltip("Indique la distance max à laquelle le taureau déclenche son coup de sabot")]
    public float closeRange = 5;
    public float cooldown; //others : attacks

    private bool isCloseFirstAttack;

    [Tooltip("hauteur du saut")]
    public float jumpHeight = 6f;
    /// <summary>
    /// 0 on the floor. 1 is the first jump to startPosition.x. 2 is on a pillar, running to
    /// runMaxX. 3 is the second jump. 4 runs back. The cycle then wraps to 0.
    /// </summary>
    public int jumpState;
    private ParabolicJump currentJump;

    private float runTargetX;
    [Tooltip("Indique la position 'max' jusqu'où le taureau cours")]
    public float runMaxX = 5;
    [Tooltip("Indique la position centrale de la pièce")]
    public float runCenterX = 5;

    // Start is called before the first frame update
    void Start() {
        startPosition = transform.localPosition;
        grounded = true;
        initRun = true; // il s'approche pour la premiere fois
        // The first cooldown expiry triggers the opening run rather than an attack.
        cooldown = 2; // se donner le temps d'arriver a la bonne position x
        isCloseFirstAttack = true;
        jumpState = 0;
        animator = GetComponent<Animator>();
        body = GetComponent<Rigidbody2D>();
        GameObject player = GameObject.FindWithTag("Player");
        if(player != null) {
            playerTransform = player.transform;
        }
    }

    // Update is called once per frame
    void Update() {

    }

    void FixedUpdate() {
        // attacking blocks every ground decision until BullAttackEndBehaviour clears it. grounded
        // is toggled by the jump and landing state behaviours.
        if(grounded && !attacking) {
            if(running) { // il court (vers le player ou en patrouille pour repartir au sol plus facilement parmi les salles)
                // Running always heads toward negative x.
                body.velocity = new Vector2(-speed, 0);
                // Stops before the next step would pass runTargetX.
                if(transform.localPosition.x - speed * Time.deltaTime < runTargetX) {
                    running = false;
                    if(animator != null) {
                        animator.SetBool("run", false);
                    }
                    // si il saute, il atterit sur un pilier
                    if(jumpState > 0) {
                        // Reaching the run target during a jump cycle advances it: 2 becomes 3 to
                        // jump again, and 4 becomes 5, which wraps to 0.
                        jumpState++;
                        if(jumpState > 4) {
                            jumpState = 0;
                        }
                    }
                    body.velocity = new Vector2(0, 0);
                }
            } else if(jumpState == 0) {
                // si joueur trop loin du taureau -> saut
                if(playerTransform != null) {
                    float distanceX = playerTransform.position.x - transform.position.x;
                    // Only a player at least 2.5 units to the right starts a jump, and only away
                    // from startPosition.x (a jump there has no length). Without an animator,
                    // jumpState stays 0.
                    if(distanceX >= 2.5f && transform.localPosition.x != startPosition.x) {
                        if(animator != null) {
                            jumpState = 1;
                            animator.SetTrigger("jump");
                            currentJump = new ParabolicJump(transform.localPosition.x, startPosition.x, jumpHeight, speed);
                        }
                        // The attack cooldown is skipped for this step even if no jump was
                        // started.
                        return;
                    }
                }

                // gestion des attaques
                cooldown -= Time.deltaTime;
                if(cooldown <= 0) {
                    cooldown = attackFrequency;
                    if(initRun) {
                        initRun = false;
                        running = true;
                        if(animator != null) {
                            animator.SetBool("run", true);
                        }
                        runTargetX = runCenterX;
                    } else if(playerTransform == null || Mathf.Abs(transform.position.x - playerTransform.position.x) > closeRange) {
                        isCloseFirstAttack = true;
                        if(animator != null) {
                            attacking = true;
                            animator.SetTrigger("fireBreath");
                        }
                    } else if(animator != null) {
                        attacking = true;
                        if(isCloseFirstAttack) {
                            animator.SetTrigger("hoofKick");
                        } else {
                            animator.SetTrigger("fireBreath");
                        }
                        // Close range alternates between kick and breath.
                        isCloseFirstAttack = !isCloseFirstAttack;
                    }
                }
            } else if(jumpState == 2) { // sur une colonne, avant saut 2
                running = true;
                if(animator != null) {
                    animator.SetBool("run", true);
                }
                runTargetX = runMaxX;
                // jumpState = 3 donc active le saut
            } else if(jumpState == 3 && currentJump == null) {
                animator.SetTrigger("jump");
                currentJump = new ParabolicJump(transform.localPosition.x, startPosition.x, jumpHeight, speed);
            } else if(jumpState == 4) { // retourne a la position de depart
                running = true;
                if(animator != null) {
                    animator.SetBool("run", true);
                }
                // Runs back to runMaxX, or follows the player further when the player is beyond
                // it.
                if(playerTransform == null || playerTransform.localPosition.x < runMaxX + transform.parent.position.x) {
                    runTargetX = runMaxX;
                } else {
                    runTargetX = playerTransform.localPosition.x - transform.parent.position.x;
                }
            }
        } else if(!grounded && currentJump != null) {
            if(currentJump.IsFinished()) {
                body.velocity = new Vector2(0, 0);
                currentJump = null;
                falling = false;
                if(animator != null) {
                    animator.SetBool("falling", false);
                }
                // Landing advances 1 to 2 and 3 to 4.
                jumpState++;
            } else {
                body.velocity = currentJump.NextVelocity();
                if(!falling) {
                    // falling is set once per jump, when vertical velocity turns negative at the
                    // apex.
                    if(body.velocity.y < 0) {
                        falling = true;
                        if(animator != null) {
                            animator.SetBool("falling", true);
                        }
                    }
                }
            }
        }
    }

    private void OnDestroy() {
        
    }

    public void SetGrounded(bool val) {
        grounded = val;
    }

    public void MarkAsNotAttacking() {
        attacking = false;
    }

    // --------------- PRIVATE
    private class ParabolicJump {
        private double x1, x2; // x_i = start_i - (start_i+end_i)/2, y_i = start_i
        private double h;
        private double dist;
        private double a, b;
        private double jumpTotalTime;
        private float time;
        private Vector2 previousPosition;
        /// <summary>
        /// x values are centered on the midpoint of x1 and x2, which makes b 0 and a = h/(x1*x2). y
        /// is then 0 at both ends and h in the middle. Example: 10 and 0 become -5 and 5, a = 6/-25
        /// = -0.24, and y(0) = 6.
        /// </summary>
        public ParabolicJump(float x1, float x2, float h, float speed) {
            double moyenne = (x1 + x2)/2;
            this.x1 = x1 - moyenne;
            this.x2 = x2 - moyenne;
            // transfo pour ramener à 0...
            this.h = h;
            dist = this.x2 - this.x1;
            //Résolution système(triviale avec Wolfram Alpha):
            //  a * x1 * x1 + b * x1 = h
            //  a * x2 * x2 + b * x2 = h
            double resoDenominateur = this.x2 * this.x1 * this.x1 - this.x2 * this.x2 * this.x1;
            a = h * (this.x1 - this.x2) / resoDenominateur;
            b = -h * (this.x1 * this.x1 - this.x2 * this.x2) / resoDenominateur;
            // Duration is 40/speed seconds whatever the distance, for example 4 s at speed 10.
            // Horizontal speed therefore grows with distance.
            jumpTotalTime = 20f / (speed / 2); // division par 2 car il y a aussi l'ascension en parabole
            time = 0;
            previousPosition = new Vector2((float)this.x1, 0);
        }

        public Vector2 NextVelocity() {
            // Stays zero once the jump time has run out.
            Vector2 velocity = new Vector2(0, 0); // ne pas forcément update car certain appel de la fonction ne "bouge pas"
            if(time < jumpTotalTime) {
                time += Time.deltaTime;
                Vector2 currentPosition = GetPosition();
                // Velocity is the change in curve position over the step, so the body follows the
                // curve without being placed directly. The centering offset cancels out.
                velocity = (currentPosition - previousPosition) / Time.deltaTime;
                previousPosition = currentPosition;
                Debug.Log(velocity);
            }
            return velocity;
        }

        private Vector2 GetPosition() {
            // x moves linearly with time and is clamped at x2.
            double x = x1 + dist * time / jumpTotalTime; // vitesse constante
            if(x > x2) x = x2;
            return new Vector2((float)x, (float)(a * x * x + b * x + h));
        }

        public bool IsFinished() {
            return time >= jumpTotalTime;
        }
    }
}
