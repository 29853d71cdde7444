/*
 * Runs a boss that chases the player and switches attack sets as its health falls. While enabled
 * it subscribes to BossHealth events. Each health change becomes a fraction, EvaluatePhase picks
 * the matching phase, and SetPhase exits the old phase's attacks before entering the new one's.
 * Death sets the phase to -1, which exits the active phase's attacks. Update moves the boss toward
 * the player and destroys it once health is gone, and sword triggers deal damage and flash the
 * sprite red.
 */
using UnityEngine;
using System.Collections;

public class BossController : MonoBehaviour
{
    /// <summary>
    /// Inspector-configured phase: a health threshold plus the attack components that run while it
    /// is active.
    /// </summary>
    [System.Serializable]
    public class BossPhase
    {
        public string name;
        [Tooltip("Phase becomes active when boss health percent is <= this value. Configure descending (1 -> 0).")]
        [Range(0f,1f)] public float maxHealthPercent = 1f;
        [Tooltip("Attacks (BossAttack components) that should be active in this phase")] public BossAttack[] attacks;
    }

    public SpriteRenderer spriteRenderer;
    private Color originalColor;

    public Player player;
    public BossHealth bossHealth;
    public BossPhase[] phases;
    /// <summary>
    /// -1 means no phase is active, so SetPhase has nothing to exit.
    /// </summary>
    private int activePhaseIndex = -1;

    void Start()
    {
        // Saved so HurtFlash can restore the sprite after tinting it red.
        originalColor = spriteRenderer.color;
        if (player == null)
        {
            GameObject playerObj = GameObject.FindWithTag("Player");
            if (playerObj != null)
            {
                player = playerObj.GetComponent<Player>();
            }
        }
    }

    /// <summary>
    /// Gathers every BossAttack on this object and its children, inactive ones included, into a
    /// single phase with threshold 1.
    /// </summary>
    void Reset()
    {
        // Auto-populate with one default phase
        phases = new BossPhase[] {
            new BossPhase { name = "Default", maxHealthPercent = 1f, attacks = GetComponentsInChildren<BossAttack>(true) }
        };
    }

    void OnEnable()
    {
        if (bossHealth != null)
        {
            bossHealth.OnHealthChanged += OnHealthChanged;
            bossHealth.OnDeath += OnDeath;
            // Applies the phase for the current health at once, without waiting for a health
            // event. At full health with thresholds 1, 0.5, only index 0 qualifies.
            EvaluatePhase(bossHealth.HealthPercent);
        }
    }

    void OnDisable()
    {
        if (bossHealth != null)
        {
            bossHealth.OnHealthChanged -= OnHealthChanged;
            bossHealth.OnDeath -= OnDeath;
        }
    }

    private void OnHealthChanged(int current, int max)
    {
        // A zero or negative max gives 0 instead of dividing by zero; for example, 30 of 100 gives
        // 0.3.
        float percent = (max <= 0) ? 0f : (float)current / max;
        EvaluatePhase(percent);
    }

    private void OnDeath()
    {
        // Stop all phases
        SetPhase(-1);
    }

    /// <summary>
    /// Picks the last phase whose threshold is at or above the health fraction, so phases must be
    /// listed from high to low; e.g. thresholds 1, 0.5, 0.2 at health 0.4 select index 1.
    /// </summary>
    private void EvaluatePhase(float healthPercent)
    {
        if (phases == null || phases.Length == 0) return;
        // Assumes phases sorted descending by maxHealthPercent
        int newIndex = -1;
        for (int i = 0; i < phases.Length; i++)
        {
            if (healthPercent <= phases[i].maxHealthPercent)
            {
                newIndex = i; // the last phase whose upper bound is >= health percent
            }
        }
        // Health above every threshold falls into the last phase rather than leaving no phase
        // active.
        if (newIndex == -1) newIndex = phases.Length - 1; // fallback to last
        // Re-entering only on a change keeps every hit from resetting the attacks' timers through
        // EnterPhase.
        if (newIndex != activePhaseIndex)
        {
            SetPhase(newIndex);
        }
    }

    /// <summary>
    /// Any index outside the array, such as -1, exits the current phase and enters none.
    /// </summary>
    private void SetPhase(int newIndex)
    {
        // Exit current
        if (activePhaseIndex >= 0 && activePhaseIndex < phases.Length)
        {
            var lastPhase = phases[activePhaseIndex];
            if (lastPhase.attacks != null)
            {
                foreach (var atk in lastPhase.attacks)
                {
                    if (atk != null) atk.ExitPhase();
                }
            }
        }
        activePhaseIndex = newIndex;
        // Enter new if valid
        if (activePhaseIndex >= 0 && activePhaseIndex < phases.Length)
        {
            var phase = phases[activePhaseIndex];
            if (phase.attacks != null)
            {
                foreach (var atk in phase.attacks)
                {
                    if (atk != null) atk.EnterPhase();
                }
            }
        }
    }

    void Update()
    {
        // A missing BossHealth is handled like zero health, so the boss object is destroyed in
        // either case.
        if (bossHealth == null || bossHealth.currentHealth <= 0)
        {
            Destroy(gameObject);
            return;
        }

        // Simple chase logic
        if (player != null)
        {
            Vector3 direction = (player.transform.position - transform.position).normalized;

            // flipX changes only on a nonzero horizontal direction, so a player straight above or
            // below keeps the last facing.
            if (direction.x > 0)
            {
                spriteRenderer.flipX = true;
            }
            else if (direction.x < 0)
            {
                spriteRenderer.flipX = false;
            }

            float speed = 2f;
            // The direction is normalized, so the speed is 2 units per second at any distance; at
            // 60 frames per second that is about 0.033 units a frame.
            transform.position += direction * speed * Time.deltaTime;
        }
        else
        {
            Debug.LogWarning("Player reference not set in BossController.");
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Sword"))
        {
            // Each sword contact costs 10 health and starts its own flash; overlapping flashes
            // each restore the colour 0.3 seconds after they began.
            bossHealth.TakeDamage(10);
            Debug.Log("Collision detected with " + other.gameObject.name + " boss health: " + bossHealth.currentHealth.ToString());
            StartCoroutine(HurtFlash());
        }

        if (other.name == "projectile_attack" || other.name == "projectile_attack(Clone)" || other.CompareTag("Projectile attack")) // ignore projectile hitbox
        {
            return;
        }

        if (other.CompareTag("Final Boss"))
        {
            return;
        }
    }

    /// <summary>
    /// Tints the sprite red for 0.3 seconds, then puts back the colour saved in Start.
    /// </summary>
    private IEnumerator HurtFlash()
    {
        spriteRenderer.color = Color.red;
        yield return new WaitForSeconds(0.3f);
        spriteRenderer.color = originalColor;
    }
}
