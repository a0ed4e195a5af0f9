/*
 * Holds the run's shared static state: lives, counters, speed, difficulty and tuning values.
 * ReadPrefs turns stored upgrade levels into multipliers, PlayerCollision takes lives and handles
 * death, ResetPlayerAfterDeath undoes a death, and RunTimer advances time, distance and difficulty
 * once a second during gameplay.
 */
using UnityEngine;
using System.Collections;

public class GameManager : MonoBehaviour
{
	public static int runTime;
	public static float runDistance;
	public static int collisionsCount;
	private float lastSpeedRise_RunDistance = 100f;
	private float lastDifficultyRise_RunDistance = 200f;
	public static int lives;
	public static GameState gameState = GameState.startScene;
	public static int startLives = 2;
	public static int currShroomzCount = 0;
	public static int funOMeter;
	public static float animSpeed = 1f;
	public static float minAnimSpeed;
	public static float maxAnimSpeed = 3.65f;

	public static int currentDifficulty = 6;
	public static int startDifficulty = 6;
	public static int spawnerObstaclesCount = 5;
	public static int spawnerSmilesCount = 10;
	public static int spawnerShroomzCount = 10;
	public static float shroomzColliderSizeMult = 1.2f;
	public static int shroomzSpawnChanceDifficultyMult = 3;
	public static int shroomPickupCountMult = 1;
	public static int smilesPickupCountMult = 1;
	public static float powerUpDuration = 2f;
	public static float powerUpSpwnChanceDifficultyMult = 1.3f;

	public static int numberOfShroomzUsesSession = 0;

	void Awake()
	{
		Player.PlayerCollisionEvent += PlayerCollision;
	}

	void OnDestroy()
	{
		Player.PlayerCollisionEvent -= PlayerCollision;
	}

	void Start()
	{
		StartCoroutine(RunTimer());
		ReadPrefs();
	}

	public static void ReadPrefs()
	{
		// Missing keys read as 1, so by default the collider multiplier is 1.2, the spawn chance
		// multiplier 2, start lives 3, power-up chance 0.7 and duration 1.3.
		shroomzColliderSizeMult = 1f + GameData.GetValFromData("ShroomzColliderSizeMult") * 0.2f;
		shroomzSpawnChanceDifficultyMult = (1 + GameData.GetValFromData("ShroomzSpawnChanceMult"));
		shroomPickupCountMult = GameData.GetValFromData("ShroomzPickupCountMult");
		startLives = (2 + GameData.GetValFromData("AddHealth"));
		// ReadPrefs also refills lives, so calling it mid-run restores them.
		lives = startLives;
		smilesPickupCountMult = GameData.GetValFromData("SmliesPickupCountMult");
		powerUpSpwnChanceDifficultyMult = 0.5f + GameData.GetValFromData("PowerUpSpawnChanceMult") * 0.2f;
		powerUpDuration = 1f + GameData.GetValFromData("PowerUpAdditionalDuration") * 0.3f;
	}

	void FixedUpdate()
	{
		
	}

	public static void PlayerCollision()
	{
		collisionsCount++;
		// Character index 1 loses a life on only half the hits: Random.Range(0, 10) gives 0 to 9,
		// and 0 to 4 cost nothing.
		lives -= ((CharactersPrefabs.currCharacterN == 1) ? ((Random.Range(0, 10) < 5) ? 0 : 1) : 1);
		Player.audioSource.Play();
		Player.audioSource.Stop();
		if (lives < 1)
		{
			Debug.Log("PlayerDead");
			// Time is slowed to a tenth rather than stopped.
			Time.timeScale = 0.1f;
			GameManager.animSpeed = 0f;
			gameState = GameState.death;
			Handheld.Vibrate();
			GameData.SaveData();
			Player.audioSource.PlayOneShot(SoundManager.GetRandomAudioClipFromArray(SoundManager.playerDeathSounds));
		}
		else
		{
			Player.audioSource.PlayOneShot(SoundManager.GetRandomAudioClipFromArray(SoundManager.playerSounds));
		}
	}



    public void RewardedAdsSuccessPublic()
    {
        // Instance wrapper so a UI event or serialized callback can reach the static method.
        RewardedAdsSuccess();
    }

    public static void RewardedAdsSuccess()
    {
        ResetPlayerAfterDeath();
        Debug.Log("GameManager:RewardedAdsSuccess => Player Lives ... Again");
    }

	/// <summary>
	/// Reverses the death steps: restores time scale, animation, collider, chaser gap and lives,
	/// and removes the corpse. Collisions count again from 0, for the quests too.
	/// </summary>
	public static void ResetPlayerAfterDeath()
	{
		lives = startLives;
		collisionsCount = 0;
		// Callers that want another state, such as GoToMainMenu, must set it after this call.
		gameState = GameState.gameplay;
		animSpeed = 1f;
		Player.playerSkinnedMesh.enabled = true;
		Player.animator.enabled = true;
		if (Enemy.playerCorpse != null)
		{
			Destroy(Enemy.playerCorpse.gameObject);
		}
		Enemy.ResetHand();
		Time.timeScale = 1f;
		Player.animator.Play("Run Tree");
		Player.playerTransform.GetComponentInChildren<Collider>().enabled = true;
	}

	IEnumerator RunTimer()
	{
		while (true)
		{
			if (gameState == GameState.gameplay)
			{
				runTime++;
				// Distance grows by Player.speed times 20 per second of scaled time.
				runDistance += Player.speed * 20f;
				if (runDistance > lastSpeedRise_RunDistance)
				{
					lastSpeedRise_RunDistance += 100f;
				}
				if (runDistance > lastDifficultyRise_RunDistance)
				{
					// Difficulty rises by at most one per tick: with the threshold at 200, a
					// distance of 205 gives difficulty 7 and moves the threshold to 400.
					currentDifficulty++;
					lastDifficultyRise_RunDistance += 200f;
				}
			}
			yield return new WaitForSeconds(1f);
		}
	}
}
