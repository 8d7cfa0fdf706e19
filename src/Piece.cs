/*
 * Keeps collectible pieces cycling on the map. A piece goes back to the pool once more than 10
 * seconds have passed and no camera renders it. When a living ninja touches it, it awards score,
 * counts the pickup for the player, despawns and spawns a replacement at a random spot, so
 * collecting never lowers the number of pieces in play.
 */
using UnityEngine;

public class Piece : MonoBehaviour
{
    private float timer;
    private SpriteRenderer sprt;
    
    void Awake()
    {
        sprt = GetComponent<SpriteRenderer>();
    }

    private Ninja collidedNinja;
    Vector3 spawnPosition;
    void Update()
    {
        timer += Time.deltaTime;
        // The timer resets only on despawn or pickup, so a visible piece older than 10 seconds is
        // checked again every frame until it leaves view.
        if (timer > 10f)
        {
            if (!sprt.isVisible)
            {
                timer = 0f;
                PoolManager.Instance.Despawn(gameObject);
            }
        }
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Ninja"))
        {
            // Every Ninja-tagged collider must sit on a child object whose parent holds the Ninja
            // component.
            collidedNinja = other.transform.parent.GetComponent<Ninja>();
            if (!collidedNinja.isDead)
            {
                timer = 0f;
                if (collidedNinja == GameManager.Instance.player)
                {
                    GameManager.Instance.playerCollectPieceCount++;
                    PlayerPrefs.SetInt("CollectPieceCount",
                                       PlayerPrefs.GetInt("CollectPieceCount") + 1);
                }

                collidedNinja.gainScore(.075f, false, false, true);
                collidedNinja = null;
                PoolManager.Instance.Despawn(gameObject);

                // The new position is inset 15 units from each map edge, with z fixed at 1.
                spawnPosition = new Vector3(Random.Range(GameManager.Instance.min_x_position + 15f,
                                                         GameManager.Instance.max_x_position - 15f),
                                            Random.Range(GameManager.Instance.min_y_position + 15f,
                                                         GameManager.Instance.max_y_position - 15f), 1);
                // Despawn ran first, so this very object is now inactive and may be the one the
                // pool hands back, moved to the new spot.
                PoolManager.Instance.Spawn("Piece", spawnPosition, Quaternion.identity);
            }
        }
    }
}
