/*
 * Declares tile states (pooled, spawned, active) and two floor themes.
 */
using UnityEngine;

public enum TileState
{
    pooled, spawned, active
}

public enum TileTheme
{
    floor1, floor2
}
