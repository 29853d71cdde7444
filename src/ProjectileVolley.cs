using System.Collections;
using UnityEngine;

/// <summary>
/// Single-burst volley attack: spawns N projectiles in a spread pattern toward the player.
/// </summary>
public class ProjectileVolley : BossAttack
{
    // How many projectiles are fired in a single volley.
    public int count = 5;

    // Total spread angle in degrees (centered toward player).
    public float spreadAngle = 45f;

    // Projectile speed (world units / sec).
    public float speed = 5f;

    // Damage each projectile deals on hit.
    public int projectileDamage = 10;

    // Seconds before auto-destroy if it misses.
    public float projectileLife = 5f;

    public GameObject projectilePrefab;
    public Transform spawnPoint;  // origin; defaults to boss transform
    private Transform player;     // target (acquired at Start)

    void Start()
    {
        // Acquire the player at runtime
        if (player == null)
        {
            GameObject pObj = GameObject.FindWithTag("Player");
            if (pObj != null) player = pObj.transform;
        }
    }

    protected override IEnumerator Perform()
    {
        // Fires nothing when there is no prefab or the player wasn't found at Start.
        if (projectilePrefab == null || player == null)
        {
            yield break;
        }
        Vector3 pos = spawnPoint != null ? spawnPoint.position : transform.position;
        Vector2 toPlayer = (player.position - pos).normalized;
        // The aim is fixed at the volley's first frame even though shots are staggered across
        // frames.
        float baseAngle = Mathf.Atan2(toPlayer.y, toPlayer.x) * Mathf.Rad2Deg;
        float half = spreadAngle * 0.5f;

        // Fire one projectile per frame across the spread.
        for (int i = 0; i < count; i++)
        {
            // Spreads shots evenly from -half to +half; e.g. count 5 with spread 45 gives offsets
            // -22.5, -11.25, 0, 11.25, 22.5, while a single shot goes straight at the player.
            float t = (count == 1) ? 0.5f : (float)i / (count - 1);
            float angle = baseAngle + Mathf.Lerp(-half, half, t);
            float rad = angle * Mathf.Deg2Rad;
            Vector2 dir = new Vector2(Mathf.Cos(rad), Mathf.Sin(rad)).normalized;
            GameObject go = Object.Instantiate(projectilePrefab, pos, Quaternion.identity);
            // If the Projectile script is present use its initializer; else try simple Rigidbody2D.
            Projectile proj;
            if (go.TryGetComponent<Projectile>(out proj))
            {
                proj.Initialize(dir * speed, projectileDamage, this, projectileLife);
            }
            else
            {
                var rb = go.GetComponent<Rigidbody2D>();
                if (rb != null)
                {
                    rb.linearVelocity = dir * speed;
                }
                Object.Destroy(go, projectileLife);
            }
            yield return null; // stagger by 1 frame to prevent overlap clumping
        }
    }
}
