/*
 * Declares player states and move directions; notChused is -1 so that forward is zero.
 */
using UnityEngine;

public enum PlayerState
{ 
    empty, running, jumping, sliding, collision, looking, limb , dead
}

public enum MoveDirection
{
    notChused = -1, forward, left, right, up, down
}
