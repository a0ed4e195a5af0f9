/*
 * Any trigger entering this part reports both objects to Enemy.PlayerCollision.
 */
using UnityEngine;

public class EnemyCollider : MonoBehaviour
{
	void OnTriggerEnter(Collider collider)
	{
		Enemy.PlayerCollision(collider.gameObject, gameObject);
	}
}
