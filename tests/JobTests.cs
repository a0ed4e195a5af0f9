/*
 * Plays the game from scripted input and checks what it shows. Each script is a
 * semicolon-separated list of steps such as wait, key, click, tap, swipe, slide and screen, and
 * every screen step adds one text dump to Screens. Assertions search those dumps, the captured
 * Output and the Save string, and Number reads the value a pattern's group captures, so two dumps
 * of one run can be compared. A HostRun keeps its save between calls to Play while Screens holds
 * only the latest call's dumps, so the save and rate-prompt tests replay one run, and WithSave
 * seeds a new run from a given save.
 */
using System.IO;
using System.Linq;
using Xunit;

/// <summary>One test a job of JOBS.md, each driven through its own host process as a player would.</summary>
public class JobTests
{
    /// <summary>
    /// Startup lands on the howTo menu, as the boot test shows. Escape acts as Back and leaves it
    /// for the main menu with its Play button, and every later script starts from there.
    /// </summary>
    const string ToMenu = "wait 1; key Escape; wait 0.1; ";
    const string ToRun = ToMenu + "click Play; ";

    [Fact]
    public void Boot_LoadsTheGameScene_ResetsTheFirstSave_FillsThePools_AndPlaysMenuMusic()
    {
        HostRun run = new HostRun().Play("wait 1; screen");
        string screen = run.Screens[0];
        Assert.Contains("startScene, menu howTo", screen);
        // A fresh save starts at 500 smiles and 5 shroomz, and later tests build on these numbers:
        // 510 after one tapped smile, 4 shroomz after buying a revive, and 1400 smiles after a
        // 900-smile quest reward.
        Assert.Contains("status: smiles 500, shroomz 5, lives 3/3", screen);
        Assert.Contains("image BakedImage: Tile_Start_", screen);
        Assert.Contains("runner Runner(Clone)", screen);
        Assert.Contains("pools: tiles 4, smiles 25, shroomz 15, bonuses 6, obstacles 15", screen);
        Assert.Contains("Menu Music (Music)", screen);
        // Booting writes FirstRun as false into the save, and it is already there after this
        // single start.
        Assert.Contains("\"FirstRun\":\"s:false\"", run.Save);
    }

    [Fact]
    public void Menus_ShowOnePanelPerState_AndTheBackKeyClicksBack()
    {
        string[] screens = new HostRun().Play("wait 1; click Back; wait 0.1; screen; click Options; wait 0.1; screen; key Escape; wait 0.1; screen").Screens;
        Assert.Contains("button StartPanel/MainMenu/Play", screens[0]);
        Assert.Contains("slider StartPanel/OptionsPanel/MusicVolume", screens[1]);
        // Options replaces the main menu rather than stacking on it, so the Play button is gone
        // from the second dump.
        Assert.DoesNotContain("MainMenu/Play", screens[1]);
        Assert.Contains("menu mainMenu", screens[2]);
        // Escape from Options returns to mainMenu, and no HUD element appears outside a run.
        Assert.DoesNotContain("HUD/", screens[2]);
    }

    [Fact]
    public void Run_CountsTimeAndDistance_AndTheHudShowsSmilesLivesFpsAndMessages()
    {
        // FpsToggle is switched on in Options before Play, which is why the later dump has an FPS
        // text. The two dumps come about 2 and 12 seconds into the run.
        string[] screens = new HostRun().Play(ToMenu + "click Options; wait 0.1; click FpsToggle; key Escape; wait 0.1; click Play; wait 2; screen; wait 10; screen").Screens;
        Assert.Contains(": gameplay,", screens[0]);
        Assert.Contains("text HUD/Smiles: \" 500\"", screens[0]);
        Assert.Contains("bar HUD/Lives: 192", screens[0]);
        Assert.Matches("text FPS: \"[0-9]+ FPS\"", screens[1]);
        // Time and distance must both have grown in the ten seconds between the two dumps.
        Assert.True(HostRun.Number(screens[1], @"time (\d+) s") > HostRun.Number(screens[0], @"time (\d+) s"));
        Assert.True(HostRun.Number(screens[1], @"distance ([\d.]+)") > HostRun.Number(screens[0], @"distance ([\d.]+)"));
        // By about 12 seconds in, at least one quest has finished and its message is on the HUD.
        Assert.Contains("text Message: \"Quest done!!!\"", screens[1]);
    }

