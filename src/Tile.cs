/*
 * Collects the tile's animators, spawner and camera animation at Awake, and starts or stops every
 * animator together through its Animating flag. PoolManager and AnimationManager use
 * directionCode, heightShift and currTileState to pick and place tiles.
 */
using UnityEngine;

/// <summary>
/// Main script on tile prefab
/// </summary>
public class Tile : MonoBehaviour {

    public TileTheme currTileTheme;
    public TileState currTileState;

    [HideInInspector]
    public CameraAnimation cameraAnimation;
    [HideInInspector]
    public Spawner spawner;

    public Animator[] animators;
    public int directionCode;
    public float heightShift = 0;

    private void Awake()
    {
        animators = GetComponentsInChildren<Animator>();
        spawner = GetComponentInChildren<Spawner>();

        // Stopped at once, so a pooled tile waits idle until StartAnimation.
        StopAnimation();
        cameraAnimation = GetComponentInChildren<CameraAnimation>();
    }

    private void Update()
    {
        
    }

    public void StopAnimation()
    {
        foreach (Animator anim in animators)
            anim.SetBool("Animating", false);
    }

    public void StartAnimation()
    {
        foreach (Animator anim in animators)
            anim.SetBool("Animating", true);
    }
}
