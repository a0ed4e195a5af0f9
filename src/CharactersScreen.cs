/*
 * Drives the character shop window. GameData.charactersShop holds one '1' or '0' per character
 * index, and the price comes from charactersPrices at the same index. Purchase spends funOMeter
 * and marks the index owned. OkButton returns to the character chosen when the window opened if
 * the current one is not owned.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharactersScreen : MonoBehaviour
{
	public Text purchaseButtonText;
	private int lastChosenCharacter;
	public int[] charactersPrices = new int[]{ 0, 10000 , 10000 };
	public Transform[] descriptions = new Transform[3];
	public Animator purchaseButtonAnimator;
	public GameObject okButton;

	void Start()
	{
		
	}

	void OnEnable()
	{
		// Remembered so OkButton can return to it; ChangePlayer(0) respawns the current model
		// without stepping.
		lastChosenCharacter = CharactersPrefabs.currCharacterN;
		CharactersPrefabs.ChangePlayer(0);
		UpdateDescriptions();
	}

	void FixedUpdate()
	{
		
	}

	public void UpdateDescriptions()
	{
		purchaseButtonText.text = ((int.Parse(GameData.charactersShop[CharactersPrefabs.currCharacterN].ToString()) == 1) ? "Purchased" : ("Purchase for " + charactersPrices[CharactersPrefabs.currCharacterN]));
		purchaseButtonAnimator.SetBool("Purchased", (int.Parse(GameData.charactersShop[CharactersPrefabs.currCharacterN].ToString()) == 1));

		for (int i = 0; i < descriptions.Length; i++)
		{
			descriptions[i].gameObject.SetActive((CharactersPrefabs.currCharacterN == i));
		}
	}

	public void Purchase()
	{
		if (int.Parse(GameData.charactersShop[CharactersPrefabs.currCharacterN].ToString()) == 1)
		{
			Debug.Log("CharactersScreen:Purchase => already purchased");
			return;
		}

		if (charactersPrices[CharactersPrefabs.currCharacterN] > GameManager.funOMeter)
		{
			Debug.Log("CharactersScreen:Purchase => not enough money");
			purchaseButtonAnimator.ResetTrigger("Fail");
			purchaseButtonAnimator.SetTrigger("Fail");
			return;
		}
		string temp = GameData.charactersShop;
		temp = temp.Remove(CharactersPrefabs.currCharacterN, 1);
		// With "100" and index 1 chosen, removing and inserting at index 1 gives "110".
		temp = temp.Insert(CharactersPrefabs.currCharacterN, "1");
		GameData.charactersShop = temp;
		GameManager.funOMeter -= charactersPrices[CharactersPrefabs.currCharacterN];
		// Saved at once so the spend and the owned flag are stored together.
		GameData.SaveData();
		UpdateDescriptions();
	}

	public void OkButton()
	{
		if (int.Parse(GameData.charactersShop[CharactersPrefabs.currCharacterN].ToString()) != 1)
		{
			Debug.Log("CharactersScreen:OkButton => NOT purchased");
			CharactersPrefabs.currCharacterN = lastChosenCharacter;
			CharactersPrefabs.ChangePlayer(0);
		}
	}
}