    [Fact]
    public void Tiles_LoopUntilTheOfferedTurnIsCommitted_ThenTheNextTileFollowsIt()
    {
        HostRun run = new HostRun().Play(ToRun + "wait 8; screen; key W; wait 0.2; screen; wait 6; screen; wait 3; key W; wait 6; screen", 3);
        string[] s = run.Screens;
        // Eight seconds into the run the runner is on a looping tile at frame 9 of 20, offering
        // turn 2 with nothing committed yet, and it is in its looking state.
        Assert.Contains("tile Tile_110(Clone) 6008: frame 9 of 20, turn offered 2, committed notChused", s[0]);
        Assert.Contains("runner Runner(Clone): looking", s[0]);
        Assert.Contains("committed right", s[1]);
        // W commits the right turn without restarting the tile: 0.2 seconds later its frame has
        // gone on from 9 to at least 12.
        Assert.True(HostRun.Number(s[1], @"frame (\d+) of") >= 12);
        // Six seconds on, the next tile is a mirrored image whose offer count is 0. A second W
        // three seconds later brings another looping tile into the last dump.
        Assert.Contains("image BakedImage: Tile_1010_08 mirrored", s[2]);
        Assert.Contains("turn offered 0", s[2]);
        Assert.Contains("tile Tile_110(Clone)", s[3]);
        Assert.Contains("inverting player horizontalShift", run.Output);
        Assert.Contains("LoopEnd", run.Output);
    }

    [Fact]
    public void Moves_KeysAndSwipesJumpAndSidestep_ButAShortSwipeDoesNothing()
    {
        string[] s = new HostRun().Play(ToRun + "wait 3; key Space; wait 0.1; screen; wait 1; key A; wait 0.1; screen; wait 1; swipe 100 0; wait 0.1; screen; "
            + "swipe 0 300; wait 0.1; screen; wait 1; swipe -400 0; wait 0.1; screen; wait 1; key LeftShift; wait 0.1; screen; wait 1; key D; wait 0.1; screen", 3).Screens;
        Assert.Contains("Jump Tree", s[0]);
        Assert.Contains("Avoiding Tree", s[1]);
        // A swipe of 100 is too short to count, so once the jump and sidestep before it have ended
        // the runner is back on the plain run. The longer swipes, 300 up and 400 left, do jump and
        // sidestep.
        Assert.Contains(": running, Run Tree", s[2]);
        Assert.Contains("Jump Tree", s[3]);
        Assert.Contains("Avoiding Tree", s[4]);
        // LeftShift jumps like Space, and D sidesteps like A.
        Assert.Contains("Jump Tree", s[5]);
        Assert.Contains("Avoiding Tree", s[6]);
    }

    [Fact]
    public void Obstacles_AJumpDodgesThem_OtherwiseTheySlowTakeLivesAndKill()
    {
        // Thirty jumps 0.4 seconds apart cover about 12 seconds of running, and not one obstacle
        // registers a collision.
        HostRun dodging = new HostRun().Play(ToRun + string.Concat(Enumerable.Repeat("key Space; wait 0.4; ", 30)) + "screen");
        Assert.Contains("Player Jumping", dodging.Output);
        Assert.Contains("collisions 0", dodging.Screens[0]);

        HostRun run = new HostRun().Play(ToRun + "wait 8; key W; wait 3; screen; wait 5; screen");
        // The turn is committed at 8 seconds and no jumps follow. Three seconds later two of the
        // three lives are gone and speed has fallen to 0.55, and five seconds after that the run
        // has ended on the fourth collision, in slow motion at 0.1.
        Assert.Contains("lives 1/3, speed 0.55", run.Screens[0]);
        Assert.Contains("PlayerDead", run.Output);
        Assert.Contains("death, menu mainMenu, slow motion 0.1", run.Screens[1]);
        Assert.Contains("text DeathPanel/Collisions: \"Collisions = 4\"", run.Screens[1]);
    }

