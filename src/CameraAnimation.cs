/*
 * Plays a tile's pre-rendered camera sequence. Each physics step while animating, it turns the
 * Animator's normalized time into a frame index and shows that texture on the shared RawImage. It
 * moves the camera parent to the animated camera, mirrored for tiles with negative x scale, and
 * sets the speed of every animator on the current tile. During the loop window, a chosen move
 * direction jumps all animators to that direction's frame. AnimationEnd commits the direction and
 * raises AnimationEndEvent, which AnimationManager handles to swap tiles.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class CameraAnimation : MonoBehaviour {

    public CurrCameraState currCameraState;

    private Transform cameraFolder;
    private Transform cameraParentRot;
    private Transform playerFolder;
    public Transform camera;
    public Transform playerTr;
    public Transform cameraTarget;

    private Animator animator;
    private float animTime;

    /// <summary>
    /// Holds the last normalized time read in FixedUpdate.
    /// </summary>
    private float fixedTimeTemp = float.MaxValue;
    private float fixedTimeTempShift;

    public float currAnimSpeed = 1;
    public float animSpeedMult = 1;

    private RawImage bakedCameraUiImage;

    private Tile currTile;
    Quaternion mirroredRot;

    /// <summary>
    /// Static, so every instance shares the last frame index shown.
    /// </summary>
    public static int currFrame = 0;

    public delegate void AnimationEventsContainer(Vector3 oldPos, int nextTileDirCode = -1);
    public static event AnimationEventsContainer AnimationEndEvent;

    [Header("Event Timings")]
    public float loopStartFrame = float.MaxValue, loopEndFrame = float.MaxValue,
        moveForwardFrame = float.MaxValue, moveLeftFrame = float.MaxValue, moveRightFrame = float.MaxValue;


    [Header("Anim Frames")]
    public bool sortFramesByName = true;
    public Texture2D[] framesSeqs = new Texture2D[0];

    public delegate void AnimationLoopStartContainer();
    public static event AnimationLoopStartContainer AnimationLoopStartEvent;

    void Start () {
        animator = GetComponent<Animator>();
        animator.updateMode = AnimatorUpdateMode.AnimatePhysics;

        bakedCameraUiImage = BakedCameraCanvas.bakedImageRawImageStatic;

        cameraFolder = CameraParent.cameraParentTransform;
        cameraParentRot = CameraParent.camerasRotParent;
        playerFolder = Player.playerTransform;

        // Name order fixes the index-to-texture mapping, so frame files must sort in playback
        // order.
        if (sortFramesByName)
            framesSeqs = framesSeqs.ToList().OrderBy(v => v.name).ToArray();

    }

    /// <summary>
    /// Static cache of the last scale applied, so the RawImage is only rescaled when the current
    /// tile's scale changes.
    /// </summary>
    static Vector3 currTileScaleTemp = Vector3.zero;

    void FixedUpdate () {

        if (currCameraState != CurrCameraState.animating) return;

        // The "Default" state is treated as not playing, so nothing is shown.
        if (animator.GetCurrentAnimatorStateInfo(0).IsName("Default")) return;

        currTile = AnimationManager.currTile;

        fixedTimeTemp = animator.GetCurrentAnimatorStateInfo(0).normalizedTime;

        // Example: normalizedTime 0.5 with 120 frames gives frame 60. The clamp keeps a time of 1
        // or more on the last index, 119.
        currFrame = (int)Mathf.Clamp(fixedTimeTemp * framesSeqs.Length, 0, framesSeqs.Length - 1);

        bakedCameraUiImage.texture = framesSeqs[currFrame];

        if (currTile.transform.localScale != currTileScaleTemp)
        {
            // Copies the tile's x sign to the image, so a mirrored tile shows its frames flipped
            // horizontally.
            bakedCameraUiImage.rectTransform.localScale = new Vector3(currTile.transform.localScale.x, 1, 1);
            currTileScaleTemp = currTile.transform.localScale;
        }

        // Reflects the camera's yaw about the tile's yaw. With the tile at 90 and the camera at
        // 100, the mirrored yaw is 80.
        mirroredRot = Quaternion.Euler(camera.eulerAngles.x, 
                                      currTile.transform.eulerAngles.y + (currTile.transform.eulerAngles.y - camera.eulerAngles.y), 
                                      camera.eulerAngles.z);

        cameraFolder.position = camera.position;
        cameraFolder.rotation = currTile.transform.localScale.x > 0 ? camera.rotation : mirroredRot;

        if (ControlInputs.currMoveDirection != MoveDirection.notChused)
        {
            // With the loop at 40 to 80, jumps happen on frames 41 through 80.
            if(currFrame < loopEndFrame +1 && currFrame > loopStartFrame)
            {
                float jumpFrame = ControlInputs.currMoveDirection == MoveDirection.forward ?
                    moveForwardFrame :
                    ControlInputs.currMoveDirection == MoveDirection.left ?
                    moveLeftFrame :
                    ControlInputs.currMoveDirection == MoveDirection.right ?
                    moveRightFrame :
                    loopEndFrame;

                // Turns a frame number into normalized time. Frame 60 in a 121-frame sequence
                // gives 0.5.
                jumpFrame /= framesSeqs.Length - 1;

                foreach (Animator anim in AnimationManager.currTile.animators)
                {
                    // Every tile animator restarts its current layer-0 state at the same time, so
                    // they stay in step.
                    anim.Play(anim.GetCurrentAnimatorStateInfo(0).fullPathHash, 0, jumpFrame);
                }

                Player.playerState = PlayerState.running;
            }          
        }

        foreach (Animator anim in AnimationManager.currTile.animators)
        {
            // Set on every step, so a speed of 0 from AnimationManager pauses the tile at once.
            anim.speed = currAnimSpeed * animSpeedMult;
        }
    }

    public void AnimStartEnded()
    {
    }

    public void AnimStartEvent()
    {
    }

    public void LoopStart()
    {
        Debug.Log("LoopStart Frame = " + loopStartFrame);
        // Looking state lets an upward swipe in ControlInputs commit a direction.
        Player.playerState = PlayerState.looking;

        if(AnimationLoopStartEvent != null)
        {
            AnimationLoopStartEvent();
        }
    }

    public void LoopEnd(float loopStartFrameParam)
    {
        Debug.Log("LoopEnd ");

        // A second call within 0.2 seconds is ignored, so the loop jumps back only once.
        if (loopEndTimer)
        {
            Debug.Log("LoopEndTimer");
            return;
        }

        StartCoroutine(LoopEndTimerCoroutine());

        if(GetComponent<StartSceneAnimHelper>() != null)
        {
            // Start-scene tiles loop from a random start frame in place of the one passed in.
            loopStartFrameParam = GetComponent<StartSceneAnimHelper>().GetRandomLoopStartFrame();
        }

        foreach (Animator anim in AnimationManager.currTile.animators)
        {
            // Sends all animators back to the loop start as normalized time.
            anim.Play(anim.GetCurrentAnimatorStateInfo(0).fullPathHash, 0, loopStartFrameParam / (framesSeqs.Length - 1));
        }

        // Each completed loop gives back one life, capped at startLives, and resets the speed to
        // 1.
        if(GameManager.lives < GameManager.startLives)
            GameManager.lives++;

        GameManager.animSpeed = 1;
    }

    bool loopEndTimer = false;
    /// <summary>
    /// Holds the flag for 0.2 seconds; a call made while it is set does nothing.
    /// </summary>
    IEnumerator LoopEndTimerCoroutine()
    {
        if(!loopEndTimer)
        {
            loopEndTimer = true;
            yield return new WaitForSeconds(.2f);
            loopEndTimer = false;
        }
        yield return null;
    }

    /// <summary>
    /// nextTileDirCode - code for the next tile direction,
    /// -1 = need input
    /// default = -1
    /// </summary>
    public void AnimationEnd(int nextTileDirCode = -1)
    {
        int currTileDir = AnimationManager.currTile.directionCode;

        // A tile with one of the three codes forces its direction. 1010, 11 and 110 map to
        // dirCodeN 0, 1 and 2. For example, code 11 gives 1, which SpawnNextTile places to the
        // right. A forced code on any other tile maps to 0.
        if ( (currTileDir == 1010 || currTileDir == 11 || currTileDir == 110) || nextTileDirCode > -1)
        {
            ControlInputs.dirCodeN = (currTileDir == 1010) ? 0 : (currTileDir == 11) ? 1 : (currTileDir == 110) ? 2 : 0;
            ControlInputs.SetMoveDirection();
        }

        if (AnimationEndEvent != null)
        {
            if (nextTileDirCode > -1)
            {
                // With a code, AnimationManager spawns that tile. With -1 it picks at random, and
                // the player goes back to running.
                AnimationEndEvent(transform.root.position, nextTileDirCode);
            }
            else
            {
                AnimationEndEvent(transform.root.position, -1);

                Player.playerState = PlayerState.running;

            }
        }

        // Clears the flag that StartAnimation set, so this animator stops before the tile is
        // reused.
        animator.SetBool("Animating", false);

    }

    public void LookDirection(int code)
    {
        // Stores the pending direction without committing it; SetMoveDirection commits it later.
        ControlInputs.dirCodeN = code;
        Player.playerState = PlayerState.looking;
    }
}
