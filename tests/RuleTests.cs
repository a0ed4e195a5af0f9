/*
 * Checks the game's core rules by driving its static state and MonoBehaviours directly, with no
 * scene loaded from disk. A static constructor runs once and points saved preferences at a fresh
 * temp file. The instance constructor runs before each test and resets the shared statics, so
 * tests do not leak state into each other. Tests that need frame-driven behaviour advance time by
 * calling Engine.Step a fixed number of times and then assert on the statics the scripts update.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules the jobs rest on, checked in this process on the scripts themselves.</summary>
public class RuleTests
{
    static RuleTests()
    {
        // A unique file name per run keeps saved preferences from carrying over between test runs.
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(Path.GetTempPath(), "rules-" + Guid.NewGuid().ToString("N") + ".json"));
        // Registers an empty scene 100 so that each test can start from a freshly loaded, empty
        // scene.
        Engine.RegisterScene(100, () => { });
    }

    /// <summary>
    /// xUnit builds a new instance for every test, so this reset runs before each one and restores
    /// empty data, gameplay state and normal time scale.
    /// </summary>
    public RuleTests()
    {
        Engine.LoadScene(100);
        GameData.data = "";
        GameManager.gameState = GameState.gameplay;
        Time.timeScale = 1f;
    }

    /// <summary>
    /// Every call creates a new GameObject, so components made this way never share an object.
    /// </summary>
    static T Make<T>(string name = "Object") where T : Component
    {
        return new GameObject(name).AddComponent<T>();
    }

    [Fact]
    public void GameData_ReadsAndWritesRecords_AndAppendsAMissingNameAsOne()
    {
        // Each record is a name, a space and a value, closed by the literal two characters "/n"
        // rather than a newline.
        GameData.data = "MusicVolume 5/nAddHealth 2/n";
        Assert.Equal(5, GameData.GetValFromData("MusicVolume"));
        GameData.SetDataVal("MusicVolume", "7");
        Assert.Equal("MusicVolume 7/nAddHealth 2/n", GameData.data);
        // Reading a name that is absent returns 1 and appends it as a new record with value 1.
        Assert.Equal(1, GameData.GetValFromData("QuestsLevel"));
        Assert.Equal("MusicVolume 7/nAddHealth 2/nQuestsLevel 1/n", GameData.data);
        GameData.SetDataVal("Name", "abc");
        // A value that is not a number reads back as 0.
        Assert.Equal(0, GameData.GetValFromData("Name"));
    }

    [Fact]
    public void RandomQuest_ScalesGoalsAndRewardsByLevel()
    {
        Quest smiles = Make<Quest>();
        smiles.RandomQuest(new[] { 3 }, 0.3f);
        Assert.Equal(200, smiles.target_CollectSmilesCount);
        Assert.Equal(300, smiles.reward_Smiles);
        Assert.Equal(0, smiles.reward_Shroomz);

        Quest collisions = Make<Quest>();
        // Level is left at its default in the first case and set here, so the asserted goals show
        // how the level scales targets and rewards.
        collisions.level = 2;
        collisions.RandomQuest(new[] { 5 }, 1.5f);
        Assert.Equal(20, collisions.target_CollectCollisions);
        Assert.Equal(600, collisions.reward_Smiles);

        Quest high = Make<Quest>();
        high.level = 8;
        // Passing two goal indices gives one quest both a time target and a distance target.
        high.RandomQuest(new[] { 0, 4 }, 1.5f);
        Assert.Equal(720f, high.target_TimeRun);
        Assert.Equal(2400, high.target_RunDistance);
        Assert.Equal(2400, high.reward_Smiles);
        Assert.Equal(8, high.reward_Shroomz);
    }

    static Quest StartedQuest(int target, float randomN)
    {
        Quest quest = Make<Quest>();
        quest.descrUIText = Make<Text>();
        quest.completeToggle = Make<Toggle>();
        quest.Init(new[] { target }, randomN);
        return quest;
    }

    [Fact]
    public void QuestGoals_PassOnlyPastTheirTarget_AndPayTheReward()
    {
        GameManager.runTime = 0; GameManager.runDistance = 0; GameManager.collisionsCount = 0; GameManager.funOMeter = 100;
        QuestManager.reward_smiles = 0;
        // The first argument picks the goal and the second the random factor, so these four quests
        // get a time, a calm, a smiles and a collisions goal.
        Quest time = StartedQuest(0, 1f), calm = StartedQuest(1, 1f), smiles = StartedQuest(3, 0.5f), crashes = StartedQuest(5, 0.2f);

        GameManager.runTime = 30; GameManager.collisionsCount = 1;
        // The calm quest is ticked once at 30 seconds with one collision before the shared tick at
        // 60 seconds.
        calm.Tick();
        GameManager.runTime = 60; GameManager.funOMeter = 299;
        foreach (Quest q in new[] { time, calm, smiles, crashes }) q.Tick();
        // At exactly 60 seconds and 299 fun, no goal is met yet, because a goal passes only past
        // its target.
        Assert.False(time.successed || calm.successed || smiles.successed || crashes.successed);

        GameManager.runTime = 61; GameManager.funOMeter = 300;
        foreach (Quest q in new[] { time, calm, smiles }) q.Tick();
        // Crossing from one collision to two is what completes the collision goal.
        GameManager.collisionsCount = 2;
        crashes.Tick();
        Assert.True(time.successed && calm.successed && smiles.successed && crashes.successed);
        Assert.True(time.completeToggle.isOn);
        // 1200 is the sum of the rewards from all four completed quests.
        Assert.Equal(1200, QuestManager.reward_smiles);
        Assert.Contains("- Run 60 seconds", time.descrUIText.text);
    }

    [Fact]
    public void Highscores_AreKeptWhenALaterRunFallsShortOfThem()
    {
        GameData.data = "RunDistanceHigh 100/nRunTimeHigh 10/n";
        GameManager.gameState = GameState.startScene;
        QuestManager manager = Make<QuestManager>();
        // Twenty-five steps in the start scene let the manager finish its setup before it is
        // handed a quest.
        for (int i = 0; i < 25; i++) Engine.Step();
        manager.questsArr = new[] { StartedQuest(0, 5f) };
        GameManager.gameState = GameState.gameplay;
        // The second run sets both bests; the third run falls short of them, so the stored highs
        // must stay at 160 and 20.
        foreach (int[] run in new[] { new[] { 150, 12 }, new[] { 160, 20 }, new[] { 155, 15 } })
        {
            GameManager.runDistance = run[0]; GameManager.runTime = run[1];
            for (int i = 0; i < 50; i++) Engine.Step();
        }
        Assert.Equal(160, GameData.GetValFromData("RunDistanceHigh"));
        Assert.Equal(20, GameData.GetValFromData("RunTimeHigh"));
    }

    [Fact]
    public void Collision_TakesALife_KillsAtNone_AndCharacterOneLosesOnlyHalf()
    {
        Player.audioSource = Make<AudioSource>();
        CharactersPrefabs.currCharacterN = 0;
        GameManager.lives = 2; GameManager.collisionsCount = 0;
        GameManager.PlayerCollision();
        Assert.Equal(1, GameManager.lives);
        Assert.Equal(GameState.gameplay, GameManager.gameState);
        GameManager.PlayerCollision();
        Assert.Equal(GameState.death, GameManager.gameState);
        Assert.Equal(0.1f, Time.timeScale);
        Assert.Equal(0f, GameManager.animSpeed);
        Assert.Equal(2, GameManager.collisionsCount);

        CharactersPrefabs.currCharacterN = 1;
        // A fixed seed makes the coin flips repeatable, so the half-loss check does not fail at
        // random.
        UnityEngine.Random.InitState(7);
        GameManager.lives = 1000;
        for (int i = 0; i < 200; i++) GameManager.PlayerCollision();
        // Two hundred hits that each cost a life half the time should lose about 100, and the
        // range allows for the spread.
        Assert.InRange(1000 - GameManager.lives, 70, 130);
        CharactersPrefabs.currCharacterN = 0;
    }

    [Fact]
    public void PickupCollect_AddsCounters_AndClampsLivesDifficultyAndSpeed()
    {
        GameObject go = new GameObject("Pickup");
        new GameObject("Body").AddComponent<BoxCollider>().transform.SetParent(go.transform);
        Powerup p = go.AddComponent<Powerup>();
        p.powerUpType = PowerUpType.shroom;
        GameManager.funOMeter = 0; GameManager.currShroomzCount = 0; GameManager.smilesPickupCountMult = 2; GameManager.shroomPickupCountMult = 3;
        GameManager.startLives = 3; GameManager.lives = 3; GameManager.startDifficulty = 6; GameManager.currentDifficulty = 6;
        GameManager.animSpeed = 0.8f;
        p.addSmiles = 10; p.addShroomz = 1; p.addLives = 1; p.addDifficulty = 5; p.addSpeed = 0.1f;
        // A shroom pickup reports false, while the obstacle case further down reports true.
        Assert.False(p.PlayerCollision());
        // 20 is addSmiles 10 times smilesPickupCountMult 2, and 3 is addShroomz 1 times
        // shroomPickupCountMult 3.
        Assert.Equal(20, GameManager.funOMeter);
        Assert.Equal(3, GameManager.currShroomzCount);
        // Lives and difficulty already sit at their start values, so adding to them leaves them
        // unchanged.
        Assert.Equal(3, GameManager.lives);
        Assert.Equal(6, GameManager.currentDifficulty);
        Assert.Equal(1.05f, GameManager.animSpeed, 3);

        p.addDifficulty = -10; p.addSpeed = -1f;
        p.Collect();
        // Subtracting 10 from a difficulty of 6 stops at 0 rather than going negative.
        Assert.Equal(0, GameManager.currentDifficulty);
        Assert.Equal(0.7f, GameManager.animSpeed, 3);
        GameManager.animSpeed = 3.6f; p.addSpeed = 1f;
        p.Collect();
        Assert.Equal(GameManager.maxAnimSpeed, GameManager.animSpeed, 3);

        p.powerUpType = PowerUpType.obstacle;
        Assert.True(p.PlayerCollision());
        // 60 equals three rounds of 20 fun, one for each of the three collections made so far.
        Assert.Equal(60, GameManager.funOMeter);
    }

    [Fact]
    public void RunTimer_CountsOnlyInGameplay_AndRaisesDifficultyOneStepATick()
    {
        GameManager.runTime = 0; GameManager.runDistance = 0; GameManager.currentDifficulty = 6;
        Player.speed = 15f;
        GameManager.gameState = GameState.pause;
        Make<GameManager>();
        // Sixty steps in the pause state must leave the run timer at zero.
        for (int i = 0; i < 60; i++) Engine.Step();
        Assert.Equal(0, GameManager.runTime);
        GameManager.gameState = GameState.gameplay;
        for (int i = 0; i < 150; i++) Engine.Step();
        // After 150 steps the timer shows 3 seconds, and the difficulty climbs from 6 to 9, one
        // step per tick.
        Assert.Equal(3, GameManager.runTime);
        Assert.Equal(900f, GameManager.runDistance);
        Assert.Equal(9, GameManager.currentDifficulty);
    }

    [Fact]
    public void Statistics_ReplaceWhatFollowsTheLastEqualsSign()
    {
        GameObject panel = new GameObject("Death");
        // The panel starts inactive so that activating it after the values are set is what fills
        // the fields.
        panel.SetActive(false);
        Statistics stats = panel.AddComponent<Statistics>();
        stats.textFields = new[] { "Distance = 12", "Best = a = b", "Time =", "Best time = 1", "Hits = 0" }.Select(t => { Text x = Make<Text>(); x.text = t; return x; }).ToArray();
        GameManager.runDistance = 40; GameManager.runTime = 7; GameManager.collisionsCount = 3;
        GameData.data = "RunDistanceHigh 200/nRunTimeHigh 180/n";
        panel.SetActive(true);
        // Only the text after the last equals sign is replaced, so "a = b" becomes "a = 200", and
        // "Time =" with nothing after it gains " 7".
        Assert.Equal(new[] { "Distance = 40", "Best = a = 200", "Time = 7", "Best time = 180", "Hits = 3" }, stats.textFields.Select(t => t.text));
    }

    [Fact]
    public void Swipe_ShorterThanAFifteenthOfTheScreenIsIgnored_UpCommitsWhileLooking()
    {
        Player.animator = Make<Animator>();
        ControlInputs input = Make<ControlInputs>();
        // With the centre at 960, the swipes of 127 and 128 pixels fall on either side of 1920/15.
        Vector2 centre = new Vector2(960, 540);
        Action<float, float> swipe = (dx, dy) => { input.OnPointerDown(new PointerEventData { position = centre }); input.OnPointerUp(new PointerEventData { position = centre + new Vector2(dx, dy) }); };
        swipe(127, 0);
        Assert.False(Player.animator.Parameters.ContainsKey("AvoidDirection"));
        swipe(128, 0);
        Assert.True(Player.animator.GetFloat("AvoidDirection") > 0);
        Player.playerState = PlayerState.running;
        swipe(0, -200);
        // A downward swipe while running sets JumpRandomNumber to at least 6.
        Assert.True(Player.animator.GetFloat("JumpRandomNumber") >= 6);
        Player.playerState = PlayerState.looking;
        ControlInputs.dirCodeN = 2;
        swipe(0, 200);
        // An upward swipe while looking commits the pending direction, and dirCodeN 2 resolves to
        // right.
        Assert.Equal(MoveDirection.right, ControlInputs.currMoveDirection);
        // Resets the static direction so that later tests start without a committed move.
        ControlInputs.ResetDirection();
    }
}
