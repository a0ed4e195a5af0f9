/*
 * Shows an averaged frame rate in the Text on this object, switched through OnOff by a Toggle.
 * Start waits half a second, then copies the static isOn into the Toggle and applies it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FPSCounter : MonoBehaviour
{
    /// <summary>
    /// Static, so the on/off choice outlives this component and is restored to the Toggle in Start.
    /// </summary>
    public static bool isOn = false;


    const float fpsMeasurePeriod = 0.5f;
    const string display = "{0} FPS";
    private int m_FpsAccumulator;
    private float m_FpsNextPeriod;
    private int m_CurrentFps;

    Text text;

    public Toggle button;

    IEnumerator Start()
    {
        text = GetComponent<Text>();

        yield return new WaitForSeconds(0.5f);
        m_FpsNextPeriod = Time.realtimeSinceStartup + fpsMeasurePeriod;
        button.isOn = isOn;
        OnOff(isOn);
    }


    private void Update()
    {
        // measure average frames per second

        if (!isOn) return;
        
        m_FpsAccumulator++;
        if (Time.realtimeSinceStartup > m_FpsNextPeriod)
        {
            // Frames counted over a 0.5 s period are scaled to a per-second rate; e.g. 30 frames
            // gives 60 FPS.
            m_CurrentFps = (int)(m_FpsAccumulator / fpsMeasurePeriod);
            m_FpsAccumulator = 0;
            // Moving the deadline forward by one period, instead of setting it from now, keeps the
            // periods back to back.
            m_FpsNextPeriod += fpsMeasurePeriod;
            text.text = string.Format(display, m_CurrentFps);
        }
    }
    public void OnOff(bool val)
    {
        isOn = val;
        // A counter switched on starts a new period from now.
        m_FpsNextPeriod = Time.realtimeSinceStartup + fpsMeasurePeriod;
       
        // Hides the Text while off; Update also stops counting.
        text.enabled = val;
    }
}
