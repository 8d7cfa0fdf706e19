/*
 * Steers a computer-controlled ninja: every frame it rotates the body to face its heading, applies
 * velocity, and keeps it away from arena edges. Every 0.2 s, unless it is on an edge, aiming or
 * dashing, it runs the routine for the current state: wander, head toward the nearest axe, or
 * engage the nearest ninja. Decisions only set newDirection; Update blends the actual direction
 * toward it. turner is the delay between aiming and throwing, and it also sets the next attack
 * cooldown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

public class Brain : MonoBehaviour
{
    public float angle;

    #region AI
    public float movementDecisionRate;
    private float movementDecisionTimer;

    private float randomRun;

    private Vector2 right = new Vector2(1, 0);
    private Vector2 left = new Vector2(-1, 0);
    private Vector2 up = new Vector2(0, 1);
    private Vector2 down = new Vector2(0, -1);

    /// <summary>
    /// Counts up to the 0.2 s decision interval; checkBoundaries pushes it negative to hold off
    /// decisions.
    /// </summary>
    private float stateTimer;

    /// <summary>
    /// Cleared in OnEnable and read in Update's decision check; nothing in this class sets it true.
    /// </summary>
    public bool turningBack;

    private float horizontalMovement;
    private float verticalMovement;
    
    private float attackTimer;
    private float attackCoolDown;

    public bool isOnEdge;
    public bool canAttack;

    /// <summary>
    /// True while a turner coroutine is aiming, which blocks new decisions so the aim holds.
    /// </summary>
    public bool isRotating;

    public enum AIState
    {
        Idle,
        Farming,
        Targetting
    }

    public enum AIDifficulty
    {
        Dumb,
        Easy,
        Normal,
        Hard,
        Hunter
    }

    public Vector2 direction;
    public Vector2 newDirection;
    public Vector2 lastDirection;
    private Vector2 lineDirection;

    public Vector2 velocity;
    private Rigidbody2D rb2D;
    private Vector3 cross;

    private Ninja ownerNinja;
    #endregion

    public AIDifficulty difficulty;
    public AIState state;

    private void Awake()
    {
        ownerNinja = GetComponent<Ninja>();
        rb2D = GetComponent<Rigidbody2D>();
        velocity = Vector2.zero;
        direction = Vector2.zero;
        lastDirection = Vector2.up;      
    }

    private void Start()
    {
        MovementAI();
    }

    private void OnEnable()
    {
        isOnEdge = false;
        turningBack = false;
        isRotating = false;
        state = AIState.Idle;

        turningBack = false;
        lastDirection = Vector2.up;
        cross = Vector3.zero;
        velocity = Vector2.zero;

        angle = 0;
        movementDecisionTimer = movementDecisionRate;
        MovementAI();
        canAttack = true;
    }

    private void Update()
    {
        if(!ownerNinja.isDead)
        {
            // Vector2.Angle returns only 0 to 180, so the sign of the cross product's z picks the
            // side and extends the angle to 0 to 360.
            cross = Vector3.Cross(right, direction);
            angle = Vector2.Angle(right, direction);

            if (cross.z < 0)
            {
                angle = 360 - angle;
            }

            // Adds 180 and wraps, so the body faces opposite its heading. Moving up: angle 90, z
            // positive, giving 270. Moving down: angle 90, z negative, giving 270, then 450 wraps
            // to 90.
            angle += 180;
            if (angle > 360)
            {
                angle -= 360;
            }
           
            if(ownerNinja.body.rotation.z != angle)
            {
                ownerNinja.body.rotation = Quaternion.Euler(0, 0, angle);
            }

            if(!ownerNinja.isDashing)
                rb2D.velocity = velocity;

            checkBoundaries();

            #region Decision AI
            if (!isOnEdge && !turningBack && !isRotating && !ownerNinja.isDashing)
            {
                // checkBoundaries sets this to -5, so after leaving the edge roughly 5.2 s pass
                // before the next decision.
                stateTimer += Time.deltaTime;
                if (stateTimer > .2f)
                {
                    stateTimer = 0;
                    switch (state)
                    {
                        case AIState.Idle:
                            MovementAI();
                            break;
                        case AIState.Farming:
                            RunToPieces(ownerNinja.nearestAxe.position - ownerNinja.transform.position);
                            break;
                        case AIState.Targetting:
                            TargetAI(ownerNinja.nearestNinja.position - ownerNinja.transform.position);
                            break;
                    }
                                        
                    // An idle ninja with no heading is given one at once rather than waiting.
                    if (state == AIState.Idle && direction == Vector2.zero)
                    {
                        movementDecisionTimer = 0;
                        MovementAI();
                    }
                }
            }
            #endregion

            if (!ownerNinja.isDashing)
                direction = Vector2.Lerp(direction, newDirection, Time.deltaTime * 2f);

            if (direction != Vector2.zero)
            {
                lastDirection = direction;
            }

            // Normalized after lastDirection is stored, so lastDirection can hold a shorter,
            // mid-blend vector.
            direction.Normalize();

            velocity = direction * ownerNinja.movementSpeed;

            #region Attack AI
            attackTimer += Time.deltaTime;
            if (attackTimer >= attackCoolDown)
            {
                attackTimer = 0;
                canAttack = true;
            }
            #endregion
        }
    }

    /// <summary>
    /// The target is engaged only if it has no pController, or if playerDieTime exceeds 5 s;
    /// &amp;&amp; binds before ||. Otherwise the ninja steers away.
    /// </summary>
    public void TargetAI(Vector2 targetdirection)
    {
        if (ownerNinja.nearestNinja != null)
        {     
            if(ownerNinja.nearestNinja.GetComponent<Ninja>().pController == null || ownerNinja.nearestNinja.GetComponent<Ninja>().pController != null && GameManager.Instance.playerDieTime > 5f)
            {
                if (ownerNinja.isRaging)
                {
                    // Raging ninjas charge any target within 15 units, aiming 0.25 to 1 s before
                    // throwing.
                    if (Vector2.Distance(ownerNinja.nearestNinja.transform.position, transform.position) < 15)
                    {
                        newDirection = targetdirection;
                        newDirection.Normalize();
                        StartCoroutine(turner(Random.Range(.25f, 1f), true));
                    }
                }
                else
                {
                    if (Vector2.Distance(ownerNinja.nearestNinja.transform.position, transform.position) < 12)
                    {
                        // Attacks when it owns at least as many axes as a living target within 12
                        // units.
                        if (ownerNinja.ownedAxes.Count >= ownerNinja.nearestNinja.GetComponent<Ninja>().ownedAxes.Count && !ownerNinja.nearestNinja.GetComponent<Ninja>().isDead)
                        {
                            newDirection = targetdirection;
                            newDirection.Normalize();
                            StartCoroutine(turner(Random.Range(.5f, 1.25f), true));
                        }
                        else
                        {
                            // Random.Range(0, 10) with ints gives 0 to 9, so values 0 and 1 give a
                            // 2-in-10 chance to flee and dash instead of attacking.
                            randomRun = Random.Range(0, 10);
                            if (randomRun <= 1)
                            {
                                newDirection = -targetdirection;
                                newDirection.Normalize();
                                // Passing false keeps isRotating set for the flight time without a
                                // throw at the end.
                                StartCoroutine(turner(Random.Range(1.25f, 1.75f), false));
                                if(ownerNinja.canDash)
                                {
                                    ownerNinja.dash();
                                }
                            }
                            else
                            {
                                newDirection = targetdirection;
                                newDirection.Normalize();
                                StartCoroutine(turner(Random.Range(.25f, 1.25f), true));
                            }
                        }
                    }
                }
            }
            else
            {
                newDirection = -targetdirection;
                newDirection.Normalize();
            }
        }
    }

    /// <summary>
    /// Each call adds only the current frame's deltaTime to the decision timer, so a new random
    /// heading comes once the sum exceeds movementDecisionRate. OnEnable presets the timer to that
    /// rate, so its own call picks a heading.
    /// </summary>
    public void MovementAI()
    {
        movementDecisionTimer += Time.deltaTime;
        if (movementDecisionTimer > movementDecisionRate)
        {        
            getNewPosition(false);
        }

        // An unarmed ninja within 10 units of its nearest rival always turns away, with the same
        // 2-in-10 chance to dash.
        if(ownerNinja.nearestNinja != null && ownerNinja.ownedAxes.Count == 0 && Vector2.Distance(ownerNinja.nearestNinja.position, transform.position) < 10)
        {
            newDirection = -(ownerNinja.nearestNinja.position - ownerNinja.transform.position);
            newDirection.Normalize();
            randomRun = Random.Range(0, 10);
            if (randomRun <= 1)
            {
                StartCoroutine(turner(Random.Range(1.25f, 1.75f), false));
                if (ownerNinja.canDash)
                {
                    ownerNinja.dash();
                }                
            }
        }
    }

    /// <summary>
    /// Each random component is in -1 to 1, then normalized; turnBack reverses the current heading
    /// instead.
    /// </summary>
    public void getNewPosition(bool turnBack)
    {
        if(!turnBack)
        {
            horizontalMovement = Random.Range(-1f, 1f);
            verticalMovement = Random.Range(-1f, 1f);
            newDirection = new Vector2(horizontalMovement, verticalMovement);
        }
        else
        {
            newDirection = -direction;
        }
        newDirection.Normalize();
        movementDecisionTimer = 0f;
    }

    public void RunToPieces(Vector2 pieceDirection)
    {
        movementDecisionTimer = 0;
        newDirection = pieceDirection;
        newDirection.Normalize();     
    }

    /// <summary>
    /// Within 8 units of a border, direction and newDirection are both set to the inward axis, so
    /// the turn is instant and skips the blend. The checks run in order (right, left, top, bottom),
    /// so at a corner only the first applies. The timer at -5 holds off decisions after leaving the
    /// edge.
    /// </summary>
    private void checkBoundaries()
    {
        if (transform.position.x > GameManager.Instance.max_x_position - 8f)
        {
            direction = left;
            newDirection = left;
            stateTimer = -5;
            isOnEdge = true;
        }
        else if (transform.position.x < GameManager.Instance.min_x_position + 8f)
        {
            direction = right;
            newDirection = right;
            stateTimer = -5;
            isOnEdge = true;
        }
        else if (transform.position.y > GameManager.Instance.max_y_position - 8f)
        {
            direction = down;
            newDirection = down;
            stateTimer = -5;
            isOnEdge = true;
        }
        else if (transform.position.y < GameManager.Instance.min_y_position + 8f)
        {
            direction = up;
            newDirection = up;
            stateTimer = -5;           
            isOnEdge = true;
        }
        else
        {
            isOnEdge = false;
        }
    }

    /// <summary>
    /// Waits aimTime, then throws if attacking and still alive.
    /// </summary>
    private IEnumerator turner(float aimTime, bool isAttacking)
    {
        isRotating = true;

        yield return new WaitForSeconds(aimTime);

        isRotating = false;

        if (isAttacking && !ownerNinja.isDead)
        {
            attackTimer = 0;
            // With more than one axe: Random.Range(0, 10) > 3 holds for 6 of 10 values and gives a
            // 1 or 2 s cooldown; otherwise 0.1 s. With one or none: 2, 3 or 4 s.
            if (ownerNinja.ownedAxes.Count > 1)
            {
                if (Random.Range(0, 10) > 3)
                {
                    attackCoolDown = Random.Range(1, 3);
                }
                else
                {
                    attackCoolDown = .1f;
                }
            }
            else
            {
                attackCoolDown = Random.Range(2, 5);
            }

            canAttack = false;
            ownerNinja.throwAxe();
        }
    }
}
