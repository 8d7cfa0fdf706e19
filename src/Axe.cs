/*
 * Runs one pooled axe through its life: held by a ninja, thrown, landed on the ground, and picked
 * up again. equipToNinja parents it under a ninja with its collider off; throwAxe moves it under
 * the idle-axe parent, pushes it and turns the collider back on; landToGround stops it and
 * switches it to a ground sprite and collider. A rage axe follows the same throw but returns to
 * the pool instead of landing. The trigger handler decides per hit whether to kill, pick up or
 * bounce, and Update lands axes that leave the arena and recycles unseen idle ones.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

public class Axe : MonoBehaviour
{
    /// <summary>
    /// The collider's offset and size switch between the throw and idle values set in the
    /// Inspector.
    /// </summary>
    private BoxCollider2D thisCollider;
    private SpriteRenderer thisSpriteRenderer;

    private Ninja ownerNinja;
    private Ninja collidedNinja;

    /// <summary>
    /// True while lying on the ground and pickable; false while held or flying.
    /// </summary>
    public bool isIdle;
    public bool isRageAxe;

    private Rigidbody2D rgbd;

    public float idleTimer;

    public Sprite throwModeSprite;
    public Sprite[] idleSprites;

    public Vector2 throwModeColliderOffset;
    [FormerlySerializedAs("thorModeColliderSize")] public Vector2 throwModeColliderSize;

    public Vector2 idleModeColliderOffset;
    public Vector2 idleModeColliderSize;

    private void Awake()
    {
        thisCollider = GetComponent<BoxCollider2D>();
        thisSpriteRenderer = GetComponent<SpriteRenderer>();
        rgbd = GetComponent<Rigidbody2D>();
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Ninja"))
        {
            // The trigger collider sits on a child, so the Ninja component is read from its
            // parent.
            collidedNinja = other.transform.parent.GetComponent<Ninja>();

            if (!collidedNinja.isDead)
            {
                if (!collidedNinja.isRaging)
                {
                    if (!isIdle)
                    {
                        // An axe cannot hit its own thrower.
                        if(collidedNinja != ownerNinja)
                        {
                            collidedNinja.divideIntoPieces(rgbd.velocity.normalized);
                            collidedNinja.die(ownerNinja.name);
                            // The owner is scored before landToGround clears ownerNinja; reversing
                            // these steps would leave no one to credit.
                            ownerNinja.gainScore(collidedNinja.level, false, true, true);

                            if(!isRageAxe)
                            {
                                landToGround();
                            }
                            else
                            {
                                isIdle = false;
                                PoolManager.Instance.returnObjectToPool("Axe", gameObject);
                            }
                        }
                    }
                    else
                    {
                        // Picked up only if the ninja has a free slot, i.e. slotCount is greater
                        // than the number of axes it owns.
                        if (collidedNinja.slotCount > collidedNinja.ownedAxes.Count)
                        {
                            equipToNinja(collidedNinja);
                            collidedNinja.getAxeFromGround(this);
                        }
                    }
                }
                else
                {
                    // A raging ninja reflects flying axes from others by reversing their velocity;
                    // it does not die.
                    if (!isIdle && collidedNinja != ownerNinja)
                    {
                        rgbd.velocity = -rgbd.velocity;
                    }
                }
            }

            collidedNinja = null;
        }
    }

    private void Update()
    {
        // Only a moving, non-idle axe is checked; each edge has its own margin past the play area
        // (1 unit on the sides, 0.6 above, 1.5 below).
        if (!isIdle && rgbd.velocity != Vector2.zero)
        {
            if (transform.position.x > GameManager.Instance.max_x_position + 1f)
            {
                landToGround();
            }
            else if (transform.position.x < GameManager.Instance.min_x_position - 1f)
            {
                landToGround();
            }
            else if (transform.position.y > GameManager.Instance.max_y_position + 0.6f)
            {
                landToGround();
            }
            else if (transform.position.y < GameManager.Instance.min_y_position - 1.5f)
            {
                landToGround();
            }
        }

        if (isIdle)
        {
            idleTimer += Time.deltaTime;
            // After 12.5 s on the ground the axe is recycled, but only on a frame when no camera
            // renders it, so it never vanishes in view.
            if (idleTimer >= 12.5f)
            {
                if (!thisSpriteRenderer.isVisible)
                {
                    idleTimer = 0;
                    isIdle = false;
                    PoolManager.Instance.returnObjectToPool("Axe", gameObject);
                }
            }
        }
    }

    /// <summary>
    /// The collider stays disabled while held so the carried axe triggers nothing; throwAxe enables
    /// it again.
    /// </summary>
    public void equipToNinja(Ninja owner)
    {
        ownerNinja = owner;
        if (thisSpriteRenderer.sprite != throwModeSprite)
        {
            thisSpriteRenderer.sprite = throwModeSprite;
        }

        thisCollider.offset = throwModeColliderOffset;
        thisCollider.size = throwModeColliderSize;

        transform.parent = owner.axesParent;
        transform.localPosition = Vector3.zero;

        thisCollider.enabled = false;

        idleTimer = 0;
        isIdle = false;
        isRageAxe = false;
    }

    public void throwAxe(Vector2 throwPosition, Vector2 throwDirection)
    {
        // The position is set while still parented to the owner, so throwPosition is local to the
        // owner's axe holder; reparenting keeps that world position.
        transform.localPosition = throwPosition;
        transform.parent = GameManager.Instance.idleAxesParent;

        transform.localScale = Vector3.one;

        // A force of 750 times the direction, so throw speed grows with the length of
        // throwDirection.
        rgbd.AddForce(throwDirection * 750);
        rgbd.angularVelocity = 750f;

        thisCollider.enabled = true;

        // StartCoroutine cannot start on an inactive object.
        if (gameObject.activeSelf)
        {
            StartCoroutine(axeStopper());
        }
    }

    /// <summary>
    /// Unlike equipToNinja, leaves the collider state and idle timer as they are.
    /// </summary>
    public void setAsRageAxe(Ninja owner)
    {
        isRageAxe = true;
        ownerNinja = owner;
        if (thisSpriteRenderer.sprite != throwModeSprite)
        {
            thisSpriteRenderer.sprite = throwModeSprite;
        }

        thisCollider.offset = throwModeColliderOffset;
        thisCollider.size = throwModeColliderSize;

        transform.parent = owner.axesParent;
        transform.localPosition = Vector3.zero;

        isIdle = false;
    }

    /// <summary>
    /// Ends any throw after 0.45 s. A normal axe lands only if it is still flying and has not been
    /// picked up or already landed; a rage axe always goes back to the pool.
    /// </summary>
    private IEnumerator axeStopper()
    {
        yield return new WaitForSeconds(0.45f);

        if (!isRageAxe)
        {
            if (!isIdle && transform.parent == GameManager.Instance.idleAxesParent)
            {
                landToGround();
            }
        }
        else
        {
            isIdle = false;
            PoolManager.Instance.returnObjectToPool("Axe", gameObject);
        }
    }

    private void landToGround()
    {
        isIdle = true;
        rgbd.velocity = Vector2.zero;
        rgbd.angularVelocity = 0f;
        ownerNinja = null;
        // Random.Range with int arguments excludes the upper bound, so any of the idle sprites can
        // be chosen.
        thisSpriteRenderer.sprite = idleSprites[Random.Range(0, idleSprites.Length)];

        thisCollider.offset = idleModeColliderOffset;
        thisCollider.size = idleModeColliderSize;
    }
}
