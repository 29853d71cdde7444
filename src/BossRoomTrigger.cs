using UnityEngine;

public class BossRoomTrigger : MonoBehaviour
{
    public BossSpawner spawner;
    public string playerTag = "Player";
    public bool oneShot = true;

    /// <summary>
    /// Only logs; spawner, playerTag and oneShot aren't read here.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        Debug.Log("BossRoomTrigger: Trigger entered by " + other.name);
    }
}
