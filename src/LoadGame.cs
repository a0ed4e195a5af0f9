/*
 * Waits a tenth of a second, then loads the scene at build index 1.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class LoadGame : MonoBehaviour
{
	IEnumerator Start()
	{
		yield return new WaitForSeconds(.1f);
		SceneManager.LoadScene(1);
	}
}
