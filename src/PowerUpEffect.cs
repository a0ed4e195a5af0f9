/*
 * Names the power-up effects: empty or avoiding.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public enum PowerUpEffect
{
    empty, avoiding
}
