using UnityEngine;
using System.Collections;

/// <summary>
/// Powerup.
/// </summary>
public class Powerup : MonoBehaviour, IPoolable {

    /// <summary>
    /// powerUpType decides the sound, whether the pickup flies to the player and whether touching
    /// it counts as a collision.
    /// </summary>
    public PowerUpType powerUpType;

    private Animator animator;
    private AudioSource audioSource;
    private ParticleSystem particleSystem;
    /// <summary>
    /// Starts empty so the renderer loops work before Awake fills it.
    /// </summary>
    private MeshRenderer[] meshRenderers = new MeshRenderer[0];
    private SpriteRenderer sprite;
    private Transform lookTarget;
    private BoxCollider collider;

    public TileState currState = TileState.spawned;

    public int addShroomz;
    public int addSmiles;
    public int addLives;
    public int addDifficulty;
    public float addSpeed;

    public PowerUpEffect powerUpEffect;
    private Vector3 colliderStartSize = Vector3.one;

    private Transform playerTransform;

    public bool isActive = true;

    /// <summary>
    /// Awake this instance.
    /// </summary>
    void Awake() {

        meshRenderers = GetComponentsInChildren<MeshRenderer>();

        collider = GetComponentInChildren<BoxCollider>();
        // Stored once so Reset scales from the original size instead of compounding.
        colliderStartSize = collider.size;

        audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.spatialBlend = 1f;//sprick wird im 3D-Raum lokalisiert
        audioSource.minDistance = 3f;
        audioSource.maxDistance = 5f;
        audioSource.priority = 254;//höhere Prioriry springt bei "es sind zu viele Sounds spielen unhörbar", Hintergrundmusik sollte immer aktiv sein!
        particleSystem = GetComponentInChildren<ParticleSystem>();

        sprite = GetComponent<SpriteRenderer>();
        animator = GetComponentInChildren<Animator>();

        // A random blend keeps smile pickups from animating in step.
        if (animator != null && powerUpType == PowerUpType.smile)
            animator.SetFloat("Blend", Random.Range(0f, 1f));
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    IEnumerator Start() {

        // Resumes one frame later.
        yield return 10;
        playerTransform = Player.playerTransform;
    }

    /// <summary>
    /// Fixeds the update.
    /// </summary>
    void FixedUpdate() {

        if (!isActive)
            return;

        if (powerUpType == PowerUpType.smile) {

            lookTarget = CameraParent.camerasRotParent;

            //POWERUP FUN LOOKS TO CAMERAS
            if (lookTarget != null)
                transform.LookAt(lookTarget, Vector3.up);
        }
    }

    public void OnMouseDown() {
        // Tapping collects only during gameplay and only once per activation.
        if (!isActive || GameManager.gameState != GameState.gameplay)
            return;

        Collect();
    }

    /// <summary>
    /// Reset this instance.
    /// </summary>
    public void Reset() {

        if (animator != null)
            animator.enabled = true;

        if (sprite != null)
            sprite.enabled = true;

        isActive = true;

        if (collider != null) {

            if (powerUpType == PowerUpType.shroom) {
                collider.size = colliderStartSize * GameManager.shroomzColliderSizeMult;
            }

            collider.enabled = true;
        }

        currState = TileState.spawned;

        if (animator != null)
            animator.SetBool("Activated", false);


        if (meshRenderers.Length > 0) {
            foreach (MeshRenderer mr in meshRenderers) {
                if (mr != null) mr.enabled = true;
            }
        }
    }

    public void Collect() {

        if (particleSystem != null)
            particleSystem.Emit(10);

        // AnimTimer disables the pickup after 2 s whether or not the flight reached the player.
        currState = TileState.active;
        StartCoroutine(AnimTimer());
        isActive = false;
        
        // smile and any other type use smiles sounds; only shroom uses shroomz sounds.
        audioSource.PlayOneShot(SoundManager.GetRandomAudioClipFromArray(powerUpType == PowerUpType.smile ? SoundManager.smilesSounds : powerUpType == PowerUpType.shroom ? SoundManager.shroomzSounds : SoundManager.smilesSounds));

        // The gain is ×0.7 above 1.1, ×2.5 below 0.9, then clamped to [0.7, max]. From 0.8 with
        // addSpeed 0.1: 0.8 + 0.25 = 1.05.
        GameManager.animSpeed = Mathf.Clamp(GameManager.animSpeed + addSpeed * (GameManager.animSpeed > 1.1f ? 0.7f : GameManager.animSpeed < 0.9f ? 2.5f : 1f), 0.7f, GameManager.maxAnimSpeed);
        GameManager.funOMeter += addSmiles * GameManager.smilesPickupCountMult;
        GameManager.currShroomzCount += addShroomz * GameManager.shroomPickupCountMult;
        // Lives stay between 0 and startLives; difficulty between 0 and startDifficulty.
        GameManager.lives = Mathf.Clamp(GameManager.lives + addLives, 0, GameManager.startLives);
        GameManager.currentDifficulty = Mathf.Clamp(GameManager.currentDifficulty + addDifficulty, 0, GameManager.startDifficulty);


        //FIRST STAGE => FLY down to player & disable after flying to him

        //here: only shroomz & smiles fly to dude on collect
        if (powerUpType == PowerUpType.smile || powerUpType == PowerUpType.shroom) {
            StartCoroutine(FlyToPlayer());
        }

        //activate bla effect
        if (powerUpEffect == PowerUpEffect.avoiding) {
            Debug.Log("POwerup=>AutoAvoiding");
            StartCoroutine(Effect_AutoAvoid());
        }

        if (animator != null)
            animator.SetBool("Activated", true);
    }

    public bool PlayerCollision() {

        // Obstacles return true so Player applies the slowdown. Other types are collected once
        // and return false, so no slowdown.
        if (powerUpType == PowerUpType.obstacle)
            return true;

        if (isActive)
            Collect();

        return false;
    }

    private IEnumerator AnimTimer() {
        yield return new WaitForSeconds(2f);
        Disable();
    }

    /// <summary>
    /// Flies to player.
    /// </summary>
    /// <returns>The to player.</returns>
    private IEnumerator FlyToPlayer() {

        playerTransform = Player.playerTransform;

        if (playerTransform == null)
            yield break;

        // Five steps of 40% of the remaining distance leave about 0.6^5 ≈ 8% of it.
        for (int i = 0; i < 5; i++) {

            transform.position = Vector3.Slerp(transform.position, playerTransform.position + Vector3.up * 0.5f, 0.4f);

            //DISABLE!
            if (Vector3.Distance(transform.position, playerTransform.position + Vector3.up * 0.5f) < 0.4f) {
                Disable();
            }
            yield return 2;
        }
    }

    private IEnumerator Effect_AutoAvoid() {

        // A second pickup while the effect runs neither stacks nor extends it.
        if (Player.autoAvoiding) {
            Debug.Log("PowerUp_AutoAvoidAlreadyActive");
            yield break;
        }

        Debug.Log("PowerUp_AutoAvoid => activate!");
        yield return new WaitForSeconds(.3f);


        //auto avoiding on for powerUpDaration secs
        Player.autoAvoiding = true;
        // Overwrites any collision slowdown for the effect's duration; the end sets pace to
        // exactly 1.
        GameManager.animSpeed = GameManager.maxAnimSpeed;

        yield return new WaitForSeconds(GameManager.powerUpDuration);


        //auto avoiding OFF
        Player.autoAvoiding = false;
        GameManager.animSpeed = 1;

        yield return null;
    }

    private void Disable() {

        // Collect clears isActive first, so collected pickups end up pooled.
        if (!isActive)
            currState = TileState.pooled;
            
        if (sprite != null)
            sprite.enabled = false;

        foreach (MeshRenderer mr in meshRenderers) {
            if (mr != null) mr.enabled = false;
        }

        if (animator != null)
            animator.enabled = false;

        isActive = false;
    }

    public void Activate() {
        Reset();
    }

    public void Deactivate() {
        Disable();
    }

    public PowerUpType PowerUpType {
        get {
            return powerUpType;
        }
    }
}