    [Fact]
    public void Chaser_ClosesInWhileTheRunnerLoops_CatchesItAndKeepsTheCorpse()
    {
        HostRun run = new HostRun().Play(ToRun + "wait 20; screen; wait 80; screen");
        // Twenty seconds in, with no turn taken, the chaser is already less than 18 behind. By 100
        // seconds its hand has hit, the run is over and the runner's body stays in the scene.
        Assert.True(HostRun.Number(run.Screens[0], @"chaser ([\d.]+) behind") < 18);
        Assert.Contains("DeathHand:HIT", run.Output);
        Assert.Contains(": death,", run.Screens[1]);
        Assert.Contains("Body(Clone)", run.Screens[1]);
        Assert.Contains("Chaser Growl", run.Output);
    }

    [Fact]
    public void Pickups_TapsCollectThem_AndEveryKindGoesBackToItsOwnPool()
    {
        HostRun run = new HostRun().Play(ToRun + "wait 9; tap Smile; tap Shroom; wait 0.1; screen; key W; wait 7; screen; wait 7; key W; wait 5; tap Standalone Smile; tap Standalone Shroom; wait 0.1; screen; click Pause; wait 0.1; click Menu; wait 4; screen", 3);
        string[] s = run.Screens;
        // Tapping one smile and one shroom at 9 seconds takes the counts from 500 and 5 to 510 and
        // 6, so a tile smile is worth 10.
        Assert.Contains("smiles 510, shroomz 6", s[0]);
        Assert.Contains("Smile Pop", s[0]);
        // The trailing "bonuses" makes this pattern match the pools line rather than the status
        // line, so fewer than 25 smiles are left in their pool while some are out on the tiles.
        Assert.True(HostRun.Number(s[0], @"smiles (\d+), shroomz \d+, bonuses") < 25);
        // After leaving through Pause and Menu and waiting four seconds, every pool holds its full
        // count again, with five in the tile pool against four at boot.
        Assert.Contains("pools: tiles 5, smiles 25, shroomz 15, bonuses 6, obstacles 15", s[3]);
        Assert.Contains("Shroom:Collect", run.Output);
        Assert.DoesNotContain("Error:", run.Output);
        // The tapped standalone pickups are gone from the near line of the third dump.
        Assert.DoesNotContain("Standalone", s[2].Split('\n').First(l => l.StartsWith("near: ")));
        // Between the second and third dumps only the standalone smile was tapped, and the status
        // count rises by exactly 1, against 10 for a tile smile.
        Assert.Equal(HostRun.Number(s[1], @"smiles (\d+), shroomz") + 1, HostRun.Number(s[2], @"smiles (\d+), shroomz"));

        HostRun bonus = new HostRun().Play(ToRun + "wait 6; key W; tap Bonus; wait 0.5; screen; wait 2; screen", 2);
        // Tapping the bonus right after the turn raises speed to 3.65, the value the Options test
        // gets when Speed is slid to 4, and sets difficulty 5. The automatic sidestepping it
        // starts has ended two seconds later.
        Assert.Contains("speed 3.65, difficulty 5", bonus.Screens[0]);
        Assert.Contains("auto-avoiding", bonus.Screens[0]);
        Assert.Contains("Player Avoiding", bonus.Output);
        Assert.DoesNotContain("auto-avoiding", bonus.Screens[1]);
    }

    [Fact]
    public void Pause_PausesAndResumesTheRunAndTheMusic_ButNotOnTheStartTile()
    {
        string[] s = new HostRun().Play(ToMenu + "click Play; click Pause; wait 0.1; screen; wait 5; click Pause; wait 1; screen; wait 1; screen; click Pause; wait 1; screen").Screens;
        // Pause pressed right after Play, while still on the start tile, leaves the state at
        // gameplay.
        Assert.Contains(": gameplay,", s[0]);
        Assert.Contains(": pause,", s[1]);
        Assert.Contains("music Run Music paused", s[1]);
        // While paused, the tile frame must not move in the second between these two dumps.
        Assert.Equal(HostRun.Number(s[1], @"frame (\d+) of"), HostRun.Number(s[2], @"frame (\d+) of"));
        Assert.Contains(": gameplay,", s[3]);
        Assert.Contains("music Run Music playing", s[3]);
    }

