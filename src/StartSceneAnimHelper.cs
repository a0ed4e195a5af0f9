/*
 * Holds a start frame and a set of possible loop start frames for an animation.
 */
using UnityEngine;

public class StartSceneAnimHelper : MonoBehaviour {

    public float startFrame;
    public float[] randomLoopStartFrames = new float[0];

    public float GetRandomLoopStartFrame()
    {
        // With no frames listed it returns 0; otherwise it returns one entry picked at random.
        if (randomLoopStartFrames.Length == 0) return 0;
        return randomLoopStartFrames[Random.Range(0, randomLoopStartFrames.Length)];
    }
}
