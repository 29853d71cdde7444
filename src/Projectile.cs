using UnityEngine;

/// <summary>
/// Generic damaging projectile prefab.
/// - Add Rigidbody2D + (Circle/Box)Collider2D.
/// - Assign a sprite & optional trail.
/// - Tag it e.g. "Projectile attack" so the boss controllers' trigger filter ignores it.
/// - Can be initialized by a BossAttack via Initialize().
/// </summary>
public class Projectile : MonoBehaviour
{
    // Damage dealt to the player on hit.
    public int damage = 10;

    // Seconds before auto-destroy if nothing is hit.
    public float lifetime = 5f;

    public BossAttack sourceAttack; // optional ownership

    private Rigidbody2D rb;

    void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    /// <summary>
    /// Velocity is applied only when a Rigidbody2D was found in Awake; a lifetime of 0 or less
    /// disables auto-destroy.
    /// </summary>
    public void Initialize(Vector2 velocity, int damage, BossAttack source, float life = 5f)
    {
        if (rb != null)
        {
            rb.linearVelocity = velocity;
        }
        this.damage = damage;
        this.sourceAttack = source;
        this.lifetime = life;
        if (lifetime > 0f)
        {
            Destroy(gameObject, lifetime);
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // Ignore the source boss controller itself if within same parent hierarchy
        if (sourceAttack != null && other.transform.IsChildOf(sourceAttack.transform))
            return;

        // Attempt to damage player types: look for any component with a TakeDamage(int) method.
        other.gameObject.SendMessage("TakeDamage", damage, SendMessageOptions.DontRequireReceiver);

        // Destroy after hit
        Destroy(gameObject);
    }

    // Supporting non-2D trigger collisions as well
    void OnTriggerEnter(Collider other)
    {
        if (sourceAttack != null && other.transform.IsChildOf(sourceAttack.transform))
            return;

        other.gameObject.SendMessage("TakeDamage", damage, SendMessageOptions.DontRequireReceiver);
        Destroy(gameObject);
    }
}
