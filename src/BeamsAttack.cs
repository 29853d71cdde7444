/*
 * Fires a series of beams at the player each time the base attack's timer starts Perform. Beams
 * spawn one at a time, from the spawn point or else the boss's own position, and each is aimed at
 * where the player stands at that moment. A beam with a Projectile component is given its
 * velocity, damage and lifetime. Otherwise a Rigidbody2D, if present, gets the velocity, and the
 * object is destroyed after beamLifetime.
 */
using System.Collections;
using UnityEngine;

public class BeamsAttack : BossAttack
{
    public GameObject beamPrefab;
    public Player player; // player target
    public GameObject spawnPoint;

    public float beamSpeed = 5f;
    public int beamDamage = 15;
    public float beamLifetime = 3f;

    public float attackInterval = 1f;
    public int beamsPerAttack = 3;

    protected override IEnumerator Perform()
    {
        for (int i = 0; i < beamsPerAttack; i++)
        {
            Vector3 spawn = spawnPoint != null ? spawnPoint.transform.position : transform.position;
            // When the prefab or player is missing, the loop still waits out each interval, so the
            // attack takes just as long without firing.
            if (beamPrefab != null && player != null)
            {
                Vector2 dir = (player.transform.position - spawn).normalized;
                GameObject go = Instantiate(beamPrefab, spawn, Quaternion.identity);
                Projectile p;
                if (go.TryGetComponent<Projectile>(out p))
                {
                    p.Initialize(dir * beamSpeed, beamDamage, this, beamLifetime);
                }
                else
                {
                    Rigidbody2D rb = go.GetComponent<Rigidbody2D>();
                    if (rb != null)
                    {
                        rb.linearVelocity = dir * beamSpeed;
                    }
                    Destroy(go, beamLifetime);
                }
            }
            // Beams of one attack follow each other attackInterval apart, each aimed anew.
            yield return new WaitForSeconds(attackInterval);
        }
    }
}
