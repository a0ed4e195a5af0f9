// Stand-in for AssetBundles.AssetBundleManager, the bundle loader with the game's bundle server
// behind it. The server is a folder that the URL points at (file:// on this machine): a bundle is
// downloaded with WWW from URL + "Android/" + its name and is held in m_DownloadingWWWs while it
// loads. The engine's bundle format is not rebuilt: a bundle's objects are the prefabs the host
// registers under its name. A bundle file that is not there gives no asset.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AssetBundles
{
    public abstract class AssetBundleLoadOperation : IEnumerator
    {
        public object Current { get { return null; } }
        public bool MoveNext() { return !IsDone(); }
        public void Reset() { }
        public abstract bool IsDone();
    }

    public class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
    {
        readonly string bundleName, assetName;
        readonly Type type;
        internal AssetBundleLoadAssetOperation(string bundleName, string assetName, Type type)
        {
            this.bundleName = bundleName;
            this.assetName = assetName;
            this.type = type;
        }

        public override bool IsDone() { return AssetBundleManager.Loaded(bundleName); }

        public T GetAsset<T>() where T : UnityEngine.Object
        {
            if (!AssetBundleManager.downloaded.Contains(bundleName)) return null;
            AssetBundleManager.prefabs.TryGetValue(bundleName + "/" + assetName, out GameObject prefab);
            return type.IsInstanceOfType(prefab) ? prefab as T : null;
        }
    }

    public class AssetBundleManager
    {
        public static Dictionary<string, WWW> m_DownloadingWWWs = new Dictionary<string, WWW>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        internal static readonly HashSet<string> downloaded = new HashSet<string>();
        static string baseUrl = "";

        /// <summary>The host names a bundle's objects: its prefabs, found by bundle and asset name.</summary>
        public static void RegisterPrefab(string bundleName, GameObject prefab) { prefabs[bundleName + "/" + prefab.name] = prefab; }

        public static void SetSourceAssetBundleURL(string url) { baseUrl = url; }

        /// <summary>No manifest is kept here: nothing to wait for.</summary>
        public static AssetBundleLoadOperation Initialize() { return null; }

        public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, Type type)
        {
            if (!downloaded.Contains(assetBundleName) && !m_DownloadingWWWs.ContainsKey(assetBundleName))
                m_DownloadingWWWs[assetBundleName] = new WWW(baseUrl + "Android/" + assetBundleName);
            return new AssetBundleLoadAssetOperation(assetBundleName, assetName, type);
        }

        /// <summary>True once the bundle's download has ended; a failed one is dropped so a later load tries again.</summary>
        internal static bool Loaded(string bundleName)
        {
            if (!m_DownloadingWWWs.TryGetValue(bundleName, out WWW www)) return true;
            if (!www.isDone) return false;
            m_DownloadingWWWs.Remove(bundleName);
            if (string.IsNullOrEmpty(www.error)) downloaded.Add(bundleName);
            else Debug.LogWarning("AssetBundleManager => " + www.error);
            return true;
        }
    }
}
