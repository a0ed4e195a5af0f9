using UnityEngine;

/// <summary>
/// The store's component. The scripts make no purchase, so it calls no store; it only reports
/// that it has started.
/// </summary>
public class Purchaser : MonoBehaviour
{
    public static bool initialized = false;

    void Start()
    {
        initialized = true;
    }
}
