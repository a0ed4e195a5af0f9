/*
 * Plays one random footstep clip each time the object drops below a height of 0.1, then re-arms
 * once it rises above 0.19. The gap between the two heights stops small jitter from replaying the
 * sound. The first three clips also fire a short particle burst.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerFootSounds : MonoBehaviour
{
    private AudioSource audioSource;

    private ParticleSystem particleSystem;

    private void Awake()
    {
        particleSystem = GetComponentInChildren<ParticleSystem>();

        audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.loop = false;
        audioSource.playOnAwake = false;
        // Full 3D blend, so volume and panning follow the foot's position.
        audioSource.spatialBlend = 1;
        audioSource.spatialize = true;
    }

    bool played;
    private void FixedUpdate()
    {
        if(transform.position.y < .1f && !played)
        {
            int n = Random.Range(0, SoundManager.playerFootsteps.Length);
            audioSource.PlayOneShot(SoundManager.playerFootsteps[n]);
            
            // Only clips at index 0 to 2 get particles.
            if(n < 3)
            {
                StartCoroutine(EmissionAnimation());
            }

            played = true;
        }

        if(transform.position.y > .19f)
        {
            played = false;
        }
    }

    IEnumerator EmissionAnimation()
    {
        // Five frames of 5 particles each, 25 in all.
        for (int i = 0; i < 5; i++)
        {
            particleSystem.Emit(5);
            yield return null;
        }
        
        yield return null;
    }

}
