/*
 * Enumerates the four top-level game states, from gameplay to the start scene.
 */
using UnityEngine;
using UnityEngine.UI;
using KGFUtils;
using KGFUtils.Settings;

public enum GameState
{
    gameplay, pause, death, startScene
}
