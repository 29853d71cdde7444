/*
 * Slides the boss from its current position to the player's position as it was at the start, over
 * rollDuration. The resulting speed depends on distance and duration, not on rollSpeed. During the
 * roll it cycles through rollSprites and afterwards restores the sprite it started with.
 */
using UnityEngine;
using System.Collections;

public class RollingAttack : BossAttack
{
    public float rollSpeed = 10f;
    public float rollDuration = 2f;
    public int rollDamage = 15;
    public GameObject rollEffectPrefab;
    public Transform spawnPoint;
    public Sprite[] rollSprites;
    public Transform player;

    protected override IEnumerator Perform()
    {
        // Move the boss towards the player or a target position
 
        Vector3 startPosition = transform.position;
        Vector3 targetPosition = player.position; // Example target
        // The original sprite is kept only when sprites will be swapped.
        Sprite defaultSprite = rollSprites.Length > 0 ? GetComponent<SpriteRenderer>().sprite : null;

        float elapsed = 0f;
        while (elapsed < rollDuration)
        {
            transform.position = Vector3.Lerp(startPosition, targetPosition, elapsed / rollDuration);
            
            // Update sprite animation
            if (rollSprites.Length > 0)
            {
                // The index follows roll progress: with 4 sprites at 0.6 of the roll, 0.6 times 4
                // truncates to 2, and the modulo keeps it in range.
                int spriteIndex = (int)((elapsed / rollDuration) * rollSprites.Length) % rollSprites.Length;
                GetComponent<SpriteRenderer>().sprite = rollSprites[spriteIndex];
            }

            elapsed += Time.deltaTime;
            yield return null;
        }

        // Reset sprite to default after roll
        if (rollSprites.Length > 0)
        {
            GetComponent<SpriteRenderer>().sprite = defaultSprite;
        }
    }
}
