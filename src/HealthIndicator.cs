/*
 * Sizes the bar at 64 units per life, so 3 lives give width 192.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthIndicator : MonoBehaviour
{
	private LayoutElement layoutElement;

	void Start()
	{
		layoutElement = GetComponent<LayoutElement>();
	}

	void FixedUpdate()
	{
		layoutElement.preferredWidth = GameManager.lives * 64f;
	}
}
