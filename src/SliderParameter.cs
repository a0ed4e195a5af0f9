using UnityEngine;

/// <summary>
/// An options slider's script: writes the slider's value into the save under its parameter name.
/// </summary>
public class SliderParameter : MonoBehaviour
{
    public string parameterName = "MusicVolume";

    public void OnValChange(float val)
    {
        GameData.SetDataVal(parameterName, ((int)val).ToString());
    }
}
