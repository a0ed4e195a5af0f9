/*
 * Detects whether any bundle setting changed while this menu was open. OnEnable snapshots each
 * child SceneBundleIcon's stored value, and MenuOkButton takes a second snapshot. If any entry is
 * new, it clears the tiles and respawns them through the PoolManager and LoadAssets on the root
 * object.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class SceneBundlesExplorer : MonoBehaviour {

    SceneBundleIcon[] sceneBundleIcons = new SceneBundleIcon[0];

    LoadAssets loadAssets;
    PoolManager poolManager;

    List<string> activeScenes = new List<string>();
    List<string> activeScenesTemp = new List<string>();

    // Use this for initialization
    void Start () {
		
	}
    void OnEnable()
    {
        loadAssets = transform.root.GetComponent<LoadAssets>();
        poolManager = transform.root.GetComponent<PoolManager>();

        sceneBundleIcons = GetComponentsInChildren<SceneBundleIcon>();

        ReadValues(ref activeScenesTemp);
    }
    public void MenuOkButton()
    {
        ReadValues(ref activeScenes);

        // Each entry pairs a name with its value, so a changed value produces an entry that is
        // missing from the earlier snapshot.
        if (activeScenes.Except(activeScenesTemp).ToArray().Length > 0)
        {
            poolManager.DestroyCurrTiles();
            poolManager.SpawnTilesFromPoolData(1);
            if(loadAssets != null)
            loadAssets.LoadAndSpawnPublic();     
           
        }
    }
    void ReadValues(ref List<string> list)
    {
        list.Clear();

        for (int i = 0; i < sceneBundleIcons.Length; i++)
        {
            // Each entry is the bundle name, a space, then its current stored value.
            list.Add(sceneBundleIcons[i].bundleName + " " + GameData.GetValFromData(sceneBundleIcons[i].bundleName));
        }
    }
}
