/*
 * Writes GameManager.funOMeter, after a space, into the Text every fixed step.
 */
using UnityEngine;
using UnityEngine.UI;

public class FunOMeter : MonoBehaviour
{
	private Text text;

	void Start()
	{
		text = GetComponent<Text>();
	}

	void FixedUpdate()
	{
		text.text = " " + GameManager.funOMeter.ToString();
	}
}
