/*
 * Base for boss attacks driven by a per-frame countdown. EnterPhase arms the attack, Update starts
 * Perform as a coroutine and restarts the cooldown each time the timer runs out, and ExitPhase
 * disarms it and stops running coroutines.
 */
using System.Collections;
using UnityEngine;

public abstract class BossAttack : MonoBehaviour
{
    [Tooltip("Cooldown between uses while active")] public float cooldown = 2f;
    [Tooltip("When the attack is part of the current phase it will be activated")]
    public bool enabledInPhase = true;
    protected bool active;
    private float timer;

    protected abstract IEnumerator Perform();

    public virtual void EnterPhase()
    {
        active = true;
        // For example, a cooldown of 2 gives the first use after 0.6 seconds instead of 2.
        timer = Mathf.Max(0.01f, cooldown * 0.3f); // slight head start
    }
    public virtual void ExitPhase()
    {
        active = false;
        StopAllCoroutines();
    }

    protected virtual void Update()
    {
        if (!active || !enabledInPhase) return;
        timer -= Time.deltaTime;
        if (timer <= 0f)
        {
            timer = Mathf.Max(0.01f, cooldown);
            StartCoroutine(Perform());
        }
    }
}
