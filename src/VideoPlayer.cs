/*
 * Plays a sequence of textures in a RawImage from a coroutine and can grow the image at each step.
 * Once a frame counter passes the sequence length, the size resets to 1000 by 500. Each step lasts
 * Time.fixedDeltaTime times updateWaitTime.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

public class VideoPlayer : MonoBehaviour {

    public Texture2D[] imageSequence = new Texture2D[0];
    public float updateWaitTime = 1f;
    RawImage rawImage;
    int currSequencePos;
    public bool animateImage = true, animateScale;

    int frameCounter;

    // Use this for initialization
    void Start () {
        rawImage = GetComponent<RawImage>();
        // Frames play in name order, whatever order they were assigned in.
        imageSequence = imageSequence.ToList().OrderBy(v => v.name).ToArray();
        StartCoroutine(CustomUpdate());
    }
    private void FixedUpdate()
    {
    }
    IEnumerator CustomUpdate()
    {
        while (true)
        {           

            if (animateImage)
            {
                rawImage.texture = imageSequence[currSequencePos];
                // Values below 1 skip frames: 0.5 advances 2 per step, while 1 or more advances 1.
                currSequencePos += ((int)Mathf.Ceil(1f / updateWaitTime));

                // Wraps to the first frame after the end, even when a skip stepped past the last
                // one.
                if (currSequencePos > imageSequence.Length - 1) currSequencePos = 0;           
            }

            if (animateScale)
            {
                // Width grows by 11 and height by 5.5, each divided by updateWaitTime, at every
                // step, keeping the same 2:1 ratio as the reset size.
                rawImage.rectTransform.sizeDelta = new Vector2(rawImage.rectTransform.sizeDelta.x + 11f / updateWaitTime, rawImage.rectTransform.sizeDelta.y + 5.5f / updateWaitTime);
            }

            frameCounter += ((int)Mathf.Ceil(1f / updateWaitTime));
            // The counter advances like the frame index, so the size resets about once per pass
            // through the sequence.
            if (frameCounter > imageSequence.Length)
            {
                frameCounter = 0;
                rawImage.rectTransform.sizeDelta = new Vector2(1000f, 500f);
            }

            // E.g. with a 0.02 s fixed step and updateWaitTime 1, a step runs every 0.02 s.
            yield return new WaitForSeconds(Time.fixedDeltaTime * updateWaitTime);
        }
    }
}
