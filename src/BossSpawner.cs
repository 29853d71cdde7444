/*
 * Places one instance of the boss prefab at a fixed point, either after spawnDelay when
 * spawnOnStart is set or whenever SpawnNow is called. The spawned object is remembered so repeated
 * calls do nothing while it exists.
 */
using UnityEngine;
using System.Collections;

public class BossSpawner : MonoBehaviour
{
    [Tooltip("Prefab containing BossController + BossHealth + attacks")] public GameObject bossPrefab;
    [Tooltip("Where the boss should appear")] public Vector3 spawnPoint = new Vector3(0, 7f, 0);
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
        // Unity's overloaded null check also treats a destroyed boss as null, so a call after the
        // boss is destroyed spawns a new one.
        if (spawnedBoss != null) return; // already spawned
        Spawn();
    }

    public IEnumerator SpawnRoutine(float delay)
    {
        yield return new WaitForSeconds(delay);
        SpawnNow();
    }

    private GameObject Spawn()
    {
        if (bossPrefab == null)
        {
            Debug.LogWarning("BossSpawner: bossPrefab is null");
            return null;
        }
        spawnedBoss = Instantiate(bossPrefab, spawnPoint, Quaternion.identity);
        return spawnedBoss;
    }
}
