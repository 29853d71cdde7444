/*
 * Holds a boss's health and announces changes. TakeDamage and Heal keep the value within 0 to
 * maxHealth and raise OnHealthChanged with current and max. A hit that brings health to zero also
 * raises OnDeath, and further damage is then ignored.
 */
using UnityEngine;
using System;

public class BossHealth : MonoBehaviour
{
    public int maxHealth = 100;
    [HideInInspector]
    public int currentHealth;

    // Centralized events
    public event Action<int,int> OnHealthChanged; // (current,max)
    public event Action OnDeath;

    void Awake()
    {
        currentHealth = maxHealth;
    }

    public void TakeDamage(int amount)
    {
        if (currentHealth <= 0) return;
        // Negative amounts count as zero; for example, 15 damage at 10 health leaves 0, not -5.
        currentHealth = Mathf.Max(currentHealth - Mathf.Max(0, amount), 0);
        OnHealthChanged?.Invoke(currentHealth, maxHealth);
        if (currentHealth == 0)
        {
            OnDeath?.Invoke();
        }
    }

    public void Heal(int amount)
    {
        currentHealth = Mathf.Min(currentHealth + Mathf.Max(0, amount), maxHealth);
        OnHealthChanged?.Invoke(currentHealth, maxHealth);
    }

    public float HealthPercent => maxHealth > 0 ? (float)currentHealth / maxHealth : 0f;
}
