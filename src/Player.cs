using UnityEngine;
using System.Collections;

[RequireComponent(typeof(SpriteRenderer))]
public class Player : MonoBehaviour
{
    public float animationFrameRate = 0.1f; // Time between frames
    public float playerSpeed = 5.0f;    // Movement speed
    public BossSpawner bossSpawner;          // assign in inspector
    public BossSpawner bossSpawnerRajce;          // assign in inspector
    public BossSpawner bossSpawnerPaprika;          // assign in inspector
    private bool bossTriggered = false;
    private bool bossTriggeredRajce = false;
    private bool bossTriggeredPaprika = false;

    public GameObject bossRajce;

    public Sprite[] sprites;
    public Sprite[] rollSprites;
    public Sprite[] hurtSprites;
    private int currentSpriteIndex = 0;
    private Color originalColor;

    private float timeSinceLastFrame = 0.0f;
    private Vector3 direction;
    private SpriteRenderer spriteRenderer;
    private Vector3 lastDirection = Vector3.right;
    private int lives = 300; // Player's lives

    // Roll (dash) settings
    public float rollDistance = 2.0f;      // Distance to travel when rolling
    public float rollDuration = 0.18f;     // Time for roll animation
    public float rollCooldown = 1.0f;      // Cooldown between rolls
    private bool isRolling = false;
    private float rollCooldownTimer = 0.0f;
    // Invulnerability during roll
    private bool invulnerable = false;

    // Sword swing settings
    public Transform swordTransform;       // assign the sword GameObject (child recommended)
    public float swingHalfAngleRadians = 0.5f; // half the swing arc in radians (0.5 gives 1 rad total)
    public float swingDuration = 0.18f;    // how long the swing takes
    public float swingRadius = 1.5f;       // radius around player to place sword during swing
    public float swordAngleOffsetDeg = 270f; // offset applied to swing rotation (degrees)
    private bool isSwinging = false;
    private SpriteRenderer swordSpriteRenderer;
    private Vector3 swordOriginalLocalPos;
    private Quaternion swordOriginalLocalRot;

    void Start()
    {
        // Automatically grabs the SpriteRenderer component on the Player GameObject.
        // This is the renderer we use when swapping walk-cycle sprites.
        spriteRenderer = GetComponent<SpriteRenderer>();
        // Remember the non-hurt tint so we can tint and then restore it later.
        originalColor = spriteRenderer.color;
        // Initialize sword references if assigned
        if (swordTransform != null)
        {
            swordSpriteRenderer = swordTransform.GetComponent<SpriteRenderer>();
            swordOriginalLocalPos = swordTransform.localPosition;
            swordOriginalLocalRot = swordTransform.localRotation;
            // The sword stays hidden except during a swing.
            if (swordSpriteRenderer != null) swordSpriteRenderer.enabled = false;
        }
    }


    void Update()
    {
        // Set player facing based on direction
        if (direction.x > 0.0f)
        {
            // A rightward move sets flipX, so the walk art is drawn facing left.
            spriteRenderer.flipX = true; // Flip the sprite horizontally
        }
        else if (direction.x < 0.0f)
        {
            spriteRenderer.flipX = false; // Reset flip
        }

        // If not rolling and we are moving, run the walk-cycle animation.
        if (!isRolling && direction.sqrMagnitude > 0.0f)
        {
            timeSinceLastFrame += Time.deltaTime;
            // animationFrameRate is seconds per frame. The timer is reset to zero rather than
            // reduced, so any leftover time is dropped.
            if (timeSinceLastFrame >= animationFrameRate)
            {
                timeSinceLastFrame = 0.0f;
                AnimateSprite();
            }
        }
        else
        {
            // Not moving - ensure idle (first) sprite is shown
            currentSpriteIndex = 0;
            // Guards against an empty array. AnimateSprite has no such guard.
            if (sprites.Length > 0) spriteRenderer.sprite = sprites[0];
            timeSinceLastFrame = 0.0f;
        }

        // Update roll cooldown timer
        if (rollCooldownTimer > 0f)
        {
            rollCooldownTimer -= Time.deltaTime;
        }

        // Reset direction to zero
        Vector3 inputDir = Vector3.zero;

        // Orthogonal movement keyboard input controls
        if (Input.GetKey(KeyCode.W)) // up
        {
            inputDir += Vector3.up;
        }
        if (Input.GetKey(KeyCode.S)) // down
        {
            inputDir += Vector3.down;
        }
        if (Input.GetKey(KeyCode.A)) // left
        {
            inputDir += Vector3.left;
        }
        if (Input.GetKey(KeyCode.D)) // right
        {
            inputDir += Vector3.right;
        }

        if (inputDir.sqrMagnitude > 0.0f)
        {
            direction = inputDir.normalized;
            lastDirection = direction; // remember last non-zero direction for roll
        }
        else
        {
            direction = Vector3.zero;
        }

        // Movement
        if (!isRolling && direction.sqrMagnitude > 0.0f)
        {
            // Skipped while rolling because the Roll coroutine owns the position then.
            this.transform.position += playerSpeed * Time.deltaTime * direction;
        }

        // Roll / dash input (Q)
        if (Input.GetKeyDown(KeyCode.Q) && !isRolling && rollCooldownTimer <= 0f)
        {
            // Standing still rolls toward the last key direction, which starts as right.
            Vector3 rollDir = (direction.sqrMagnitude > 0f) ? direction : lastDirection;
            StartCoroutine(Roll(rollDir));
        }

        // Sword swing input - swing sword around player toward mouse position
        if (Input.GetMouseButtonDown(0) && !isSwinging && swordTransform != null)
        {
            Camera cam = Camera.main;
            // Without a main camera the rest of this frame's Update is skipped.
            if (cam == null) return;

            Vector3 mousePos = Input.mousePosition;
            // Puts the point on the world plane at z = 0: a camera at z = -10 gives a depth of 10,
            // so the aim is measured in the plane the player moves in.
            mousePos.z = -cam.transform.position.z;
            Vector3 worldPos = cam.ScreenToWorldPoint(mousePos);
            Vector3 rawAim = worldPos - transform.position;
            // A click exactly on the player aims along the last movement direction instead.
            if (rawAim.sqrMagnitude == 0f) rawAim = lastDirection; // fallback

            Vector3 aimDir = rawAim.normalized;
            float centerAngle = Mathf.Atan2(aimDir.y, aimDir.x) * Mathf.Rad2Deg;
            // The sword pivots at half the swing radius along the aim. The default 1.5 puts it
            // 0.75 units out.
            Vector3 centerOffset = aimDir * (swingRadius * 0.5f);

            // Start swing animation that sets sword position/rotation over time
            StartCoroutine(SwingSword(centerAngle, centerOffset));
        }
    }

