// Stand-ins for outside code around the engine:
// - UnityEngine.Advertisements, the ad service: no ad network here; it is always ready and an ad that
//   "shows" reports Finished at once, with a log line saying an ad stood in.
// - UnityStandardAssets' Tonemapping, FirstPersonController and MouseLook: plain components holding
//   the fields the scripts set.
// - KGFUtils and KGFUtils.Settings: nothing of them is used; the namespaces only satisfy the usings.
using System;
using UnityEngine;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool IsReady() { return true; }
        public static bool IsReady(string placementId) { return true; }
        public static void Show() { Show(null, null); }
        public static void Show(string placementId, ShowOptions options)
        {
            Debug.Log("Advertisement:Show => an ad stood in (" + (placementId ?? "default") + "), finished");
            if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Finished);
        }
    }
}

namespace UnityStandardAssets.ImageEffects
{
    public class Tonemapping : MonoBehaviour
    {
        public float exposureAdjustment = 1.5f;
    }
}

namespace UnityStandardAssets.Characters.FirstPerson
{
    [Serializable]
    public class MouseLook
    {
        public float XGyroSensitivity = 1f, YGyroSensitivity = 1f;
    }

    public class FirstPersonController : MonoBehaviour
    {
        public MouseLook m_MouseLook = new MouseLook();
    }
}

namespace KGFUtils.Settings
{
    static class Unused { }
}
