/*
 * A pickup that is collected when clicked during gameplay. Collecting adds to the shroom total,
 * plays particles and a sound, and sends the pickup toward the player until it hides. Collect sets
 * the state to active, Disable sets it to pooled, and Reset returns it to spawned so it can be
 * reused. Disable runs when the pickup comes near the player or two seconds after Collect,
 * whichever happens first.
 */
using UnityEngine;
using System.Collections;

public class Shroom : MonoBehaviour {

    AudioSource audioSource;
    ParticleSystem particleSystem;
    BoxCollider collider;
    Transform playerTransform;

    /// <summary>
    /// Only the active state lets FixedUpdate move the pickup.
    /// </summary>
    public TileState currState = TileState.spawned;
    public bool isActive = true;
    public bool isPositive = true;

    void Start () {
        collider = GetComponent<BoxCollider>();
        // The collider is enlarged once, in Start, by a shared multiplier.
        collider.size *= GameManager.shroomzColliderSizeMult;
        playerTransform = Player.playerTransform;
        particleSystem = GetComponentInChildren<ParticleSystem>();
    }

    void FixedUpdate () {

        if (currState != TileState.active) return;
        // Each physics step, Slerp at t 0.4 moves the pickup part of the way toward a point half a
        // unit above the player, so it closes in over a few steps.
        transform.position = Vector3.Slerp(transform.position, playerTransform.position + Vector3.up * 0.5f, 0.4f);

        // Within 0.4 units the pickup hides, but its state becomes pooled only after Collect has
        // cleared isActive.
        if (Vector3.Distance(transform.position , playerTransform.position + Vector3.up * 0.5f) < 0.4f)
        {
            Disable();
        }
    }
    public void OnMouseDown()
    {
        if (!isActive || GameManager.gameState != GameState.gameplay) return;

        Collect();
    }

    public void Reset()
    {
        isActive = true;
        collider.enabled = true;
        currState = TileState.spawned;
        GetComponentInChildren<MeshRenderer>().enabled = true;
    }
    public void Collect()
    {
        Debug.Log("Shroom:Collect");

        GameManager.currShroomzCount++;
        // The player transform is read again here, so the target is the current one and not the
        // one seen in Start.
        playerTransform = Player.playerTransform;
        currState = TileState.active;
        StartCoroutine(AnimTimer());
        collider.enabled = false;
        particleSystem.Emit(10);
        isActive = false;

        //Audio
        if (audioSource == null) audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.spatialBlend = 1;
        audioSource.minDistance = 3f;
        audioSource.maxDistance = 5f;
        audioSource.priority = 254;
        if (audioSource != null)
        {
            // A random pitch between 0.9 and 1.1 varies repeated pickups.
            audioSource.pitch = Random.Range(0.9f, 1.1f);
            audioSource.PlayOneShot(SoundManager.GetRandomAudioClipFromArray(SoundManager.shroomzSounds));
        }
    }
    IEnumerator AnimTimer()
    {
        yield return new WaitForSeconds(2);
        Disable();
    }
    void Disable()
    {
        // A pickup that was never collected only loses its mesh and keeps its state.
        if (isActive == false)
        {
            
            currState = TileState.pooled;
        }

        GetComponentInChildren<MeshRenderer>().enabled = false;
    }
}
