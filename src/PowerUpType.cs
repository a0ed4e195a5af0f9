/*
 * Classifies items as smile, shroom, bonus or obstacle, the type each poolable object reports.
 */
using UnityEngine;


public enum PowerUpType
{
    smile, shroom, bonus, obstacle
}
