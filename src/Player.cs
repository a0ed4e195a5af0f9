/*
 * Keeps a character on the current tile's camera-animation target, drives its animator speed from
 * how far that target moves, and casts rays ahead every physics step to choose between jumping,
 * sidestepping or taking a collision. Static fields expose the animator, transform, speed and
 * horizontal offset, so other classes and the static Jump and Avoid methods share this instance's
 * state. Awake fills those fields and subscribes to camera-animation events, which OnDestroy
 * removes. Whether a hit slows the game is decided through Powerup.PlayerCollision, and outcomes
 * are announced through two static events.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class Player : MonoBehaviour {

    /// <summary>
    /// Set in Awake; Jump, Avoid and PlayerCollision all use it, so they need Awake to have run
    /// first.
    /// </summary>
    public static Animator animator;
    public static float speed;
    public float animSpeed = 0;

    public static bool autoAvoiding = false;
    private float avoidAnimTimer = 0f;

    /// <summary>
    /// Length of each obstacle ray in world units.
    /// </summary>
    public float collisionDetectionDistance = 1f;
    /// <summary>
    /// ~0 sets every bit, so by default the rays hit all layers.
    /// </summary>
    public LayerMask mask = ~0;

    public static Transform playerTransform;
    public static SkinnedMeshRenderer playerSkinnedMesh;
    private Transform followTarget;
    private Transform lastColliderTransform;
    private RaycastHit hit;
    private Vector3 rayOrigin;
    private Quaternion rot;
    private float avoidTimerModifier = 1f;

    public static PlayerState playerState = PlayerState.running;

    private Vector3 followTargetTempPosition;
    /// <summary>
    /// Sideways offset from the follow target, clamped to -1..1 each physics step; it is scaled by
    /// 0.7, so the player sits at most 0.7 units off the target's right axis.
    /// </summary>
    public static float horizontalShift = -0.3f;

    public static AudioSource audioSource;

    /// <summary>
    /// Awake this instance.
    /// </summary>
    void Awake() {

        playerSkinnedMesh = GetComponentInChildren<SkinnedMeshRenderer>();
        playerTransform = transform;
        animator = GetComponentInChildren<Animator>();
        animator.applyRootMotion = false;
        audioSource = GetComponent<AudioSource>();

        CameraAnimation.AnimationLoopStartEvent += TileAnimationLoopStarted;
        CameraAnimation.AnimationEndEvent += TileAnimationEnd;
    }

    void OnDestroy() {
        CameraAnimation.AnimationLoopStartEvent -= TileAnimationLoopStarted;
        CameraAnimation.AnimationEndEvent -= TileAnimationEnd;
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    IEnumerator Start() {
        // Unity treats a yielded int as a one-frame wait, so this waits a single frame, not three.
        yield return 3; //wait for tile = first tile => more convenient! 

        if (AnimationManager.currTile == null || AnimationManager.currTile.cameraAnimation.playerTr == null)
            yield break;

        followTarget = AnimationManager.currTile.cameraAnimation.playerTr;
        // Seeds the previous position so CalcSpeed measures movement from here.
        followTargetTempPosition = followTarget.position;
        transform.position = followTarget.position;
    }


    /// <summary>
    /// Fixeds the update.
    /// </summary>
    void FixedUpdate() {

        if (AnimationManager.currTile == null || AnimationManager.currTile.cameraAnimation.playerTr == null)
            return;

        followTarget = AnimationManager.currTile.cameraAnimation.playerTr;

        // Adds a fifth of the animator's HorizontalShift curve per step, e.g. a curve value of 0.5
        // moves the shift by 0.1.
        horizontalShift = Mathf.Clamp(horizontalShift + (animator.GetFloat("HorizontalShift") / 5f), -1f, 1);
        // Closes 30% of the remaining gap each step, smoothing the move toward the offset target
        // point.
        transform.position = Vector3.Lerp(transform.position, followTarget.position + followTarget.right * horizontalShift * 0.7f, 0.3f);

        // Mirrors the target's yaw about the tile's yaw: y = 2·tileY − targetY, so tile 90° and
        // target 100° give 80°.
        var followRot = Quaternion.Euler(followTarget.eulerAngles.x, (AnimationManager.currTile.transform.eulerAngles.y + (AnimationManager.currTile.transform.eulerAngles.y - followTarget.eulerAngles.y)), followTarget.eulerAngles.z);

        // A negative x scale marks a mirrored tile, which needs the mirrored yaw instead of the
        // target's own rotation.
        transform.rotation = AnimationManager.currTile.transform.localScale.x > 0 ? followTarget.rotation : followRot;

        //pley anims!
        animator.SetFloat("Speed", speed);

        // The animator received the speed before this update, so it lags CalcSpeed by one step.
        CheckObstacleCollision();
        CalcSpeed();
    }

    private void CalcSpeed() {
        if (GameManager.gameState == GameState.gameplay) {
            // Speed is the distance the target moved since the last step times 3, e.g. 0.1 units
            // gives 0.3.
            speed = Vector3.Distance(followTargetTempPosition, followTarget.position) * 3;
            followTargetTempPosition = followTarget.position;
        } else {
            speed = 1 * 0.2f;//if not playing speed must be reduced BUT not 0, bc of breathing animatin and looks
        }
    }

    /// <summary>
    /// Checks the obstacle collision.
    /// </summary>
    private void CheckObstacleCollision() {

        // Starts at the lower-left ray: 0.1 behind, 0.1 left and 0.24 up from the player's
        // position.
        rayOrigin = transform.position - (transform.forward * 0.1f);
        rayOrigin -= (transform.right * 0.1f);
        rayOrigin += (transform.up * 0.24f);

        // Entry 0 marks a hit in the lower row of rays, entry 1 in the upper row.
        int[] rayCastDetectionList = new int[2];
        Transform sender = transform;
        float senderDist = float.MaxValue;

        // Two rows of three rays: x offsets 0, 0.1, 0.2 from the start, heights 0.24 and 0.78.
        for (int i = 0; i < 2; i++) {

            for (int j = 0; j < 3; j++) {

                if (Physics.Raycast(rayOrigin + (transform.right * 0.1f * j), transform.forward, out hit, collisionDetectionDistance, mask.value)) {
                    rayCastDetectionList[i] = 1;
                    // The last ray that hits wins; with no hit, sender stays the player's own
                    // transform and the count below is 0, so nothing happens.
                    sender = hit.transform.parent;
                    senderDist = Vector3.Distance(hit.point, rayOrigin + (transform.right * 0.1f * j));
                }
                Debug.DrawRay(rayOrigin + (transform.right * 0.1f * j), transform.forward * collisionDetectionDistance, Color.blue, 0.05f);
            }
            rayOrigin += transform.up * 0.54f;//if twiggy => higher collider => two rays more up
        }

        //is a new obstacle
        if (sender != lastColliderTransform) {

            //no new collision while the collision animation is playing
            if (animator.GetCurrentAnimatorStateInfo(0).IsName("Collision Tree"))
                return;

            int obstacleLayerCount = rayCastDetectionList.Count(v => v == 1);


            //one obstacle hit!
            if (obstacleLayerCount == 1) {

                // Lower row only gives 1, upper row only gives -1; Jump uses this to pick a jump
                // variant.
                int dir = rayCastDetectionList[0] == 1 ? 1 : rayCastDetectionList[1] == 1 ? -1 : 0;//decide avoiding direction 

                // A jump counts only if the jump animation is already running or auto-avoid is on;
                // otherwise the obstacle can still hurt.
                if (animator.GetCurrentAnimatorStateInfo(0).IsName("Jump Tree") || autoAvoiding) {

                    Jump(dir);
                    Debug.Log("Player Jumping");
                    lastColliderTransform = sender;

                    if (PlayerAvoidSuccessEvent != null)
                        PlayerAvoidSuccessEvent();

                } else {

                    // Collision waits until the obstacle is under 0.5 away; lastColliderTransform
                    // is not set before that, so the same obstacle is checked again next step.
                    if (senderDist < 0.5f) {
                        PlayerCollision(sender.gameObject);
                        lastColliderTransform = sender;
                    }
                }
            }


            //two sides hit => twiggy tile!!! => avoid!
            if (obstacleLayerCount == 2) {

                // Both rows hit: dodge toward the side opposite the current offset, e.g. shift 0.4
                // gives -1.
                int dir = (horizontalShift > 0) ? -1 : 1;//decide avoiding direction

                if (animator.GetCurrentAnimatorStateInfo(0).IsName("Avoiding Tree") || autoAvoiding) {

                    Avoid(dir);
                    Debug.Log("Player Avoiding");
                    lastColliderTransform = sender;

                    if (PlayerAvoidSuccessEvent != null)
                        PlayerAvoidSuccessEvent();

                } else {

                    if (senderDist < 0.5f) {
                        // Only a collision that actually applied pushes the player half a unit
                        // sideways; the next FixedUpdate clamps the result.
                        if (PlayerCollision(sender.gameObject))
                            horizontalShift += dir / 2f;//shift shift shift => bec we did a collission!

                        lastColliderTransform = sender;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Jump the specified dir.
    /// </summary>
    /// <param name="dir">Dir.</param>
    public static void Jump(int dir) {

        // Integer Random.Range excludes its maximum: 0–5 for a positive dir, 6–8 otherwise.
        float jumpRandomNumber = dir > 0 ? Random.Range(0, 6) : Random.Range(6, 9);

        if (animator.GetCurrentAnimatorStateInfo(0).IsName("Jump Tree")) {

            // An ongoing jump restarts with a new variant only after 30% of its clip; earlier
            // calls are ignored.
            if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.3f)
            {
                animator.SetFloat("JumpRandomNumber", jumpRandomNumber);
                animator.Play(animator.GetCurrentAnimatorStateInfo(0).fullPathHash, 0, 0f);
            }

            return;
        }

        // Clearing both triggers first stops a stale Jump or Avoid from firing after this one.
        animator.ResetTrigger("Jump");
        animator.ResetTrigger("Avoid");
        animator.SetTrigger("Jump");
        animator.SetFloat("JumpRandomNumber", jumpRandomNumber);
    }

    /// <summary>
    /// Avoid the specified dir.
    /// </summary>
    /// <param name="dir">Dir.</param>
    public static void Avoid(int dir) {

        // Scales the direction by 1 or 2, giving ±1 or ±2.
        dir = dir * Random.Range(1, 3);

        // A running avoid restarts after 30% of its clip; otherwise the trigger starts one.
        if (animator.GetCurrentAnimatorStateInfo(0).IsName("Avoiding Tree") && animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.3f)
        {
            animator.SetFloat("AvoidDirection", dir);
            animator.Play(animator.GetCurrentAnimatorStateInfo(0).fullPathHash, 0, 0f);
            return;
        }

        animator.ResetTrigger("Avoid");
        animator.SetTrigger("Avoid");
        animator.SetFloat("AvoidDirection", dir);
    }

    /// <summary>
    /// Players the collision.
    /// </summary>
    /// <param name="collObj">Coll Object.</param>
    private bool PlayerCollision(GameObject collObj) {

        Debug.Log("Player Collision");

        // Without a Powerup component the collision always applies.
        var puComponent = collObj.GetComponent<Powerup>();
        bool resetAfterCollision = true;

        if (puComponent != null) {
            resetAfterCollision = puComponent.PlayerCollision(); //let the pu decide itself if we wanna disable it now, or if the tile will do this automatically!

        }

        if (resetAfterCollision) {
            // Slows the game by dividing by 1.35, e.g. 1.0 becomes about 0.74; at speeds below 0.3
            // it is left unchanged.
            GameManager.animSpeed /= (GameManager.animSpeed < 0.3f) ? 1f : 1.35f;

            Player.animator.ResetTrigger("Collision");
            Player.animator.SetTrigger("Collision");

            if (PlayerCollisionEvent != null)
                PlayerCollisionEvent();

            return true;
        }

        return false;
    }


    private void PlayerBreathSounds() {
        // Plays the last clip in the array, and only when nothing is already playing on this
        // source.
        if (SoundManager.playerSounds.Length > 0 && !audioSource.isPlaying)//PLAY RANDOM PLAYER SOUNDS!
            audioSource.PlayOneShot(SoundManager.playerSounds[SoundManager.playerSounds.Length - 1], 1f);
    }


    public delegate void PlayerEventsContainer();
    /// <summary>
    /// Raised whenever a collision applies its slowdown.
    /// </summary>
    public static event PlayerEventsContainer PlayerCollisionEvent;
    /// <summary>
    /// Raised on each successful jump or sidestep, including automatic ones.
    /// </summary>
    public static event PlayerEventsContainer PlayerAvoidSuccessEvent;

    /// <summary>
    /// Runs at the start of each camera-animation loop, via the subscription made in Awake.
    /// </summary>
    private void TileAnimationLoopStarted() {
        PlayerBreathSounds();
    }

    private void TileAnimationEnd(Vector3 pos, int nextTileDirCode = -1) {
      
    }
}
