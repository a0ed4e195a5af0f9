using UnityEngine;

public class ScreenSleep : MonoBehaviour {

    // Use this for initialization
    void Awake () {
        // -1 is SleepTimeout.NeverSleep: the screen stays on.
        Screen.sleepTimeout = -1;
    }
}
