/*
 * Runs the chain of tiles the camera travels through. A frame after start it takes the direction-0
 * tile from the pool as the active tile. Each time CameraAnimation raises AnimationEndEvent, it
 * spawns the next tile beside the current one, makes it the active tile, fills it with items and
 * sends the previous tile back to the pool. The next tile's direction code is random and differs
 * from the current one, unless the event passes its own code. Its placement follows
 * ControlInputs.currMoveDirection, and rotShift piles up the turns so later tiles keep the
 * heading.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimationManager : MonoBehaviour
{
    /// <summary>
    /// Written by SpawnNextTile and picked up by OnAnimationEnd as the new current tile.
    /// </summary>
    private Tile nextTile;
    private Tile lastTile;
    /// <summary>
    /// Running heading of the path, turned by each left or right spawn.
    /// </summary>
    private Quaternion rotShift = Quaternion.identity;
    /// <summary>
    /// Static so CameraAnimation can reach the active tile without holding a reference.
    /// </summary>
    public static Tile currTile;

    /// <summary>
    /// The direction codes a new tile can get; SpawnTile matches them against Tile.directionCode.
    /// </summary>
    int[] dirArray = new int[] { 1010, 11, 110 };

    private void Awake()
    {
        // The event is static, so OnDestroy removes this handler again; otherwise the event would
        // still call a destroyed manager.
        CameraAnimation.AnimationEndEvent += OnAnimationEnd;
    }

    private IEnumerator Start()
    {
        // Yielding a number only waits one frame. The spawn needs the tiles that PoolManager.Awake
        // put in poolTiles. SpawnTile puts a code-0 tile at the origin with identity rotation,
        // whatever position and rotation are passed.
        yield return 3;
        currTile = PoolManager.SpawnTile(Vector3.zero, rotShift, 0, TileTheme.floor1, true);

        yield return 2;

        CharactersPrefabs.ChangePlayer(0);

    }

    private void OnDestroy()
    {
        CameraAnimation.AnimationEndEvent -= OnAnimationEnd;
    }

    private void FixedUpdate()
    {
        
        // Speed is 0 while paused, or in the start scene on any menu but the main one. Otherwise
        // it is GameManager.animSpeed; CameraAnimation copies it to the tile's animators.
        if (currTile != null)
            currTile.cameraAnimation.currAnimSpeed = (GameManager.gameState == GameState.pause) ? 0 : (
                GameManager.gameState == GameState.startScene && GameGUI.startMenuState != StartMenuState.mainMenu) ? 0 : GameManager.animSpeed ;
    }

    public void OnAnimationEnd(Vector3 oldPos, int customNextTileDirCode = -1)
    {

        // The loop runs at least once, because currDir starts equal to the tile's code, and it
        // repeats until the pick differs. From a code-0 tile, one pick is enough.
        int currDir = currTile.directionCode;
        while (currTile.directionCode == currDir)
        {
            currDir = dirArray[UnityEngine.Random.Range(0, dirArray.Length)];
        }

        // On failure currTile stays as it was, so the camera keeps the old tile.
        if (!SpawnNextTile(customNextTileDirCode > -1? customNextTileDirCode : currDir))
        {
            Debug.LogWarning("!!!AnimationManager => OnAnimationEnd : spawning error, code = " + customNextTileDirCode +" "+ currDir);
            return;
        }

        // Swapped only after a successful spawn.
        lastTile = currTile;
        currTile = nextTile;

        currTile.cameraAnimation.currCameraState = CurrCameraState.animating;
        currTile.StartAnimation();

        currTile.currTileState = TileState.active;

        if (currTile.spawner != null)
        {
            // Percent chances grow with difficulty: at difficulty 5 the obstacle chance is 15. The
            // power-up chance is cut to an int.
            currTile.spawner.Spawn(GameManager.spawnerObstaclesCount,
                GameManager.currentDifficulty * 3,
                GameManager.currentDifficulty * GameManager.shroomzSpawnChanceDifficultyMult,
                (int)(GameManager.currentDifficulty * GameManager.powerUpSpwnChanceDifficultyMult));
        }

        // Clears the chosen direction so the next tile needs fresh input.
        ControlInputs.ResetDirection();

        if(lastTile != null)
        {
            PoolManager.ReturnTileToPool(lastTile);

        }

        // A tile with negative x scale is shown mirrored, so the player's sideways shift is
        // flipped to match.
        if(lastTile.transform.localScale.x < 0)
        {
            Debug.Log("[AnimationManager]:OnAnimationEnd => inverting player horizontalShift");
            Player.horizontalShift *= -1;
        }
    }

    bool SpawnNextTile(int dir)
    {
        // The move direction picks which side of the current tile the next one goes to.
        int currMoveDir = (int)ControlInputs.currMoveDirection;

        // 0 = forwards, 1 = right, 2 = left

        if (currMoveDir == 0)
        {
            // Forward: 17.95 along the tile's negative forward axis, raised by heightShift, with
            // the heading kept.
            nextTile = PoolManager.SpawnTile(
            currTile.transform.position - currTile.transform.forward * 17.95f + currTile.transform.up * currTile.heightShift, rotShift,
            dir, TileTheme.floor1, false);
        }

        if (currMoveDir == 1)
        {
            // Right: 17.95 along the tile's right axis, turned -90 degrees about y. The left case
            // mirrors this with +90.
            nextTile = PoolManager.SpawnTile(
            currTile.transform.position + currTile.transform.right * 17.95f + currTile.transform.up * currTile.heightShift, rotShift * Quaternion.Euler(0, -90, 0),
            dir, TileTheme.floor1, false);
        }

        if (currMoveDir == 2)
        {
            nextTile = PoolManager.SpawnTile(
            currTile.transform.position - currTile.transform.right * 17.95f + currTile.transform.up * currTile.heightShift, rotShift * Quaternion.Euler(0, 90,0),
            dir, TileTheme.floor1, false);
        }

        if (currMoveDir > 2 || currMoveDir < 0)
        {
            nextTile = null;
            Debug.LogWarning("SpawnNextTile => nextTile = null -- dir = "+dir);
        }

        // The running rotation turns only when a tile was placed, so a retried spawn keeps its
        // heading.
        if (nextTile == null) return false;

        // Example: two right turns leave rotShift at -180 degrees of yaw, so the next forward tile
        // faces back along the start axis.
        rotShift *= Quaternion.Euler(0, currMoveDir == 1 ? -90 : currMoveDir == 2 ? 90 : 0, 0);


        return true;
    }

    public void AnimationSpeedSlider(float value)
    {
        // Keeps the slider value within GameManager's min and max speed.
        GameManager.animSpeed = Mathf.Clamp(value, GameManager.minAnimSpeed, GameManager.maxAnimSpeed);
    }
}
