/*
 * Hands the RawImage set in the inspector to a static field, where CameraAnimation.Start reads it.
 */
using UnityEngine;
using UnityEngine.UI;

public class BakedCameraCanvas : MonoBehaviour
{
    public static RawImage bakedImageRawImageStatic;
    public RawImage bakedimageRawImage;

    private void Awake()
    {
        bakedImageRawImageStatic = bakedimageRawImage;
    }
}
