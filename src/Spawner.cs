/*
 * Fills a tile with pooled items around each descendant spawn point. Spawn places obstacles and
 * power-ups along a line through each point, and shroomz and smiles at scattered spots. Each item
 * is placed only where a ray or line cast hits the masked layers, and all but smiles also need a
 * percent roll. Each item drawn from a pool is stored in spawnedObjects. DestroyAll later sends
 * every stored item back to its list, after a delay, when the tile goes back to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Spawner : MonoBehaviour {

    /// <summary>
    /// Every descendant transform except this one, grandchildren included.
    /// </summary>
    Transform[] spawnPoints = new Transform[0];
    List<Transform> spawnedObjects = new List<Transform>();

    RaycastHit hit;
    /// <summary>
    /// -1 hits every layer until Start copies SpawnerPrefabs.mask.
    /// </summary>
    LayerMask mask = -1;

    private void Awake()
    {
        spawnPoints = GetComponentsInChildren<Transform>().ToList().FindAll(v => v != transform).ToArray();
    }

    private void Start()
    {
        mask = SpawnerPrefabs.mask;
    }

    /// <summary>
    /// Spawning objects to tile
    /// </summary>
    public void Spawn(int count, int obstacleSpawningChance = 30,  int shroomSpawnChance = 0, int powerUpSpawnChance = 0)
    {
        for (int i = 0; i < spawnPoints.Length; i++)
        {
            //Obstacles
            for (int n = 0; n < count; n++)
            {
                // The offset along forward uses integer division. With count 8, count/4 is 2, so n
                // from 0 to 7 gives offsets from -6 to 15 in steps of 3, plus up to 1 unit of
                // sideways jitter. Each ray reaches 20 units down.
                if (Physics.Raycast(spawnPoints[i].position + spawnPoints[i].forward * (n - count / 4) *3 + spawnPoints[i].right * Random.Range(-1f, 1f), 
                                    Vector3.down, out hit, 20, mask.value))
                {
                    // Random.Range(0, 100) gives 0 to 99, so a chance of 30 is 30 percent, 0 never
                    // places and 100 always does.
                    if (Random.Range(0, 100) < obstacleSpawningChance)
                    {
                        // An empty pool gives null. It is stored anyway and skipped in DestroyObj.
                        spawnedObjects.Add(PoolManager.InstantiateFromPool(PoolManager.pooledObstacles, 
                                                                           hit.point, 
                                                                           spawnPoints[i].rotation * Quaternion.Euler(0, Random.Range(-60f, 60f), 0)));
                    }
                }
                
            }

            //Smiles
            for (int n = 0; n < GameManager.spawnerSmilesCount; n++)
            {
                // Casts from the point toward a random spot up to 20 units sideways, forward and
                // down. Hits on an object named "Ground" are skipped.
                if(Physics.Linecast(spawnPoints[i].position, 
                                    spawnPoints[i].position + spawnPoints[i].right *  Random.Range(-20f, 20f) + spawnPoints[i].forward * Random.Range(-20f, 20f) - spawnPoints[i].up * Random.Range(0f, 20f),
                                    out hit, mask.value))
                {
                    if(hit.transform.name != "Ground")
                    {
                        // The smile sits 0 to 85 percent of the way from the point to the hit, so
                        // it floats along the cast line.
                        spawnedObjects.Add(PoolManager.InstantiateFromPool(PoolManager.pooledSmiles, Vector3.Lerp(spawnPoints[i].position, hit.point, Random.Range(0, .85f)), spawnPoints[i].rotation));
                    }
                }

            }

            //Shroomz
            for (int n = 0; n < GameManager.spawnerShroomzCount; n++)
            {
                // Shroomz scatter up to 15 units along forward and 3 sideways.
                if (Physics.Raycast(spawnPoints[i].position + spawnPoints[i].forward * Random.Range(-15f, 15f) + spawnPoints[i].right * Random.Range(-3f, 3f), Vector3.down, out hit, 20, mask.value))
                {
                    if (Random.Range(0, 100) < shroomSpawnChance)
                    {
                        spawnedObjects.Add(PoolManager.InstantiateFromPool(PoolManager.pooledShroomz, hit.point, spawnPoints[i].rotation * Quaternion.Euler(0, Random.Range(-60f, 60f), 0)));
                    }
                }

            }

            //PowerUps
            for (int n = 0; n < count; n++)
            {
                // Same sampling as obstacles, with fresh jitter and its own percent roll.
                if (Physics.Raycast(spawnPoints[i].position + spawnPoints[i].forward * (n - count / 4) *3 + spawnPoints[i].right * Random.Range(-1f, 1f), 
                                    Vector3.down, out hit, 20, mask.value))
                {
                    if (Random.Range(0, 100) < powerUpSpawnChance)
                    {
                        spawnedObjects.Add(PoolManager.InstantiateFromPool(PoolManager.pooledPowerUPs, 
                                                                           hit.point, 
                                                                           spawnPoints[i].rotation * Quaternion.Euler(0, Random.Range(-60f, 60f), 0)));
                    }
                }             
            }

        }
    }

    byte counter;

    public void DestroyAll()
    {
        // The delay shrinks as speed rises: max 3 and current 1 give 2 seconds, and max speed
        // gives none.
        StartCoroutine(DestroyObj(GameManager.maxAnimSpeed - GameManager.animSpeed));
    }

    IEnumerator DestroyObj(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        for (int i = 0; i < spawnedObjects.Count; i++)
        {
            if (spawnedObjects[i] != null)
            {
                // Items without IPoolable are destroyed rather than pooled.
                if (spawnedObjects[i].GetComponent<IPoolable>() != null)
                {
                    PowerUpType pwUpType = spawnedObjects[i].GetComponent<IPoolable>().PowerUpType;

                    // Each type goes back to its own list; shroomz take the rest.
                    PoolManager.ReturnToPool(spawnedObjects[i], 
                        pwUpType == PowerUpType.bonus ? PoolManager.pooledPowerUPs : 
                        pwUpType == PowerUpType.smile ? PoolManager.pooledSmiles :
                        pwUpType == PowerUpType.obstacle ? PoolManager.pooledObstacles : PoolManager.pooledShroomz);

                }
                else
                {
                    Destroy(spawnedObjects[i].gameObject);
                }
            }
        }

        // Emptied so the next Spawn on this tile starts fresh.
        spawnedObjects.Clear();
    }
}
