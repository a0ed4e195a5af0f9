/*
 * A face sprite that turns toward the camera every physics step. When clicked during gameplay it
 * is collected: particles and a sound play, the shared animation speed moves up or down depending
 * on isPositive, funOMeter rises, and the sprite flies to the player. States go from spawned to
 * active to pooled. Disable runs near the player or two seconds after Collect, and Reset makes the
 * face collectible again.
 */
using UnityEngine;
using System.Collections;

public class Smile : MonoBehaviour {

    Animator animator;
    AudioSource audioSource;
    ParticleSystem particleSystem;
    SpriteRenderer sprite;
    Transform lookTarget;
    BoxCollider collider;
    Transform playerTransform;

    public TileState currState = TileState.spawned;
    public bool isActive = true;
    public bool isPositive = true;

	// Use this for initialization
	void Start () {
        collider = GetComponent<BoxCollider>();
        playerTransform = Player.playerTransform;
        animator = GetComponent<Animator>();
        particleSystem = GetComponentInChildren<ParticleSystem>();
        sprite = GetComponent<SpriteRenderer>();
        // Random blend values give each face a different animation blend. Negative faces get a
        // Negative weight between 0.8 and 1, positive ones get 0.
        animator.SetFloat("Blend", Random.Range(0f, 1f));
        animator.SetFloat("Blend23", Random.Range(0f, 1f));
        animator.SetFloat("Negative", isPositive == true ? 0 : Random.Range(0.8f, 1f));
        // The face turns toward the camera under the CameraParent, not toward the player.
        lookTarget = CameraParent.cameraParentTransform.GetComponentInChildren<Camera>().transform;
    }

    void FixedUpdate () {

        // This runs before the state check, so every face keeps turning whether or not it has been
        // collected.
        transform.LookAt(lookTarget, Vector3.up);

        if (currState != TileState.active) return;
        transform.position = Vector3.Slerp(transform.position, playerTransform.position + Vector3.up * 0.5f, 0.4f);

        if (Vector3.Distance(transform.position, playerTransform.position + Vector3.up * 0.5f) < 0.4f)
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
        sprite.enabled = true;
        isActive = true;
        collider.enabled = true;
        currState = TileState.spawned;
    }
    public void Collect()
    {
        particleSystem.Emit(10);
        playerTransform = Player.playerTransform;
        currState = TileState.active;
        StartCoroutine(AnimTimer());
        isActive = false;
        if (audioSource == null) audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.spatialBlend = 1;
        audioSource.minDistance = 3f;
        audioSource.maxDistance = 5f;
        audioSource.priority = 254;
        if (audioSource != null)
        {
            audioSource.PlayOneShot(SoundManager.GetRandomAudioClipFromArray(SoundManager.smilesSounds));
        }

        // The step is 0.06, signed by isPositive and scaled by 0.5 above 1.5, by 4 below 0.6, and
        // by 1 otherwise, then clamped to the limits. E.g. speed 1.0 positive gives 1.06; speed
        // 0.5 negative gives 0.5 − 0.24 = 0.26 before the clamp.
        GameManager.animSpeed = Mathf.Clamp(GameManager.animSpeed + 0.06f * (isPositive == true ? 1: -1) * (GameManager.animSpeed > 1.5f ? 0.5f : GameManager.animSpeed < 0.6f ? 4 : 1), GameManager.minAnimSpeed, GameManager.maxAnimSpeed);

        // Counts every collected face, positive or negative.
        GameManager.funOMeter++;
    }
    IEnumerator AnimTimer()
    {
        yield return new WaitForSeconds(2);
        Disable();
    }
    void Disable()
    {
        // A face that was never collected only hides its sprite and keeps its state.
        if (isActive == false)
        {
            
            currState = TileState.pooled;
        }
        sprite.enabled = false;
    }
}
