/*
 * Keeps the chaser a distance pathAnimValue behind the player along its back axis. Tile animation
 * events set isActive, which decides each fixed step whether the gap closes or grows; player
 * collisions shrink the gap and avoids widen it. Start adds an EnemyCollider to each enabled
 * collider, and a touch runs the static PlayerCollision, which kills the player and leaves a baked
 * corpse on that part.
 */
using UnityEngine;
using System.Collections;

public class Enemy : MonoBehaviour
{
	public float speed = 0.005f;
	public static float startDistanceToPlayer = 20f;
	public float collisionCost = 1f;
	public float avoidBonusVal = 0.5f;
    
	/// <summary>
	/// Static so the static ResetHand can reach them; each Awake or Start overwrites them, so with
	/// several enemies the last one assigned is used.
	/// </summary>
	private static Transform playerTransform;
	private static Transform enemyTransform;
	private AudioSource audioSource;
	public static float pathAnimValue;
	private ParticleSystem particleSystem;
	public bool isActive;
	private float runSpeed;
	public static Transform playerCorpse;

	void Awake()
	{
		enemyTransform = transform;
		pathAnimValue = startDistanceToPlayer;
		particleSystem = GetComponentInChildren<ParticleSystem>();
		audioSource = GetComponent<AudioSource>();

		CameraAnimation.AnimationLoopStartEvent += TileAnimationLoopStarted;
		CameraAnimation.AnimationEndEvent += TileAnimationEnd;
		Player.PlayerCollisionEvent += PlayerCollision;
		Player.PlayerAvoidSuccessEvent += PlayerAvoid;
	}

	void OnDestroy()
	{
		CameraAnimation.AnimationLoopStartEvent -= TileAnimationLoopStarted;
		CameraAnimation.AnimationEndEvent -= TileAnimationEnd;
		Player.PlayerCollisionEvent -= PlayerCollision;
		Player.PlayerAvoidSuccessEvent -= PlayerAvoid;
	}

	void Start()
	{
		playerTransform = Player.playerTransform;
		transform.position = playerTransform.TransformPoint(Vector3.forward * -pathAnimValue);
		Collider[] allColliders = GetComponentsInChildren<Collider>();
		foreach (Collider collider in allColliders)
		{
			if (collider.enabled)
			{
				collider.gameObject.AddComponent<EnemyCollider>();
			}
		}
		StartCoroutine(CustomLoop());
	}

	IEnumerator CustomLoop()
	{
		while (true)
		{
			// Each 10-second tick has a 30 in 100 chance of a sound during gameplay; the volume
			// follows the stored setting, so 5 gives 0.5.
			if ((Random.Range(0, 100) < 30) && (GameManager.gameState == GameState.gameplay))
			{
				audioSource.pitch = Random.Range(0.6f, 1.5f);
				audioSource.PlayOneShot(SoundManager.GetRandomAudioClipFromArray(SoundManager.enemySounds), 1f);
			}
			audioSource.volume = GameData.GetValFromData("EnemySoundVolume") / 10f;
			yield return new WaitForSeconds(10f);
		}
	}

	public static void ResetHand()
	{
		Enemy.pathAnimValue = Enemy.startDistanceToPlayer;
		enemyTransform.position = playerTransform.TransformPoint(Vector3.forward * -pathAnimValue);
	}

	void FixedUpdate()
	{
		if (GameManager.gameState != GameState.gameplay)
		{
			return;
		}

		transform.position = playerTransform.TransformPoint(Vector3.forward * -pathAnimValue);

		if (!isActive || (GameManager.gameState != GameState.gameplay))
		{
			runSpeed = ((GameManager.animSpeed < 0.99f) ? 1f : -3f);
		}
		else
		{
			runSpeed = 1f;
		}
		if ((pathAnimValue < 2.9f) && !isActive)
		{
			// Example with speed 0.005: inactive at animSpeed 1 gives runSpeed -3, so the gap
			// grows 0.015 per step; inactive at animSpeed 0.5 and under 2.9 units gives 1/40, so
			// it shrinks only 0.000125.
			runSpeed /= 40f;
		}
		// The clamp keeps the chaser between 0.1 and startDistanceToPlayer units behind, 20 by
		// default.
		pathAnimValue = Mathf.Clamp(pathAnimValue - speed * runSpeed, 0.1f, startDistanceToPlayer);
	}

	void TileAnimationLoopStarted()
	{
		if (isActive)
		{
			return;
		}
		isActive = true;
	}

	void TileAnimationEnd(Vector3 pos, int nextTileDirCode = -1)
	{
		isActive = false;
	}

	void PlayerCollision()
	{
		pathAnimValue = Mathf.Clamp(pathAnimValue - collisionCost, 0.1f, startDistanceToPlayer);
		transform.position = playerTransform.TransformPoint(Vector3.forward * -pathAnimValue);
	}

	void PlayerAvoid()
	{
		pathAnimValue = Mathf.Clamp(pathAnimValue + avoidBonusVal, 0.1f, startDistanceToPlayer);
		transform.position = playerTransform.TransformPoint(Vector3.forward * -pathAnimValue);
	}


	public static void PlayerCollision(GameObject other, GameObject enemyPart)
	{
		Debug.Log("DeathHand:HIT ");
		// lives is set to 0 before GameManager.PlayerCollision subtracts from it, so the result is
		// below 1 and the death branch runs for every character.
		GameManager.lives = 0;
		GameManager.PlayerCollision();

		GameObject corpsePrefab = Player.playerSkinnedMesh.gameObject;
		GameObject corpse = Instantiate(corpsePrefab, corpsePrefab.transform.position, corpsePrefab.transform.rotation);
		if (corpse != null)
		{
			corpse.transform.localScale = Vector3.one;
			corpse.transform.parent = enemyPart.transform;
			MeshFilter mf = corpse.AddComponent<MeshFilter>();
			MeshRenderer mr = corpse.AddComponent<MeshRenderer>();
			SkinnedMeshRenderer smr = corpse.GetComponent<SkinnedMeshRenderer>();
			// The skinned pose is baked into a plain mesh, so the corpse keeps the pose without
			// the animator.
			smr.BakeMesh(mf.mesh);
			mr.material = smr.sharedMaterial;
			Destroy(smr);
			playerCorpse = corpse.transform;
		}
		Player.playerTransform.GetComponentInChildren<Collider>().enabled = false;
		Player.playerSkinnedMesh.enabled = false;
		Player.animator.enabled = false;
	}
}
