using UnityEngine;

public class BossRoomTrigger : MonoBehaviour
{
    public BossSpawner spawner;
    public string playerTag = "Player";
    public bool oneShot = true;

    private bool triggered = false;

    /// <summary>
    /// Spawns the boss when an object tagged playerTag enters; with oneShot only the first time.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        Debug.Log("BossRoomTrigger: Trigger entered by " + other.name);
        if (!other.CompareTag(playerTag) || (oneShot && triggered)) return;
        triggered = true;
        spawner.SpawnNow();
    }
}
