/*
 * Runs a Unity asset-bundle load behind a loading screen. LoadAndSpawn first waits for
 * Purchaser.initialized and stores a per-bundle setting in GameData and bundlesSettings. It then
 * fetches a version string from the server, falling back to PlayerPrefs, and initializes
 * AssetBundleManager with url. Next it instantiates the listed prefabs out of view and pools any
 * Tile components. A single CustomLoop coroutine polls AssetBundleManager's active downloads once
 * a second and writes a percentage into uiText.
 */
using UnityEngine;
using AssetBundles;
using System.Collections;
using System;
using UnityEngine.UI;
using System.Linq;

public class LoadAssets : MonoBehaviour
{
    public Text uiText;
    /// <summary>
    /// Each entry is a bundle name followed by space-separated asset names; entry 0 only receives a
    /// setting, because the spawn loop starts at index 1.
    /// </summary>
    public string[] bundleNames = new string[] { "Android android", "tile_1111_cubesnight Tile_1111_t01_v2" };

    public string url = "http://downloads.example/Game_Run/AssetBundles/";

    public const string AssetBundlesOutputPath = "/AssetBundles/";

    public string downLoadProgress = string.Empty;

    public static string bundlesVersionsFromServer = "0";
    /// <summary>
    /// Indexed in step with bundleNames and rebuilt on every LoadAndSpawn call.
    /// </summary>
    public static string[] bundlesSettings = new string[]{};

    private GameObject downloadingScreen;

    private float downloadProgressTemp = 0;
    private float downloadSpeed = 0;
    private float diffTemp = 0;
    private float downloadSpeedTemp = 0;

    private BundlesLoadingState bundlesLoadingState;
    private Coroutine customLoop;

    IEnumerator Start()
    {

        StartCoroutine(LoadAndSpawn());
        yield return null;
    }

    public void LoadAndSpawnPublic () {
        StartCoroutine(LoadAndSpawn());
    }

    IEnumerator LoadAndSpawn()
    {
        // The parent of uiText serves as the loading screen, so uiText must be assigned and
        // parented.
        downloadingScreen = uiText.transform.parent.gameObject;
        downloadingScreen.SetActive(true);
        while (!Purchaser.initialized)
        {
            yield return new WaitForSeconds(0.3f);
        } 
        bundlesSettings = new string[bundleNames.Length];
        for (int i = 0; i < bundleNames.Length; i++)
        {
            string name = bundleNames[i].Split(' ')[0];
            // Stored values below 100 are overwritten with a default, "111" for tiles_bundle_01
            // and "100" otherwise; values of 100 or more are kept as their string form.
            if (GameData.GetValFromData(name) < 100)
            {
                if (name == "tiles_bundle_01") {
                    GameData.SetDataVal(name, "111");
                    bundlesSettings[i] = "111";
                } else {
                    GameData.SetDataVal(name, "100");
                    bundlesSettings[i] = "100";
                }
            }
            else
            {
                bundlesSettings[i] = GameData.GetValFromData(name).ToString();
            }
        }

        // One progress loop serves every load.
        if (customLoop == null) customLoop = StartCoroutine (CustomLoop ());
        // The version fetch completes before Initialize starts, so bundlesVersionsFromServer is
        // set before AssetBundleManager begins loading.
        yield return GetBundlesVersionFromServer ();
        yield return StartCoroutine(Initialize());
        
        for (int i = 1; i < bundleNames.Length; i++)
        {
            string[] bundleObjectsNames = bundleNames[i].Split(' ');
            // Only entries whose setting is exactly "111" and that list at least one asset are
            // spawned, one asset at a time, each awaited before the next.
            if (bundleObjectsNames.Length > 1 && bundlesSettings[i] == "111") {
                for (int ii = 1; ii < bundleObjectsNames.Length; ii++) {
                    yield return StartCoroutine(InstantiateGameObjectAsync(bundleObjectsNames[0], bundleObjectsNames[ii]));
                }
            }
        }

        downloadingScreen.SetActive(false);
    }
    
    IEnumerator CustomLoop () {
        while (true)
        {
            if (AssetBundleManager.m_DownloadingWWWs.Count > 0)
            {   
                // Only the download under the first key is reported; the key collection is copied
                // to an array on every tick.
                WWW currWWW = AssetBundleManager.m_DownloadingWWWs[AssetBundleManager.m_DownloadingWWWs.Keys.ToArray()[0]];
                float diff = 100 - (currWWW.progress * 100);
                float perSec = (currWWW.progress * 100) - downloadProgressTemp;
                // Remaining percent divided by percent gained since the last tick estimates
                // seconds left: at progress 0.4 after 0.3, diff is 60 and perSec is 10, giving 6,
                // which the Lerp then moves 20% of the way from the previous estimate.
                downloadSpeed = diff / (perSec);
                downloadSpeed = Mathf.Lerp(downloadSpeedTemp, downloadSpeed, 0.2f);
                // A tick with no progress divides by zero, so such results are reset to 0.
                if (float.IsNaN(downloadSpeed) || float.IsInfinity(downloadSpeed)) {
                    downloadSpeed = 0;
                }
                downloadSpeedTemp = downloadSpeed;
                
                downloadProgressTemp = currWWW.progress * 100;
                downLoadProgress = "Downloading " + Mathf.Round(currWWW.progress * 100) + "%...";
                uiText.text = downLoadProgress;
                
            }

            yield return new WaitForSeconds (1f);

        }
    }

    IEnumerator GetBundlesVersionFromServer () {
        WWW www = new WWW(url + "Android/bundlesVersions.txt");
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            bundlesVersionsFromServer = www.text;
            PlayerPrefs.SetString("BundlesVersions", bundlesVersionsFromServer);
            Debug.Log("AssetBundleManager => GetBudlesFromServer = " + bundlesVersionsFromServer);
        } else {
            // On a failed request the value cached by the last successful fetch is used.
            bundlesVersionsFromServer = PlayerPrefs.GetString("BundlesVersions");
        }
    }
    
    void InitializeSourceURL()
    {
        AssetBundleManager.SetSourceAssetBundleURL(url);
    }

    protected IEnumerator Initialize()
    {
        InitializeSourceURL();
        var request = AssetBundleManager.Initialize();
        // AssetBundleManager.Initialize may return null, in which case nothing is awaited.
        if (request != null)
            yield return StartCoroutine(request);
    }

    protected IEnumerator InstantiateGameObjectAsync(string assetBundleName, string assetName)
    {
        // This is simply to get the elapsed time for this phase of AssetLoading.
        float startTime = Time.realtimeSinceStartup;

        // Load asset.
        var request = AssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(GameObject));
        // A null request ends the coroutine without the timing log below.
        if (request == null)
            yield break;
        yield return StartCoroutine(request);

        // Get the asset.
        GameObject prefab = request.GetAsset<GameObject>();

        if (prefab != null)
        {
            // Spawned at -9000 on every axis, away from the playable area.
            Transform go = Instantiate(prefab.transform, Vector3.one * -9000, Quaternion.identity);

            // Only instances with a Tile component are added to the pool.
            if (go != null && go.GetComponent<Tile>() != null) {
                PoolManager.poolTiles.Add(go.GetComponent<Tile>());
            }
        }

        // Calculate and display the elapsed time.
        float elapsedTime = Time.realtimeSinceStartup - startTime;
            // Runs whether or not the prefab was found.
            Debug.Log(assetName + (prefab == null ? " was not" : " was") + " loaded successfully in " + elapsedTime + " seconds");
    }
}
