/*
 * Only logs: on an EventSystem pointer press and on a mouse press over its collider.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ParticlesInteraction : MonoBehaviour, IPointerDownHandler
{

	public void OnPointerDown(PointerEventData eventData)
	{
		Debug.Log("ParticlesInteraction:OnPointerDown");
	}

	void OnMouseDown()
	{
		Debug.Log("MouseDown");
	}
		
}
