/*
 * Keeps tiles and spawnable items instantiated in advance, parked at y -9000, and hands them out
 * during play. Tiles stay in poolTiles for good, and currTileState marks each as free or in use.
 * Items leave their lists through InstantiateFromPool and come back through ReturnToPool. Awake
 * fills the tile pool. Start, a frame later, fills the item lists and empties the prefab arrays,
 * so a second Start pass would add nothing.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using System;

/// <summary>
/// This class pools tile instances and spawnable objects.
/// Example: SpawnTile(Vector3.zero, Quaternion.identity, 110, TileTheme.floor1, false)
/// </summary>
public class PoolManager : MonoBehaviour {

    /// <summary>
    /// Static and shared, so the state check in SpawnTile decides which tiles are free.
    /// </summary>
    public static List<Tile> poolTiles = new List<Tile>();

    public Tile[] prefabs = new Tile[0];
    /// <summary>
    /// Copies per tile prefab: 4 prefabs at 3 each make 12 tiles.
    /// </summary>
    public int countOfInstances = 3;

    //Spawn point for instances
    private static Vector3 startSpawnPos = Vector3.down * 9000;

    //pools
    public static List<Transform> pooledPowerUPs = new List<Transform>();
    public static List<Transform> pooledSmiles = new List<Transform>();
    public static List<Transform> pooledShroomz = new List<Transform>();
    public static List<Transform> pooledObstacles = new List<Transform>();

    //prefabs for pools
    public Transform[] powerUPs = new Transform[0];
    public int powerUPsSpawnCount = 3;

    public Transform[] smiles = new Transform[0];
    public int smilesSpawnCount = 25;

    public Transform[] shroomz = new Transform[0];
    public int shroomzSpawnCount = 15;

    public Transform[] obstacles = new Transform[0];
    public int obstaclesSpawnCount = 5;

    private void Awake()
    {
        SpawnTilesFromPoolData();
    }

    private void OnDestroy()
    {
    }

    IEnumerator Start()
    {
        yield return 2;

        foreach (Transform prefab in powerUPs)
            for (int n = 0; n < powerUPsSpawnCount; n++)
                AddInstanceToPool(prefab, pooledPowerUPs);

        foreach (Transform prefab in smiles)
            for (int n = 0; n < smilesSpawnCount; n++)
                AddInstanceToPool(prefab, pooledSmiles);

        foreach (Transform prefab in shroomz)
            for (int n = 0; n < shroomzSpawnCount; n++)
                AddInstanceToPool(prefab, pooledShroomz);

        foreach (Transform prefab in obstacles)
            for (int n = 0; n < obstaclesSpawnCount; n++)
                AddInstanceToPool(prefab, pooledObstacles);

        powerUPs = new Transform[0];
        smiles = new Transform[0];
        shroomz = new Transform[0];
        obstacles = new Transform[0];
    }

    public void SpawnTilesFromPoolData(int startN = 0)
    {
        // startN lets prefabs be added from an index onward; a startN equal to the length adds
        // nothing.
        if (prefabs.Length < startN) return;

        for (int i = startN; i < prefabs.Length; i++)
        {
            for (int n = 0; n < countOfInstances; n++)
            {
                AddTileInstanceToPool(prefabs[i].transform);
            }
        }
    }

    public void DestroyCurrTiles()
    {
        // Index 0 survives. With 12 tiles, 11 are destroyed after one second and removed from the
        // list.
        if (poolTiles.Count < 2) return;

        for (int i = 1; i < poolTiles.Count; i++)
            Destroy(poolTiles[i].gameObject, 1);

        poolTiles.RemoveRange(1, poolTiles.Count - 1);
    }

    void AddTileInstanceToPool(Transform prefab)
    {
        Transform newInstance = Instantiate(prefab, startSpawnPos, Quaternion.identity);

        if (newInstance != null)
        {
            poolTiles.Add(newInstance.GetComponent<Tile>());

            // Appends four random digits from 0 to 8, such as " 3071". Names are not unique.
            newInstance.name += " " + UnityEngine.Random.Range(0, 9) + UnityEngine.Random.Range(0, 9) + UnityEngine.Random.Range(0, 9) + UnityEngine.Random.Range(0, 9);
        }
    }

    void AddInstanceToPool(Transform prefab, List<Transform> list)
    {
        Transform newInstance = Instantiate(prefab, startSpawnPos, Quaternion.identity);

        if (newInstance != null)
        {
            list.Add(newInstance);

            newInstance.name += " " + UnityEngine.Random.Range(0, 9) + UnityEngine.Random.Range(0, 9) + UnityEngine.Random.Range(0, 9) + UnityEngine.Random.Range(0, 9);

            // Items start switched off and only come alive when InstantiateFromPool draws them.
            newInstance.GetComponent<IPoolable>().Deactivate();
        }
    }

    /// <summary>
    /// Spawn pooled tile instance with the given direction code.
    /// 
    /// returns : found tile instance,
    ///           null if no instance was found
    /// </summary>
    public static Tile SpawnTile(Vector3 spawnPos, Quaternion spawnRot, int tileDirection, TileTheme tileTheme, bool isActive)
    {

        // Candidates are free tiles with the requested code and the floor1 theme.
        Tile[] tilesCollector = poolTiles.FindAll(v => v.directionCode == tileDirection && v.currTileTheme == TileTheme.floor1 && v.currTileState == TileState.pooled).ToArray();


        // Picks at random, so tiles with the same code take turns.
        Tile pooledInstance = tilesCollector.Length > 0 ? tilesCollector[UnityEngine.Random.Range(0, tilesCollector.Length)] : null;

        if (pooledInstance != null)
        {
            // Code 0 is the start tile and is pinned to the origin.
            pooledInstance.transform.position = tileDirection == 0 ? Vector3.zero : spawnPos;
            pooledInstance.transform.rotation = tileDirection == 0 ? Quaternion.identity : spawnRot;

            if (isActive)
            {
                pooledInstance.currTileState = TileState.active;
                pooledInstance.cameraAnimation.currCameraState = CurrCameraState.animating;

                pooledInstance.StartAnimation();
            }
            else
            {
                // An inactive spawn stays marked pooled until the caller activates it, as
                // OnAnimationEnd does.
                pooledInstance.currTileState = TileState.pooled;
            }

            return pooledInstance;
        }
        else
        {
            Debug.LogWarning("poolManager:Spawn > there is no instances in pool with this parameters");
            return null;
        }
    }

    public static void ReturnTileToPool(Tile tileToReturn)
    {
        Debug.Log("PoolManager => return tile to pool");

        // Parking, freeing, stopping the camera and stopping the animators undo what
        // OnAnimationEnd set on the tile.
        tileToReturn.transform.position = startSpawnPos;
        tileToReturn.currTileState = TileState.pooled;
        tileToReturn.cameraAnimation.currCameraState = CurrCameraState.pool;
        tileToReturn.StopAnimation();

        if (tileToReturn.spawner != null)
        {
            // Items go back after a speed-dependent delay inside the spawner.
            tileToReturn.spawner.DestroyAll();
        }
    }

    public static Transform InstantiateFromPool(List<Transform> list, Vector3 pos, Quaternion rot)
    {
        // Takes a random entry out of the list until it is returned, so one instance is never
        // placed twice. An empty list gives null, which Spawner passes over.
        if (list.Count == 0) return null;
        Transform newInstance = list[UnityEngine.Random.Range(0, list.Count)];
        list.Remove(newInstance);

        newInstance.position = pos;
        newInstance.rotation = rot;

        // Placed first, then activated, so the item wakes at its new spot.
        newInstance.GetComponent<IPoolable>().Activate();

        return newInstance;
    }

    public static void ReturnToPool(Transform obj, List<Transform> listToReturn)
    {
        // InstantiateFromPool took the object out of the list, so it is in the list once.
        listToReturn.Add(obj);
        // Parked out of sight and switched off until drawn again.
        obj.position = startSpawnPos;
        obj.GetComponent<IPoolable>().Deactivate();
    }
}