    [Fact]
    public void Revive_ShroomzBuyItAtARisingCost_AndAFinishedAdRevivesToo()
    {
        HostRun run = new HostRun().Play(ToRun + "wait 8; key W; wait 8; screen; click Shroomz; wait 1; screen; wait 80; screen; click Ad; wait 1; screen");
        string[] s = run.Screens;
        // Death comes eight seconds after the turn, and the first revive costs one shroom. Paying
        // it leaves 4 of 5, restores all three lives and clears the collisions. After about 80
        // more seconds the next death asks for 3, and the Ad button revives without spending any.
        Assert.Contains("I WANT <size=48><b>1</b></size> SHROOM\"", s[0]);
        Assert.Contains("gameplay", s[1].Split('\n')[0]);
        Assert.Contains("shroomz 4, lives 3/3", s[1]);
        Assert.Contains("collisions 0", s[1]);
        Assert.Contains(": death,", s[2]);
        Assert.Contains("I WANT <size=48><b>3</b></size> SHROOMZ", s[2]);
        Assert.Contains("an ad stood in", run.Output);
        Assert.Contains("gameplay", s[3].Split('\n')[0]);

        // A save with no shroomz leaves the Shroomz button inactive at the first death, so
        // clicking it revives nothing and lives stay at -1 of 3.
        HostRun poor = new HostRun().WithSave("{\"FirstRun\":\"s:false\",\"GameData\":\"s:CurrShroomz 0/nCurrSmiles 500/nCharactersShop 100/n\"}")
            .Play("wait 1; click Play; wait 100; click Shroomz; wait 1; screen");
        Assert.Contains("button DeathPanel/Shroomz [IsActive=False]", poor.Screens[0]);
        Assert.Contains("shroomz 0, lives -1/3", poor.Screens[0]);
    }

    [Fact]
    public void MainMenu_FromPauseGoesBackToTheStartTile_WithTheRunReset_AndSaves()
    {
        HostRun run = new HostRun().Play(ToRun + "wait 30; click Pause; wait 0.1; click Menu; wait 3; screen");
        string s = run.Screens[0];
        // Thirty seconds into a run, Menu from Pause returns to the start scene and start tile
        // with every run counter back at its start value. The chaser never hits, and the best
        // distance is written to the save.
        Assert.Contains(": startScene, menu mainMenu", s);
        Assert.Contains("lives 3/3, speed 1.00, difficulty 6, distance 0, time 0 s, collisions 0", s);
        Assert.Contains("tile Tile_Start(Clone)", s);
        Assert.DoesNotContain("DeathHand", run.Output);
        Assert.Contains("RunDistanceHigh", run.Save);
    }

    [Fact]
    public void Save_OutlivesTheProgram_AndIsReadOnTheNextStart()
    {
        HostRun run = new HostRun().Play(ToMenu + "click Options; wait 0.1; slide MusicVolume 8; click Save");
        // Save writes the settings into the save: MusicVolume 8 beside the untouched 5 shroomz,
        // 500 smiles and EnemySoundVolume 5.
        Assert.Contains("CurrShroomz 5/nCurrSmiles 500/nCharactersShop 100/nFpsCounter 0/nMusicVolume 8/nEnemySoundVolume 5/n", run.Save);
        // This second Play on the same run is a new start that reads that save. Its screen shows
        // MusicVolume 8 as a music volume of 0.26, where 10 in the Options test shows 0.32.
        run.Play("wait 1.5; screen");
        Assert.Contains("startScene, menu mainMenu", run.Screens[0]);
        Assert.Contains("volume 0.26", run.Screens[0]);
    }

