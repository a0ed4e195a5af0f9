using UnityEngine;

/// <summary>
/// Holds the cameras it switches; Trigger(n) turns camera n on and the others off.
/// </summary>
public class CamSwitcher : MonoBehaviour
{
    public Camera[] cameras = new Camera[0];

    public void Trigger(int numb)
    {
        Debug.Log("CamSwitcher:Trigger => camera " + numb);
        for (int i = 0; i < cameras.Length; i++)
        {
            cameras[i].enabled = (i == numb);
        }
    }
}
