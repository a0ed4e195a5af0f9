using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Publishes this object's Image through a static field so other code can reach it without a
/// reference.
/// </summary>
public class PrerenderedBackImage : MonoBehaviour
{
    static Image backRenderImage = null;
    // Start is called before the first frame update
    void Start()
    {
        backRenderImage = GetComponent<Image>();
    }

    /// <summary>
    /// Returns null until some instance has run Start; with several instances the last one to start
    /// wins.
    /// </summary>
    public static Image GetImageComponent()
    {
        return backRenderImage;
    }
}
