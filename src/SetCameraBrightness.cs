/*
 * Applies the stored exposure to this camera's Tonemapping once at start, then removes itself. A
 * value of zero or less keeps the effect's own exposure.
 */
using UnityEngine;

[RequireComponent (typeof(UnityStandardAssets.ImageEffects.Tonemapping))]
public class SetCameraBrightness : MonoBehaviour {

    // Use this for initialization
    void Start() {
        if (TempData.exposureVal > 0) GetComponent<UnityStandardAssets.ImageEffects.Tonemapping>().exposureAdjustment = TempData.exposureVal;

        Destroy(this);
    }
}
