/*
 * On a Tile, shows only the scene character whose index matches CharactersPrefabs.currCharacterN.
 * Start hides every character and starts a loop. The loop waits until AnimationManager has a
 * current tile. Then, every half second while this tile is active, it re-selects the character and
 * calls the tile's StartAnimation.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class StartScene_CharacterSwitcher : MonoBehaviour {

    public Transform[] characters = new Transform[0];

    Tile currTile;

    /// <summary>
    /// Holds the last character number applied. It starts at int.MaxValue, so no real index matches
    /// it at first.
    /// </summary>
    static int currCharacterNTemp = int.MaxValue;
    public static int updateCounter = 2;

    // Use this for initialization
    void Start()
    {
        currTile = GetComponent<Tile>();

        // Characters are matched by index to the game's character prefabs, so the two counts must
        // agree.
        if (characters.Length != CharactersPrefabs.characterPrefabs.Length)
        {
            Debug.LogError("Count of in scene characters is not equal to ingame characters count");
            Destroy(this);
        }

        for (int i = 0; i < characters.Length; i++)
        {
            if(characters[i] != null) characters[i].gameObject.SetActive(false);
        }
        StartCoroutine(Loop());
    }
    void FixedUpdate()
    {
        if (CharactersPrefabs.currCharacterN != currCharacterNTemp)
        {    
        }


        }
    IEnumerator Loop()
    {
        while (AnimationManager.currTile == null)
        {
            // Yielding a number waits only a single frame.
            yield return 2;
        }
        while (true)
        {
            if (currTile.currTileState == TileState.active)
            {
                for (int i = 0; i < characters.Length; i++)
                {
                    if (characters[i] != null)
                        characters[i].gameObject.SetActive(currTile.currTileState == TileState.active && i == CharactersPrefabs.currCharacterN);
                }
                currCharacterNTemp = CharactersPrefabs.currCharacterN;      
                // StartAnimation is called again on every half-second pass while the tile stays
                // active.
                currTile.StartAnimation();
            }

            yield return new WaitForSeconds(0.5f);
        }
    }
}
