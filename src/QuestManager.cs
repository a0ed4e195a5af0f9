/*
 * Creates, ticks and pays out the quests of each run, and tracks the distance and time highscores,
 * from a coroutine that wakes once per second. Entering gameplay with no quests builds maxQuests
 * quest entries, each with a different kind of target. During gameplay each quest is ticked and
 * new records are saved. Returning to the start scene destroys the quests, moves the static reward
 * totals into GameManager's counters and saves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuestManager : MonoBehaviour
{
    public Transform questUI_Prefab;
    public Transform questListScrollView;
    public Quest[] questsArr = new Quest[0];
    /// <summary>
    /// Totals that completed quests fill during a run; they are emptied once paid out at the start
    /// scene.
    /// </summary>
    public static int reward_shroomz = 0;
    public static int reward_smiles = 0;
    public int maxQuests = 3;
    /// <summary>
    /// Loaded once in Start and raised whenever a record is beaten.
    /// </summary>
    private int runDistanceHighscoreTemp;
    private int runTimeHighscoreTemp;

    /// <summary>
    /// These show each "New Highscore" message once per run; they are reset at the start scene.
    /// </summary>
    private bool runDistanceHighScoreMessageShown = false;
    private bool runTimeHighscoreMessageShown = false;

    void Start()
    {
        runDistanceHighscoreTemp = GameData.GetValFromData("RunDistanceHigh");
        runTimeHighscoreTemp = GameData.GetValFromData("RunTimeHigh");
        questsArr = new Quest[0];
        StartCoroutine(Loop());
    }

    IEnumerator Loop()
    {
        while (true)
        {
            //Если вернулись стартовый экран и ранее были квесты - убиваем старые квесты
            if (GameManager.gameState == GameState.startScene && questsArr.Length > 0)
            {
                for (int i = 0; i < questsArr.Length; ++i)
                {
                    // Destroys both the component and its object after one second; the array is
                    // cleared at once, so the next gameplay entry builds new quests.
                    Destroy(questsArr[i], 1f);
                    Destroy(questsArr[i].gameObject, 1f);
                }
                questsArr = new Quest[0];
                InGameMessage.AddMesssage("Quest reward added.\n" + reward_smiles + " smiles\n" + reward_shroomz + " shroomz\n");
                GameManager.funOMeter += reward_smiles;
                reward_smiles = 0;
                GameManager.currShroomzCount += reward_shroomz;
                reward_shroomz = 0;
                
                GameData.SaveData();

                runTimeHighscoreMessageShown = false;
                runDistanceHighScoreMessageShown = false;
            }

            //Показ квестов если еще не показаны
            if (GameManager.gameState == GameState.gameplay && questsArr.Length == 0)
            {
                questsArr = new Quest[maxQuests];
                List<int> usedArrNs = new List<int>();
                for (int i = 0; i < maxQuests; ++i)
                {
                    var go = Instantiate<Transform>(questUI_Prefab);
                    go.parent = questListScrollView;
                    // Reparenting keeps the world scale, so the scale is reset to one under the
                    // scroll view.
                    go.GetComponent<RectTransform>().localScale = Vector2.one;
                    questsArr[i] = go.GetComponent<Quest>();

                    int targetsN = 0;

                    // The first quest always gets index 0, run time, because the list starts
                    // empty; later quests draw from 0 to 5 until an unused index comes up, so
                    // maxQuests must be at most six.
                    while (usedArrNs.Contains(targetsN))
                    {
                        targetsN = Random.Range(0, 6);
                    }

                    usedArrNs.Add(targetsN);

                    int[] targetsNArr = { targetsN };
                    // Each quest gets one target, scaled by a random factor between 0.1 and 2.
                    questsArr[i].Init(targetsNArr, Random.Range(0.1f, 2f));
                }
            }

            //Тик для квестов
            if (GameManager.gameState == GameState.gameplay && questsArr.Length > 0)
            {
                for (int i = 0; i < questsArr.Length; ++i)
                {
                    if (questsArr != null)
                        questsArr[i].Tick();
                }

                //Highscore logic
                if ((int)GameManager.runDistance > runDistanceHighscoreTemp)
                {
                    // The cached value follows the new record, so a later run must pass it.
                    runDistanceHighscoreTemp = (int)GameManager.runDistance;
                    GameData.SetDataVal("RunDistanceHigh", ((int)GameManager.runDistance).ToString());
                    if (!runDistanceHighScoreMessageShown)
                    {
                        InGameMessage.AddMesssage("New Highscore!!!");
                        runDistanceHighScoreMessageShown = true;
                    }
                }

                // Time records follow the same logic as distance records.
                if (GameManager.runTime > runTimeHighscoreTemp)
                {
                    runTimeHighscoreTemp = GameManager.runTime;
                    GameData.SetDataVal("RunTimeHigh", GameManager.runTime.ToString());
                    if (!runTimeHighscoreMessageShown)
                    {
                        InGameMessage.AddMesssage("New Highscore!!!");
                        runTimeHighscoreMessageShown = true;
                    }
                }
            }
            yield return new WaitForSeconds(1f);
        }
    }
}