    /// <summary>
    /// Moves the player linearly by rollDistance over rollDuration while spinning once around Z.
    /// The player is invulnerable for the whole roll, and the cooldown starts only when it ends.
    /// </summary>
    private IEnumerator Roll(Vector3 rollDir)
    {
        // Fall back to right when there is no direction
        if (rollDir.sqrMagnitude == 0f) rollDir = Vector3.right;
        isRolling = true;
        // Both hit handlers in OnTriggerEnter2D skip the life loss while this is set.
        invulnerable = true;
        float elapsed = 0f;
        Vector3 startPos = transform.position;
        Vector3 targetPos = startPos + rollDir.normalized * rollDistance;

        // perform a smooth lerp over rollDuration (linear)
        while (elapsed < rollDuration)
        {
            float t = elapsed / rollDuration;
            // t stays below 1 inside the loop. The snap to targetPos after the loop makes the roll
            // always end exactly rollDistance away, even when a frame overshoots.
            transform.position = Vector3.Lerp(startPos, targetPos, t);
            // rotate player around Z-axis a full 360 degrees during roll
            float angle = t * 360f;
            // t runs from 0 toward 1, so the player turns from 0° toward a full 360° during the
            // roll.
            transform.rotation = Quaternion.Euler(0f, 0f, angle);
            elapsed += Time.deltaTime;
            yield return null;
        }

        transform.position = targetPos;
        // reset rotation after roll
        transform.rotation = Quaternion.identity;
        isRolling = false;
        invulnerable = false;
        // The cooldown only starts once the roll ends, so with the defaults rolls are at least
        // 0.18 + 1.0 = 1.18 s apart.
        rollCooldownTimer = rollCooldown;
    }

    /// <summary>
    /// Sweeps the sword across the arc centred on centerAngleDeg, keeping it offset from the
    /// player. At the end it hides the sword and restores its original local pose.
    /// </summary>
    private IEnumerator SwingSword(float centerAngleDeg, Vector3 centerOffset)
    {
        isSwinging = true;
        if (swordSpriteRenderer != null) swordSpriteRenderer.enabled = true;

        float halfDeg = swingHalfAngleRadians * Mathf.Rad2Deg;
        float startAngle = centerAngleDeg - halfDeg;
        float endAngle = centerAngleDeg + halfDeg;

        float elapsed = 0f;
        while (elapsed < swingDuration)
        {
            // position the sword at radius around the player's current position
            Vector3 playerCenter = transform.position + centerOffset;
            // Read again every frame so the sword keeps following the player while they walk
            // during a swing.
            swordTransform.position = playerCenter;

            float t = elapsed / swingDuration;
            // Smooth interpolation between angles
            float tSmooth = Mathf.SmoothStep(0f, 1f, t);
            // LerpAngle takes the shortest way around. With the default 0.5 rad half arc (about
            // 28.6°), aiming straight up (90°) sweeps from about 61.4° to 118.6°, and then the
            // 270° sprite offset is added.
            float angle = Mathf.LerpAngle(startAngle, endAngle, tSmooth) + swordAngleOffsetDeg;
            swordTransform.rotation = Quaternion.Euler(0f, 0f, angle);

            elapsed += Time.deltaTime;
            yield return null;
        }

        // Ensure final placement
        Vector3 finalCenter = transform.position + centerOffset;
        swordTransform.position = finalCenter;
        swordTransform.rotation = Quaternion.Euler(0f, 0f, endAngle + swordAngleOffsetDeg);

        // Hide sword and restore local transform
        if (swordSpriteRenderer != null) swordSpriteRenderer.enabled = false;
        // Restores the inspector pose after the world-space placement above, so every swing starts
        // from the same local transform.
        swordTransform.localPosition = swordOriginalLocalPos;
        swordTransform.localRotation = swordOriginalLocalRot;

        isSwinging = false;
    }

