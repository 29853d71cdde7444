using UnityEngine;
using System.Collections;

public class BossSpawner : MonoBehaviour
{
    [Tooltip("Prefab containing BossController + BossHealth + attacks")] public GameObject bossPrefab;
    /// <summary>
    /// Private despite the tooltip, so it can't be set in the Inspector; every spawn lands at (0,
    /// 7, 0).
    /// </summary>
    [Tooltip("Where the boss should appear")] private Vector3 spawnPoint = new Vector3(0, 7f, 0);
    public bool spawnOnStart = false;
    public float spawnDelay = 0f;

    private GameObject spawnedBoss;

    void Start()
    {
        if (spawnOnStart)
        {
            StartCoroutine(SpawnRoutine(spawnDelay));
        }
    }

    public void SpawnNow()
    {
        // Guards only SpawnNow; SpawnRoutine calls Spawn directly and can create a second boss.
        if (spawnedBoss != null) return; // already spawned
        Spawn();
    }

    public IEnumerator SpawnRoutine(float delay)
    {
        // A delay of 0 still waits until the next frame.
        yield return new WaitForSeconds(delay);
        Spawn();
    }

    private GameObject Spawn()
    {
        if (bossPrefab == null)
        {
            Debug.LogWarning("BossSpawner: bossPrefab is null");
            return null;
        }
        Vector3 pos = spawnPoint;
        spawnedBoss = Instantiate(bossPrefab, pos, Quaternion.identity);
        return spawnedBoss;
    }
}