    [Fact]
    public void Options_SetVolumesInTheSave_ToggleTheFpsCounter_AndClampTheSpeed()
    {
        HostRun run = new HostRun().Play(ToMenu + "click Options; wait 0.1; slide MusicVolume 10; slide EnemySoundVolume 2; click FpsToggle; slide Speed 4; screen; click Save; wait 10; screen; click FpsToggle; wait 0.1; screen");
        string[] s = run.Screens;
        // Sliding Speed to 4 is clamped to 3.65.
        Assert.Contains("speed 3.65", s[0]);
        // After Save and ten seconds in the menu, MusicVolume 10 gives a music volume of 0.32 and
        // EnemySoundVolume 2 gives a chaser volume of 0.20.
        Assert.Contains("music Menu Music playing, volume 0.32", s[1]);
        Assert.Contains("chaser volume 0.20", s[1]);
        Assert.Matches("text FPS: \"[0-9]+ FPS\"", s[1]);
        // Switching the FPS toggle off again removes the FPS text by the next dump.
        Assert.DoesNotContain("text FPS", s[2]);
        Assert.Contains("FpsCounter 1/nMusicVolume 10/nEnemySoundVolume 2/n", run.Save);
    }

    [Fact]
    public void Characters_SwitchWrapBuyAndGoBackToTheLastOwned()
    {
        HostRun run = new HostRun().Play(ToMenu + "click Characters; wait 0.1; screen; click Prev; wait 0.1; screen; click Purchase; click Prev; wait 0.1; click Purchase; wait 0.1; screen; click Next; wait 0.1; click OK; wait 0.1; screen");
        string[] s = run.Screens;
        // The character screen switches to the Preview Camera and shows the owned Runner at index
        // 0.
        Assert.Contains("cameras: Preview Camera", s[0]);
        Assert.Contains("Description 0: \"Runner", s[0]);
        Assert.Contains("Purchase/Label: \"Purchased\"", s[0]);
        // Prev from index 0 wraps to 2, the Sprinter at 800, which 500 smiles cannot buy. One more
        // Prev reaches the Dodger at 1, and buying it leaves 100 smiles, so it cost 400.
        Assert.Contains("Description 2: \"Sprinter", s[1]);
        Assert.Contains("Purchase/Label: \"Purchase for 800\"", s[1]);
        Assert.Contains("not enough money", run.Output);
        Assert.Contains("Description 1: \"Dodger", s[2]);
        Assert.Contains("Purchase/Label: \"Purchased\"", s[2]);
        Assert.Contains("smiles 100", s[2]);
        Assert.Contains("CharactersShop 110", run.Save);
        // Next moves to the unowned Sprinter, and OK goes back to the last owned character and the
        // Main Camera.
        Assert.Contains("runner Runner(Clone)", s[3]);
        Assert.Contains("cameras: Main Camera", s[3]);
    }

    [Fact]
    public void Quests_ThreeStartWithTheRun_ADoneOneTicks_AndRewardsArePaidOnTheStartScreen()
    {
        HostRun run = new HostRun().Play(ToRun + "wait 2; screen; wait 12; screen; wait 50; screen; click Pause; wait 0.1; click Menu; wait 1.5; screen");
        string[] s = run.Screens;
        // Two seconds in, three quest descriptions are on the HUD, one of them a Run quest. One is
        // done by 14 seconds and all three by 64.
        Assert.Equal(3, s[0].Split('\n').Count(l => l.Contains("HUD/Quests/Quest(Clone)/Description")));
        Assert.Contains("Quest(Clone)/Description: \"- Run ", s[0]);
        Assert.Single(s[1].Split('\n'), l => l.Contains("Quest(Clone)/Done: on"));
        Assert.Equal(3, s[2].Split('\n').Count(l => l.Contains("Quest(Clone)/Done: on")));
        // Back on the start screen the 900-smile reward is paid, 500 + 900 = 1400, and the best
        // distance saved is over 300.
        Assert.Contains("Quest reward added.\\n900 smiles", s[3]);
        Assert.Equal(1400, HostRun.Number(s[3], @"smiles (\d+), shroomz"));
        Assert.True(HostRun.Number(run.Save, @"RunDistanceHigh (\d+)") > 300);
    }