    /// <summary>
    /// Handles boss spawn zones, damage from projectiles and Rajce, and level completion at the
    /// gate. Sword contacts are ignored here.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        Debug.Log("Player: Trigger entered by " + other.name);

        // Ignore sword collisions handled by the sword's own script
        if (other.CompareTag("Sword"))
            return;

        // Check if the other object is the final boss (by tag preferred, fallback to name)
        if (other.CompareTag("Final Boss") || other.gameObject.name == "Final Boss")
        {
            // The flag is set only after a spawn succeeds. If no spawner is found, entering the
            // zone again tries again.
            if (bossTriggered) return;

            // try to find spawner at runtime if not assigned in inspector
            if (bossSpawner == null)
            {
                // This fallback returns whichever object carries the tag. All three trigger
                // branches use the same lookup.
                GameObject sp = GameObject.FindWithTag("BossSpawner");
                if (sp != null) bossSpawner = sp.GetComponent<BossSpawner>();
            }

            if (bossSpawner != null)
            {
                bossSpawner.SpawnNow();
                bossTriggered = true;
            }
            else
            {
                Debug.LogWarning("Player: BossSpawner not assigned and none found with tag 'BossSpawner'. Assign in inspector or add a GameObject with that tag.");
            }
        }
        else if (other.name == "boss_spawn_trigger_rajce")
        {
            if (bossTriggeredRajce) return;

            if (bossSpawnerRajce == null)
            {
                GameObject sp = GameObject.FindWithTag("BossSpawner");
                if (sp != null) bossSpawnerRajce = sp.GetComponent<BossSpawner>();
            }

            if (bossSpawnerRajce != null)
            {
                bossSpawnerRajce.SpawnNow();
                bossTriggeredRajce = true;
            }
            else
            {
                Debug.LogWarning("Player: BossSpawner not assigned and none found with tag 'BossSpawner'. Assign in inspector or add a GameObject with that tag.");
            }
        }
        else if (other.name == "boss_spawn_trigger_paprika")
        {
            if (bossTriggeredPaprika) return;

            if (bossSpawnerPaprika == null)
            {
                GameObject sp = GameObject.FindWithTag("BossSpawner");
                if (sp != null) bossSpawnerPaprika = sp.GetComponent<BossSpawner>();
            }

            if (bossSpawnerPaprika != null)
            {
                bossSpawnerPaprika.SpawnNow();
                bossTriggeredPaprika = true;
            }
            else
            {
                Debug.LogWarning("Player: BossSpawner not assigned and none found with tag 'BossSpawner'. Assign in inspector or add a GameObject with that tag.");
            }
        }

        // Projectiles spawned by the boss
        if (other.name == "projectile_attack" || other.name == "projectile_attack(Clone)")
        {
            Debug.Log("Player hit by projectile attack.");
            if (!invulnerable)
            {
                lives--;
                Debug.Log("Player hit! Lives remaining: " + lives);
                StartCoroutine(HurtFlash());
                if (lives <= 0)
                {
                    Debug.Log("Player has died!");
                }
            }
            else
            {
                Debug.Log("Player is invulnerable and ignored the hit.");
            }
        }
        // Detect homing rajces (tagged Rajce)
        else if (other.CompareTag("Rajce"))
        {
            if (!invulnerable)
            {
                lives--;
                Debug.Log("Player hit by Rajce! Lives remaining: " + lives);
                StartCoroutine(HurtFlash());
                if (lives <= 0)
                {
                    Debug.Log("Player has died!");
                }
            }
            else
            {
                Debug.Log("Player is invulnerable and ignored the hit from Rajce.");
            }
        }
		// Looked up on every trigger entry. If the boss object is absent or inactive, Find returns
		// null and the gate does nothing.
		bossRajce = GameObject.Find("Rajce_Boss");
		if (other.CompareTag("Gate") && bossRajce != null && bossRajce.GetComponent<BossControllerRajce>().bossBeaten)
		{
			Debug.Log("Player reached the gate, level complete!");
		}
	}
	private IEnumerator HurtFlash()
    {
        Debug.Log("Player hurt flash.");
        // Quick red flash when hit (visual feedback only; no gameplay effect yet)
        spriteRenderer.color = Color.red;
        // Scaled time, so the flash lasts longer in slow motion and waits while paused.
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = originalColor;
    }

    private void AnimateSprite()
    {
        // Advance to next sprite in the current array
        currentSpriteIndex++;
        // Wraps the walk cycle: with 4 sprites the index runs 0, 1, 2, 3, 0.
        if (currentSpriteIndex >= sprites.Length)
        {
            currentSpriteIndex = 0;
        }
        // Assign sprite from the walk-cycle array
        spriteRenderer.sprite = sprites[currentSpriteIndex];
    }
}
