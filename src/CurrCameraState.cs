/*
 * Lists the camera states: waiting, animating, or pool.
 */
using UnityEngine;

public enum CurrCameraState
{
    waiting, animating, pool
}
