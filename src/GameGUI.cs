/*
 * Shows the GUI group whose array index equals the GameManager.gameState value, and the start-menu
 * window whose index equals startMenuState, switching only when a state changes. Its public
 * methods are button handlers that start, pause or leave a run and change windows or characters.
 */
using UnityEngine;

public class GameGUI : MonoBehaviour
{
	public Transform[] guiParents = new Transform[3];
	public Transform[] startMenuParents = new Transform[6];
	/// <summary>
	/// These start values differ from the default states, so the first FixedUpdate applies the
	/// layout.
	/// </summary>
	private GameState gameStateTemp = GameState.death;
	public static StartMenuState startMenuState = StartMenuState.mainMenu;
	private StartMenuState startMenuTempState = StartMenuState.options;

	void Start()
	{
		
	}

	void FixedUpdate()
	{
		if (GameManager.gameState != gameStateTemp)
		{
			for (int i = 0; i < guiParents.Length; i++)
			{
				if (guiParents[i] != null)
				{
					guiParents[i].gameObject.SetActive(((int)GameManager.gameState == i));
				}
			}
			gameStateTemp = GameManager.gameState;
		}
		if (startMenuState != startMenuTempState)
		{
			for (int i = 0; i < startMenuParents.Length; i++)
			{
				if (startMenuParents[i] != null)
				{
					startMenuParents[i].gameObject.SetActive(((int)startMenuState == i));
				}
			}
			startMenuTempState = startMenuState;
		}
	}

	public void StartGame()
	{
		ControlInputs.dirCodeN = 0;
		ControlInputs.SetMoveDirection();
		GameManager.gameState = GameState.gameplay;
		SoundManager.PlayMusic(1);
		Debug.Log("GameGUI => StartGame");
	}

	public void GoToMainMenu()
	{
		SoundManager.PlayMusic(0);
		AnimationManager.currTile.cameraAnimation.AnimationEnd(0);
		// The runner is put on the start tile at once, so on its way back it does not cross the
		// chaser that the reset places behind it.
		Player.playerTransform.position = AnimationManager.currTile.cameraAnimation.playerTr.position;
		GameManager.ResetPlayerAfterDeath();
		GameManager.animSpeed = 1f;
		GameManager.collisionsCount = 0;
		GameManager.currentDifficulty = GameManager.startDifficulty;
		GameManager.runTime = 0;
		GameManager.runDistance = 0;
		GameManager.numberOfShroomzUsesSession = 0;

		// ResetPlayerAfterDeath sets gameplay, so the start-scene state must be assigned after it.
		GameManager.gameState = GameState.startScene;
		GameData.SaveData();
		Debug.Log("GameGUI => GoToMainMenu");
	}

	public void PauseUnpauseGame()
	{
		if (AnimationManager.currTile.directionCode == 0)
		{
			return;
		}
		// From any state other than gameplay, including start scene or death, this goes to
		// gameplay.
		GameManager.gameState = ((GameManager.gameState == GameState.gameplay) ? GameState.pause : GameState.gameplay);

		SoundManager.PauseMusic();
		GameData.SaveData();
		Debug.Log("GAmeGUI => PauseUnpauseGame");
	}

	public void SwitchCharacter(int val)
	{
		CharactersPrefabs.ChangePlayer(val);
	}

	public void MainMenuSwitchWindows(int val)
	{
		// Parsing the number's text gives the enum member with that value, so 2 gives
		// (StartMenuState)2.
		startMenuState = (StartMenuState)(System.Enum.Parse(typeof(StartMenuState), val.ToString()));
	}
}
