/*
 * Lists the start menu's screens, from mainMenu through scenes.
 */
using UnityEngine;
using UnityEngine.UI;

public enum StartMenuState
{
    mainMenu, options, howTo, about, skills, characters, shop, scenes
}