    [Fact]
    public void Sound_MusicFollowsMenuRunAndSpeed_FootstepsRaiseDust_PickupsAndChaserSound()
    {
        string[] s = new HostRun().Play(ToMenu + "wait 1; screen; click Play; wait 9; tap Smile; wait 0.1; screen; wait 100; screen").Screens;
        // On the main menu, before any run, the music plays at volume 0.16 and pitch 1.30, and
        // footsteps and dust already show.
        Assert.Contains("music Menu Music playing, volume 0.16, pitch 1.30", s[0]);
        Assert.Contains("Footstep", s[0]);
        Assert.Contains("particles: Dust", s[0]);
        Assert.Contains("music Run Music playing", s[1]);
        Assert.Contains("Smile Pop", s[1]);
        // About 110 seconds into the run the chaser growls and the runner's death sound plays.
        Assert.Contains("Chaser Growl", s[2]);
        Assert.Contains("Runner Death", s[2]);
    }

    [Fact]
    public void Bundles_LoadWithProgress_TheIconTogglesItsDigit_AndOkRespawnsTheTiles()
    {
        HostRun run = new HostRun().Play(ToMenu + "wait 0.4; screen; wait 2; click Scenes; wait 0.1; screen; click BundleToggle; click OK; wait 2; screen");
        string[] s = run.Screens;
        // 0.4 seconds after the script reaches the menu, the bundle download shows its percentage.
        Assert.Matches("text Downloading/Progress: \"Downloading [0-9]+%...\"", s[0]);
        // Once loaded, the bundle tile makes the tile pool 5 against 4 at boot. Switching its
        // toggle off and pressing OK takes the pool back to 4, and the load message appears only
        // once in all the output.
        Assert.Contains("pools: tiles 5", s[1]);
        Assert.Contains("toggle StartPanel/ScenesPanel/Bundle 01/BundleToggle: on", s[1]);
        Assert.Contains("Bundle 01/Bought: \"Bought\"", s[1]);
        Assert.Contains("tiles_bundle_01 110", run.Save);
        Assert.Contains("pools: tiles 4", s[2]);
        Assert.Single(run.Output.Split('\n'), l => l.Contains("Tile_1010_bundle was loaded"));
    }

    [Fact]
    public void RatePrompt_ShowsOnTheFourthStart_CancelHidesIt_RateOpensTheStore()
    {
        HostRun run = new HostRun();
        // The first three starts of one run show no rate prompt, and the save left after them then
        // seeds a second run.
        for (int i = 0; i < 3; i++) Assert.DoesNotContain("RateMenu", run.Play("wait 0.2; screen").Output);
        HostRun second = new HostRun().WithSave(run.Save);
        // The fourth start shows RateMenu and Cancel hides it. The second run's own first start,
        // also a fourth, opens the store page from Rate.
        run.Play("wait 0.2; screen; click Cancel; wait 0.1; screen");
        Assert.Contains("button RateMenu/Rate", run.Screens[0]);
        Assert.DoesNotContain("RateMenu", run.Screens[1]);
        Assert.Contains("OpenURL => http://play.google.com/store/apps/details?id=com.example.runner", second.Play("wait 0.2; click Rate").Output);
    }

    [Fact]
    public void CameraHelpers_SwitchCamerasByTrigger_KeepExposureAndGyro_PlayTheVideo_AndTakeTaps()
    {
        HostRun run = new HostRun().Play("wait 0.5; screen; wait 0.5; screen; tap Particles; key Escape; wait 0.1; click Play; wait 8; key W; wait 9; key W; wait 9; key W; wait 5; screen", 3);
        string[] s = run.Screens;
        // Half a second after boot the main camera shows with its exposure and gyro settings. The
        // how-to video line changes between the dumps at 0.5 and 1 second, so the video is
        // playing.
        Assert.Contains("cameras: Main Camera; exposure 1.5; gyro 1/0.6; the screen stays on", s[0]);
        Assert.Contains("image BackImage", s[0]);
        Assert.NotEqual(s[0].Split('\n').First(l => l.Contains("HowToPanel/Video")), s[1].Split('\n').First(l => l.Contains("HowToPanel/Video")));
        // Tapping Particles logs MouseDown, and after three committed turns a camera switcher
        // trigger moves the view to the Side Camera.
        Assert.Contains("MouseDown", run.Output);
        Assert.Contains("CamSwitcher:Trigger => camera 1", run.Output);
        Assert.Contains("cameras: Side Camera", s[2]);
    }
}
