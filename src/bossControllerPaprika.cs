/*
 * Runs a boss that chases the player and switches attack sets as health falls through phase
 * thresholds. When no phase is configured, Start builds a default phase from every child
 * BossAttack and then re-enters the current phase. On entering a phase, SetPhase uses reflection
 * to fill an attack's null public player and spawnPoint fields before calling EnterPhase.
 * Disabling exits the attacks of every phase, and death exits the active phase and destroys the
 * boss. Sword triggers deal 10 damage and flash the sprite red.
 */
using UnityEngine;
using System.Collections;
using System.Reflection; // for auto-injecting player/spawnPoint into attacks

public class bossControllerPaprika : MonoBehaviour
{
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
        originalColor = spriteRenderer.color;
        if (player == null)
        {
            GameObject playerObj = GameObject.FindWithTag("Player");
            if (playerObj != null)
            {
                player = playerObj.GetComponent<Player>();
            }
        }
        // Auto-populate default phase if none defined
        if (phases == null || phases.Length == 0)
        {
            // Built here as well as in Reset, so a boss with no phases still gets one at runtime.
            phases = new BossPhase[] {
                new BossPhase { name = "Default", maxHealthPercent = 1f, attacks = GetComponentsInChildren<BossAttack>(true) }
            };
        }
        // OnEnable ran before the player was found and before a default phase existed, so the
        // phase is entered again here, handing its attacks the player.
        SetPhase(-1);
        // With the index now -1, EvaluatePhase always calls SetPhase: its fallback guarantees an
        // index of 0 or more.
        if (bossHealth != null) EvaluatePhase(bossHealth.HealthPercent);
    }

    /// <summary>
    /// Gathers every BossAttack on this object and its children, inactive ones included, into one
    /// phase with threshold 1.
    /// </summary>
    void Reset()
    {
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
        // Ensure all active attacks exit when controller disabled (scene change / respawn)
        if (phases != null)
        {
            // For the shown attacks, ExitPhase on an inactive attack only clears its flag and
            // stops coroutines, so calling it for every phase's attacks is harmless.
            foreach (var p in phases)
            {
                if (p.attacks != null)
                {
                    foreach (var atk in p.attacks)
                    {
                        if (atk != null) atk.ExitPhase();
                    }
                }
            }
        }
    }

    private void OnHealthChanged(int current, int max)
    {
        // A zero or negative max gives 0 instead of dividing by zero.
        float percent = (max <= 0) ? 0f : (float)current / max;
        EvaluatePhase(percent);
    }

    private void OnDeath()
    {
        // Exiting first stops the attacks' coroutines at once, since Destroy takes effect only at
        // the end of the frame.
        SetPhase(-1);
        Destroy(gameObject);
    }

    private void EvaluatePhase(float healthPercent)
    {
        if (phases == null || phases.Length == 0) return;
        // Keeps the last phase whose threshold is at or above the health fraction. For example,
        // thresholds 1, 0.6, 0.3 at health 0.5 give index 1, and health above every threshold
        // falls back to the last phase.
        int newIndex = -1;
        for (int i = 0; i < phases.Length; i++)
        {
            if (healthPercent <= phases[i].maxHealthPercent)
            {
                newIndex = i;
            }
        }
        if (newIndex == -1) newIndex = phases.Length - 1;
        // Re-entering only on a change keeps every hit from resetting the attacks' timers.
        if (newIndex != activePhaseIndex)
        {
            SetPhase(newIndex);
        }
    }

    private void SetPhase(int newIndex)
    {
        // The old phase is exited before the new one is entered, so an attack listed in both ends
        // up active.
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
        if (activePhaseIndex >= 0 && activePhaseIndex < phases.Length)
        {
            var phase = phases[activePhaseIndex];
            if (phase.attacks != null)
            {
                foreach (var atk in phase.attacks)
                {
                    if (atk == null) continue;
                    // Auto-inject player & spawnPoint if fields exist and are null
                    var attackType = atk.GetType();
                    // Only public instance fields are found, including inherited public ones.
                    var playerField = attackType.GetField("player", BindingFlags.Instance | BindingFlags.Public);
                    // The field type must be exactly Player; a player field of another type is
                    // left untouched.
                    if (playerField != null && playerField.FieldType == typeof(Player))
                    {
                        var current = playerField.GetValue(atk) as Player;
                        // Only empty fields are filled, so references set in the Inspector are
                        // kept.
                        if (current == null && player != null)
                            playerField.SetValue(atk, player);
                    }
                    var spawnField = attackType.GetField("spawnPoint", BindingFlags.Instance | BindingFlags.Public);
                    // Only a Transform-typed spawnPoint is filled, and it gets the boss's own
                    // transform.
                    if (spawnField != null && spawnField.FieldType == typeof(Transform))
                    {
                        var current = spawnField.GetValue(atk) as Transform;
                        if (current == null)
                            spawnField.SetValue(atk, transform);
                    }
                    // Called after injection so the attack has its references before its timer
                    // first runs Perform.
                    atk.EnterPhase();
                }
            }
        }
    }

    void Update()
    {
        // A missing BossHealth is handled like zero health, and either case destroys the boss.
        if (bossHealth == null || bossHealth.currentHealth <= 0)
        {
            Debug.Log("Boss defeated.");
            Destroy(gameObject);
            return;
        }

        // Simple chase logic
        if (player != null)
        {
            Vector3 direction = (player.transform.position - transform.position).normalized;

            if (direction.x > 0)
            {
                // flipX changes only on a nonzero horizontal direction, so a player straight above
                // or below keeps the last facing.
                spriteRenderer.flipX = true;
            }
            else if (direction.x < 0)
            {
                spriteRenderer.flipX = false;
            }

            float speed = 2f;
            // Fixed speed of 2 units per second along the normalized direction, about 0.033 units
            // a frame at 60 frames per second.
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
            // Each sword contact costs 10 health; any phase change follows through the
            // OnHealthChanged subscription.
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

    private IEnumerator HurtFlash()
    {
        // Tints the sprite red for 0.3 seconds, then puts back the colour saved in Start.
        spriteRenderer.color = Color.red;
        yield return new WaitForSeconds(0.3f);
        spriteRenderer.color = originalColor;
    }
}
