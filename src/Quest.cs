/*
 * Turns randomly scaled goals into one pass-or-fail check for the current run, and grants a reward
 * when all of them are met. Init scales the targets, adds one check per nonzero target to a
 * multicast delegate and writes a matching description. Each Tick copies GameManager's counters
 * and invokes the checks in order, stopping at the first false one. When every check passes,
 * Success adds the reward to QuestManager's static totals, and successed stops any further checks.
 * Init must run before Tick, because the delegate is only assigned there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
public class Quest : MonoBehaviour
{
    /// <summary>
    /// Multiplier for the target and reward sizes; Init overwrites it with the saved "QuestsLevel"
    /// value.
    /// </summary>
    public int level = 1;
    public Text descrUIText;
    public Toggle completeToggle;

	public string description = string.Empty;
    // @decription("Как долго бежать, в секундах")
	public float target_TimeRun;

    // @decription("Как долго бежать без врезаний, в секундах")
	public float target_TimeRunWithoutCollisions;

    // @decription("Как долго не собирать смаилы, в секундах")
	public float target_TimeNoCollectSmiles;
	
    // @decription("Сколько смаилов надо собрать")
    public int target_CollectSmilesCount;

    // @decription("Пробежать расстояние")
	public int target_RunDistance;

    // @decription("Сколько раз врезаться")
	public int target_CollectCollisions;

    // @decription("Награда в смаилах")
    public int reward_Smiles;

    // @decription("Награда в шрумзах")
    public int reward_Shroomz;

    public bool successed;
    public bool started;

    /// <summary>
    /// Snapshots taken at the start of each evaluation, so every check in one pass sees the same
    /// values.
    /// </summary>
    private int gameManager_smilesCount;
    private int gameManager_collsCount;
    private float gameManager_runTime;
    private float gameManager_runDistance;

    private QuestTargets qTargets;

    private delegate bool QuestTargets();

    /// <summary>
    /// These start at zero, so the no-collision timer first counts from run time zero.
    /// </summary>
    private float lastCollisionTime;
    private int lastCollCount;

    private int lastSmilesCollectedCount;
    private float lastSmilesCollectTime;

    /// <summary>
    /// The smile counter at Init, so CollectSmiles counts only the smiles gained after this point.
    /// </summary>
    private int startSmilesCount;

    void Start()
    {
    }

    public void Init(int[] targetsN, float randomN)
    {
        level = GameData.GetValFromData("QuestsLevel");
        RandomQuest(targetsN, randomN);
        startSmilesCount = GameManager.funOMeter;
        // Dummy always returns true and keeps the invocation list from being empty; a quest with
        // no targets completes on its first evaluation in gameplay.
        qTargets = Dummy;

        if (target_TimeRun > 0)
        {
            qTargets += CheckTimeRun;
            description += "- Run " + target_TimeRun + " seconds\n";
        }

        if (target_TimeRunWithoutCollisions > 0)
        {
            qTargets += TimeWithNoCollisions;
            description += "- Run with no collsions " + target_TimeRunWithoutCollisions + " seconds\n";
        }

        if (target_TimeNoCollectSmiles > 0)
        {
            qTargets += CollectNoSmiles;
            description += "- Run WITHOUT collecting smiles =) " + target_TimeNoCollectSmiles + " seconds\n";
        }

        if (target_CollectSmilesCount > 0)
        {
            qTargets += CollectSmiles;
            description += "- Collect " + target_CollectSmilesCount + " smiles =)\n";
        }

        if (target_RunDistance > 0)
        {
            qTargets += CheckRunDistance;
            description += "- Run distance " + target_RunDistance + " meters\n";
        }

        if (target_CollectCollisions > 0)
        {
            qTargets += CollectCollisions;
            description += "- Collide with obstacles and don't die " + target_CollectCollisions + " times\n";
        }

        description += "REWARD = " + reward_Smiles + " smiles and " + reward_Shroomz + " shroomz";

        completeToggle.isOn = false;
        descrUIText.text = description;
        started = true;
    }

    void OnEnable()
    {
    }

    private void Success()
    {
        completeToggle.isOn = true;
        // Rewards only accumulate here; QuestManager pays them out when the game returns to the
        // start scene.
        QuestManager.reward_smiles += reward_Smiles;
        QuestManager.reward_shroomz += reward_Shroomz;
        GameData.SetDataVal("QuestsLevel", "1");
        InGameMessage.AddMesssage("Quest done!!!");
    }

    /// <summary>
    /// Performs the same evaluation as Tick, once per second, for as long as it runs as a
    /// coroutine.
    /// </summary>
    IEnumerator Timer()
    {
        while (true)
        {
            if (GameManager.gameState == GameState.gameplay && !successed)
            {
                gameManager_collsCount = GameManager.collisionsCount;
                gameManager_runTime = GameManager.runTime;
                gameManager_smilesCount = GameManager.funOMeter;
                gameManager_runDistance = GameManager.runDistance;

                // result is true only if every check returns true; breaking early skips the later
                // checks, so stateful ones such as TimeWithNoCollisions do not update on that
                // pass.
                bool result = false;
                foreach (QuestTargets targ in qTargets.GetInvocationList())
                {
                    if (!targ())
                    {
                        result = false;
                        break;
                    }
                    else
                    {
                        result = true;
                    }
                }

                if (result)
                {
                    Success();
                    successed = true;
                }
            }

            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// QuestManager calls this about once per second; it does nothing outside gameplay or after
    /// success, so the reward is granted only once.
    /// </summary>
    public void Tick()
    {
        if (GameManager.gameState == GameState.gameplay && !successed)
        {
            gameManager_collsCount = GameManager.collisionsCount;
            gameManager_runTime = GameManager.runTime;
            gameManager_smilesCount = GameManager.funOMeter;
            gameManager_runDistance = GameManager.runDistance;

            bool result = false;
            foreach (QuestTargets targ in qTargets.GetInvocationList())
            {
                if (!targ())
                {
                    result = false;
                    break;
                }
                else
                {
                    result = true;
                }
            }

            if (result)
            {
                Success();
                successed = true;
            }
        }
    }

    private bool CheckTimeRun()
    {
        return (gameManager_runTime > target_TimeRun);
    }

    private bool CheckRunDistance()
    {
        return (gameManager_runDistance > target_RunDistance);
    }

    /// <summary>
    /// Checks run only in gameplay, so the death branch is not reached: the shared collision
    /// counter is cleared by GameManager.ResetPlayerAfterDeath when a dead runner goes on.
    /// </summary>
    private bool CollectCollisions()
    {
        if (GameManager.gameState == GameState.death)
        {
            GameManager.collisionsCount = 0;
            gameManager_collsCount = 0;
        }
        // A strict comparison: with a target of 1, at least 2 collisions are needed.
        return (gameManager_collsCount > target_CollectCollisions);
    }

    private bool CollectSmiles()
    {
        // An inclusive comparison: with a target of 200 and 150 smiles at Init, the check passes
        // at 350.
        return (gameManager_smilesCount - startSmilesCount >= target_CollectSmilesCount);
    }

    /// <summary>
    /// Example: with a target of 30, a change in the collision count seen at run time 10 restarts
    /// the timer, so the check passes once run time exceeds 40.
    /// </summary>
    private bool TimeWithNoCollisions()
    {
        if (lastCollCount != gameManager_collsCount)
        {
            lastCollisionTime = gameManager_runTime;
            lastCollCount = gameManager_collsCount;
        }

        if (gameManager_runTime - lastCollisionTime > target_TimeRunWithoutCollisions)
        {
            return true;
        }

        return false;
    }

    private bool CollectNoSmiles()
    {
        // Any change in the smile counter, up or down, restarts this timer.
        if (lastSmilesCollectedCount != gameManager_smilesCount)
        {
            lastSmilesCollectTime = gameManager_runTime;
            lastSmilesCollectedCount = gameManager_smilesCount;
        }

        if (gameManager_runTime - lastSmilesCollectTime > target_TimeNoCollectSmiles)
        {
            return true;
        }

        return false;
    }

    private bool Dummy()
    {
        return true;
    }

    /// <summary>
    /// Each chosen index gets randomN times level and every other index gets zero; the values are
    /// converted to units and added to the inspector values. Indices 0 to 5 are run time,
    /// no-collision time, no-smile time, smiles, distance and collisions.
    /// </summary>
    public void RandomQuest(int[] targets, float randomN)
    {
        //Random quests
        float[] all = new float[6] { 0 , 0 , 0 , 0 , 0 , 0 };

        foreach (int targ in targets)
        {
            all[targ] = randomN * level;
        }

        target_TimeRun += all[0] * 60f;
        target_TimeRunWithoutCollisions += all[1] * 30f;
        target_TimeNoCollectSmiles += all[2] * 25f;
        // Counts round up: randomN 1.5 at level 2 gives 3, which is 600 smiles or 600 meters.
        target_CollectSmilesCount += Mathf.CeilToInt(all[3]) * 200;
        target_RunDistance += Mathf.CeilToInt(all[4]) * 200;
        // Example: randomN 0.15 at level 1 gives (int)0.75 = 0, but the lower bound is 1 when
        // index 5 was chosen, so the target becomes 1; the upper bound is 20.
        target_CollectCollisions += Mathf.Clamp(((int)((all[5]*5f))) * level, ((targets.Contains(5)) ? 1 : 0), 20);

        // Example: randomN 1.9 at level 2 gives (int)1.9 × 2 = 2, so 600 smiles; this always adds
        // at least 300.
        reward_Smiles += Mathf.Clamp(((int)((randomN))) * level, 1, 20) * 300;

        // Shroomz are added only above level 7, clamped to the range 0 to 20.
        if (level > 7)
        {
            reward_Shroomz += Mathf.Clamp((((int)randomN)) * level, 0, 20);
        }
    }
}
