/*
 * Holds the character prefabs in a static array filled in Awake and swaps the model on the start
 * tile: ChangePlayer steps the chosen index with wraparound, replaces the current model at the
 * tile's player point and bumps the switcher's counter.
 */
using UnityEngine;

[System.Serializable]
public class Character
{
	public string name = "name";
	public string[] descriptions = new string[]{ "full name /nFull description", "имя /nполное описание"};
	public int startLives = 5;
}

public class CharactersPrefabs : MonoBehaviour
{
	public Transform[] characterPrefabsPublic = new Transform[0];
	public static int currCharacterN = 0;
	public static Transform currPlayerTransf;
	public static Transform[] characterPrefabs = new Transform[0];

	void Awake()
	{
		characterPrefabs = characterPrefabsPublic;
		characterPrefabsPublic = new Transform[0];
	}

	void Start()
	{
		
	}

	public static void ChangePlayer(int number = 0)
	{
		Debug.Log("CharacterPrefabs:ChangePlayer");

		// Without a current tile nothing changes: the old model stays and the index keeps its
		// value.
		if (AnimationManager.currTile == null)
		{
			Debug.Log("CracterPrefabs:ChangePlayer => currTile == null");
			return;
		}
			
		Tile ConectedTile = AnimationManager.currTile;
		if (currPlayerTransf != null)
		{
			Destroy(currPlayerTransf.gameObject);
		}
		currCharacterN += number;
		// With three prefabs, index 2 plus 1 wraps to 0, and index 0 minus 1 wraps to 2.
		if (currCharacterN > (characterPrefabs.Length - 1))
		{
			currCharacterN = 0;
		}
		if (currCharacterN < 0)
		{
			currCharacterN = (characterPrefabs.Length - 1);
		}
		Transform currPlayerT = Instantiate(characterPrefabs[currCharacterN], Vector3.zero, Quaternion.identity);
		if (currPlayerT != null)
		{
			currPlayerT.position = ConectedTile.cameraAnimation.playerTr.position;
			currPlayerT.rotation = ConectedTile.cameraAnimation.playerTr.rotation;
			currPlayerTransf = currPlayerT;
		}
		StartScene_CharacterSwitcher.updateCounter++;
	}
}
