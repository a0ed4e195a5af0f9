using UnityEngine;

public class ScreenSleep : MonoBehaviour {

    // Use this for initialization
    void Awake () {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }
}
