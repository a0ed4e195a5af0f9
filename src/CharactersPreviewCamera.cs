/*
 * Turns a preview camera on, and the game camera and baked image off, while the start menu shows
 * the characters window, then back again on leaving it; in the start scene the rig follows the
 * player.
 */
using UnityEngine;

public class CharactersPreviewCamera : MonoBehaviour
{
	private Camera camera;
	private Camera gameCamera;
	private static StartMenuState startMenuStateTemp = StartMenuState.about;
	public Transform bakedAnimImage;

	void Start()
	{
		camera = GetComponentInChildren<Camera>();
		camera.gameObject.SetActive(false);
		gameCamera = CameraParent.cameraParentTransform.GetComponentInChildren<Camera>();
		startMenuStateTemp = GameGUI.startMenuState;
	}

	void FixedUpdate()
	{
		// The state is cached, so the cameras are toggled only when the menu state changes.
		if (startMenuStateTemp != GameGUI.startMenuState)
		{
			camera.gameObject.SetActive(GameGUI.startMenuState == StartMenuState.characters);
			gameCamera.enabled = (GameGUI.startMenuState != StartMenuState.characters);
			bakedAnimImage.gameObject.SetActive((GameGUI.startMenuState != StartMenuState.characters));
			startMenuStateTemp = GameGUI.startMenuState;
		}
		if ((Player.playerTransform != null) && (GameManager.gameState == GameState.startScene))
		{
			transform.position = Player.playerTransform.position;
		}
	}
}
