/*
 * Runs a boss that repeatedly rolls from a fixed start point to where the player stood when each
 * roll began, spinning on the way, then slides back. The attack loop starts in OnEnable and is
 * stopped on disable or death. It waits rollCooldown between rolls and ends once health reaches
 * zero. Death flags the boss as beaten and hides its sprite. A sword trigger deals 10 damage and
 * tints the boss red for two seconds.
 */
using UnityEngine;
using System.Collections;


public class BossControllerRajce : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    private Color originalColor;
    public bool bossBeaten = false;

    [Header("References")]
    public BossHealth bossHealth;
    public Player player;

    [Header("Launch settings")]
    public Vector3 launchPosition;
    [Header("Roll settings")]
    public float rollDuration = 1f;
    public float rollCooldown = 1.5f;
    public int rollDamage = 15;   // damage dealt if player is hit during roll
    public float hitRadius = 0.8f; // optional radius to check hitting the first target (player)

    /// <summary>
    /// Rolls start from and return to this fixed world point, so the first roll snaps the boss here
    /// even if it was placed elsewhere.
    /// </summary>
    private Vector3 spawnPosition = new Vector3(-29, 23f, 0);
    /// <summary>
    /// Handle of the running AttackLoop so it can be stopped; it is null when no loop runs.
    /// </summary>
    private Coroutine attackLoop;

    void Awake()
    {
        // Awake runs before OnEnable, so a BossHealth on the same object is found in time for the
        // event subscriptions there.
        if (bossHealth == null)
        {
            bossHealth = GetComponent<BossHealth>();
        }
    }

    void Start()
    {
        originalColor = spriteRenderer.color;
        if (player == null)
        {
            GameObject p = GameObject.FindWithTag("Player");
            if (p != null) player = p.GetComponent<Player>();
        }
    }

    void OnEnable()
    {
        if (bossHealth != null)
        {
            bossHealth.OnHealthChanged += OnHealthChanged;
            bossHealth.OnDeath += OnDeath;
        }
        // Each enable starts a fresh loop, and OnDisable stops it, so re-enabling never leaves two
        // loops rolling.
        attackLoop = StartCoroutine(AttackLoop());
    }

    void OnDisable()
    {
        if (bossHealth != null)
        {
            bossHealth.OnHealthChanged -= OnHealthChanged;
            bossHealth.OnDeath -= OnDeath;
        }
        StopAttackLoop();
    }

    private void StopAttackLoop()
    {
        // The null check lets death and a later disable both call this without error.
        if (attackLoop != null)
        {
            StopCoroutine(attackLoop);
            attackLoop = null;
        }
    }

    private void OnHealthChanged(int current, int max)
    {
    }

    private void OnDeath()
    {
        StopAttackLoop();
        bossBeaten = true;
        // Hidden rather than destroyed, so the Player's gate check still finds the beaten boss.
        spriteRenderer.enabled = false;
    }

    private IEnumerator AttackLoop()
    {
        // Without a BossHealth this loop has no end of its own. The check after each roll skips
        // the cooldown wait once health is gone.
        while (bossHealth == null || bossHealth.currentHealth > 0)
        {
            yield return StartCoroutine(RollAttack());
            if (bossHealth != null && bossHealth.currentHealth <= 0) break;
            yield return new WaitForSeconds(rollCooldown);
        }
    }

    private IEnumerator RollAttack()
    {
        SpriteRenderer sr = GetComponent<SpriteRenderer>();
        float elapsed = 0f;

        // Determine target position (toward player if available)
        Vector3 targetPos = player != null ? player.transform.position : spawnPosition;

        // Roll toward target over duration, with spin
        while (elapsed < rollDuration)
        {
            // t goes from 0 toward 1 over rollDuration. For example, with rollDuration 1, after
            // 0.25 seconds the boss is a quarter of the way along and has turned 180 degrees.
            float t = elapsed / rollDuration;
            transform.position = Vector3.Lerp(spawnPosition, targetPos, t);
            // Spin visual for roll feeling
            if (sr != null)
            {
                sr.transform.rotation = Quaternion.Euler(0f, 0f, t * 720f); // 2 full spins during roll
            }
            elapsed += Time.deltaTime;
            yield return null;
        }

        // Report a hit if player is close enough
        transform.position = targetPos; // lock at impact point
        // A hit is judged only by distance at the impact point, so passing through the player
        // mid-roll does not count.
        if (player != null && Vector3.Distance(transform.position, player.transform.position) <= hitRadius)
        {
            Debug.Log("Boss roll hit player for " + rollDamage + " damage.");
        }

        // Reset visual rotation
        if (sr != null)
        {
            sr.transform.rotation = Quaternion.identity;
        }

        // Provide a brief return trip to origin (visual only)
        float returnDuration = Mathf.Max(0.2f, rollDuration * 0.35f);
        float returnElapsed = 0f;
        Vector3 from = transform.position;
        while (returnElapsed < returnDuration)
        {
            transform.position = Vector3.Lerp(from, spawnPosition, returnElapsed / returnDuration);
            returnElapsed += Time.deltaTime;
            yield return null;
        }

        // The loop ends before the lerp reaches 1, so this snaps the boss exactly onto the start
        // point for the next roll.
        transform.position = spawnPosition; // ensure exact reset
        yield break;
    }

    

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Sword"))
        {
            bossHealth.TakeDamage(10);
            Debug.Log("Collision detected with " + other.gameObject.name + " boss health: " + bossHealth.currentHealth.ToString());
            StartCoroutine(HurtFlash());
        }
    }

    private IEnumerator HurtFlash()
    {
        Debug.Log("Boss hurt flash.");
        spriteRenderer.color = Color.red;
        yield return new WaitForSeconds(2f);
        spriteRenderer.color = originalColor;
    }

}
