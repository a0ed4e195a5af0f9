// The game's two scenes, built in code as the engine's scene files would hold them: scene 0 loads
// scene 1; scene 1 places and wires every script of src/. Clips, sounds and textures are blank
// placeholders with names.
using System;
using System.Linq;
using AssetBundles;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;
using UnityStandardAssets.ImageEffects;

public static class Scenes
{
    /// <summary>
    /// Ground is the layer of the tile Ground and Wall boxes and of the spawner mask. Pickup is the
    /// layer of pooled pickup bodies and of Player.mask. Character is the layer of the runner body
    /// and the chaser's hand.
    /// </summary>
    public const int GroundLayer = 8, PickupLayer = 9, CharacterLayer = 10;
    /// <summary>
    /// Over one Run clip of TileClipSeconds, PlayerPoint moves TileLength units, and each tile
    /// carries TileFrames baked frames.
    /// </summary>
    public const float TileLength = 17.95f, TileClipSeconds = 6f;
    public const int TileFrames = 20;
    /// <summary>
    /// BuildWorld fills these two fields. CamSwitcherTriggers and BuildCanvas read them, so
    /// BuildWorld must run before the tiles and the canvas are built.
    /// </summary>
    static CamSwitcher camSwitcher;
    static CharactersPreviewCamera previewCamera;

    /// <summary>
    /// Scene 0 is a single LoadGame object; scene 1 is built by BuildGame when it is loaded.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene(0, () => Obj("LoadGame", null, typeof(LoadGame)));
        Engine.RegisterScene(1, BuildGame);
    }

    // ---- helpers ----

    static GameObject Obj(string name, Transform parent, params Type[] types)
    {
        // With worldPositionStays false, the local pose given later by At is taken relative to the
        // parent.
        GameObject go = new GameObject(name, types);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// Only yaw, about the Y axis, is set; the position and rotation are both local.
    /// </summary>
    static GameObject At(GameObject go, float x, float y, float z, float yaw = 0)
    {
        go.transform.localPosition = new Vector3(x, y, z);
        go.transform.localRotation = Quaternion.Euler(0, yaw, 0);
        return go;
    }

    /// <summary>
    /// The helper also sets the object's layer, so it decides which masks see the object. Triggers
    /// and decoration use layer 0.
    /// </summary>
    static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, int layer, bool trigger = false)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.center = center;
        box.size = size;
        box.isTrigger = trigger;
        go.layer = layer;
        return box;
    }

    static AudioClip Clip(string name) { return new AudioClip { name = name }; }
    static AudioClip[] Clips(params string[] names) { return names.Select(Clip).ToArray(); }

    /// <summary>Blank placeholder frames, made in reverse order: the scripts sort them by name.</summary>
    static Texture2D[] Frames(string prefix, int count)
    {
        // Frames("Tile_11", 20) yields Tile_11_19 down to Tile_11_00. The two-digit suffix makes
        // name order match number order for up to 100 frames.
        return Enumerable.Range(0, count).Reverse().Select(i => new Texture2D(1, 1) { name = prefix + "_" + i.ToString("00") }).ToArray();
    }

    static GameObject Ui(string name, Transform parent, params Type[] types)
    {
        // RectTransform comes first in the component list. ScreenView and the tap command tell UI
        // objects from world objects by this type.
        return Obj(name, parent, new[] { typeof(RectTransform) }.Concat(types).ToArray());
    }

    static Text Label(string name, Transform parent, string text)
    {
        Text label = Ui(name, parent, typeof(Text)).GetComponent<Text>();
        label.text = text;
        return label;
    }

    static Button ButtonOn(string name, Transform parent, params UnityAction[] onClick)
    {
        Button button = Ui(name, parent, typeof(Button)).GetComponent<Button>();
        foreach (UnityAction a in onClick) button.onClick.AddListener(a);
        return button;
    }

    static Button BackButton(string name, Transform parent, params UnityAction[] onClick)
    {
        Button button = ButtonOn(name, parent, onClick);
        button.gameObject.AddComponent<AndroidBackButton>();
        return button;
    }

    static Slider SliderOn(string name, Transform parent, float min, float max, float value, UnityAction<float> onChange)
    {
        Slider slider = Ui(name, parent, typeof(Slider)).GetComponent<Slider>();
        slider.minValue = min;
        slider.maxValue = max;
        // The start value is set before onChange is added, so building the slider never calls
        // onChange.
        slider.value = value;
        if (onChange != null) slider.onValueChanged.AddListener(onChange);
        return slider;
    }

    static Animator Animate(GameObject go, AnimatorState[] states, params AnimatorTransition[] transitions)
    {
        Animator animator = go.AddComponent<Animator>();
        animator.states = states;
        animator.transitions = transitions;
        return animator;
    }

    /// <summary>
    /// becomes stays null for the character's Jump, Avoid and Collision transitions. The tile rig
    /// passes true and false for Animating.
    /// </summary>
    static AnimatorTransition On(string parameter, string to, bool? becomes = null)
    {
        return new AnimatorTransition { parameter = parameter, to = to, becomes = becomes };
    }

    static AnimationEvent Event(float time, string function, int i = 0, float f = 0)
    {
        return new AnimationEvent { time = time, functionName = function, intParameter = i, floatParameter = f };
    }

    // ---- scene 1 ----

    static void BuildGame()
    {
        // Every manager shares the Game object; BuildCanvas later fetches them from it with
        // GetComponent.
        GameObject game = Obj("Game", null, typeof(GameData), typeof(GameManager), typeof(SoundManager), typeof(PoolManager),
            typeof(AnimationManager), typeof(CharactersPrefabs), typeof(SpawnerPrefabs), typeof(QuestManager), typeof(LoadAssets),
            typeof(Purchaser), typeof(GameGUI), typeof(RateMyApp), typeof(ScreenSleep));

        SoundManager sound = game.GetComponent<SoundManager>();
        sound.musicAudioSource = Obj("Music", game.transform, typeof(AudioSource)).GetComponent<AudioSource>();
        sound.musicAudioSource.loop = true;
        sound.musicClipsPublic = Clips("Menu Music", "Run Music");
        sound.playerSoundsPublic = Clips("Runner Hurt", "Runner Breath");
        sound.playerFootstepsPublic = Clips("Footstep 1", "Footstep 2", "Footstep 3", "Footstep 4");
        sound.smilesSoundsPublic = Clips("Smile Pop");
        sound.shroomzSoundsPublic = Clips("Shroom Pop");
        sound.playerDeathSoundsPublic = Clips("Runner Death");
        sound.enemySoundsPublic = Clips("Chaser Growl 1", "Chaser Growl 2");
        sound.defaultClipPublic = Clip("Default Sound");

        // The spawner mask sees only the Ground layer, which the tile Ground and Wall boxes use.
        game.GetComponent<SpawnerPrefabs>().maskPublic = 1 << GroundLayer;
        // BuildWorld runs first because the tile triggers need camSwitcher and BuildCanvas needs
        // previewCamera.
        BuildWorld();

        PoolManager pools = game.GetComponent<PoolManager>();
        // The pool keeps one instance of each prefab.
        pools.countOfInstances = 1;
        // Tile_1010 is mirrored and runs straight. Tile_11 turns the path by -90 and carries the
        // camera triggers. Tile_110 turns it by 90 and carries the standalone pickups. Each is
        // kept as a prefab and pooled by its Tile component.
        pools.prefabs = new[] { StartTile(), RunTile("Tile_1010", 1010, 0, true, null),
            RunTile("Tile_11", 11, -90, false, CamSwitcherTriggers), RunTile("Tile_110", 110, 90, false, StandalonePickups) }
            .Select(t => Engine.KeepAsPrefab(t).GetComponent<Tile>()).ToArray();
        // A smile adds 10 smiles and 0.05 speed. Its 0.6-high body is centred at 0.5, so it spans
        // 0.2 to 0.8.
        pools.smiles = new[] { Pickup("Smile", PowerUpType.smile, p => { p.addSmiles = 10; p.addSpeed = 0.05f; }, 0.6f, 0.5f) };
        pools.shroomz = new[] { Pickup("Shroom", PowerUpType.shroom, p => p.addShroomz = 1, 0.5f, 0.25f) };
        pools.powerUPs = new[] {
            Pickup("Bonus Life", PowerUpType.bonus, p => p.addLives = 1, 0.6f, 0.5f),
            Pickup("Bonus Avoid", PowerUpType.bonus, p => { p.powerUpEffect = PowerUpEffect.avoiding; p.addDifficulty = -1; }, 0.6f, 0.5f) };
        // Obstacles have no setup. Low spans 0 to 0.5, high spans 0.7 to 1.3, and wide spans 0 to
        // 1.2, all 1.2 wide.
        pools.obstacles = new[] {
            Pickup("Obstacle Low", PowerUpType.obstacle, null, 0.5f, 0.25f),
            Pickup("Obstacle High", PowerUpType.obstacle, null, 0.6f, 1.0f),
            Pickup("Obstacle Wide", PowerUpType.obstacle, null, 1.2f, 0.6f) };

        // The bundle variant of Tile_1010 is not mirrored and is registered under the same bundle
        // name that the Scenes panel icon uses.
        AssetBundleManager.RegisterPrefab("tiles_bundle_01", Engine.KeepAsPrefab(RunTile("Tile_1010_bundle", 1010, 0, false, null)));
        LoadAssets loadAssets = game.GetComponent<LoadAssets>();
        // The second entry pairs the bundle registered above with the prefab name it holds.
        loadAssets.bundleNames = new[] { "Android android", "tiles_bundle_01 Tile_1010_bundle" };
        // BUNDLES_URL wins when set. Otherwise the URL is the file URI of the AssetBundles folder
        // beside the executable, with a trailing slash.
        loadAssets.url = Environment.GetEnvironmentVariable("BUNDLES_URL") ?? new Uri(AppContext.BaseDirectory + "AssetBundles/").AbsoluteUri;

        // Character order, 0 to 2, matches the Model number, the prices and the descriptions on
        // the characters panel.
        game.GetComponent<CharactersPrefabs>().characterPrefabsPublic = new[] {
            Character("Runner", 0), Character("Dodger", 1), Character("Sprinter", 2) };

        BuildCanvas(game);
    }

    static void BuildWorld()
    {
        GameObject cameraParent = Obj("CameraParent", null, typeof(CameraParent));
        GameObject rot = Obj("CamerasRot", cameraParent.transform, typeof(CamSwitcher));
        cameraParent.GetComponent<CameraParent>().camerasRotPublic = rot.transform;
        GameObject main = Obj("Main Camera", rot.transform, typeof(Camera), typeof(Tonemapping), typeof(SetCameraBrightness));
        GameObject side = Obj("Side Camera", rot.transform, typeof(Camera));
        // The side camera starts disabled, so the main camera is the only enabled one.
        side.GetComponent<Camera>().enabled = false;
        camSwitcher = rot.GetComponent<CamSwitcher>();
        // The main camera is index 0 and the side camera is index 1 in cameras.
        camSwitcher.cameras = new[] { main.GetComponent<Camera>(), side.GetComponent<Camera>() };

        GameObject preview = Obj("PreviewRig", null, typeof(CharactersPreviewCamera));
        previewCamera = preview.GetComponent<CharactersPreviewCamera>();
        Obj("Preview Camera", preview.transform, typeof(Camera));

        Obj("Gyro", null, typeof(FirstPersonController), typeof(SetMouselookGyroSensetivity));
        // The listener follows the CameraParent.
        Obj("Listener", null, typeof(SetPositionFromTarget)).GetComponent<SetPositionFromTarget>().target = cameraParent.transform;
        // The particles sit at (0, 3, -2) with a unit box on layer 0.
        GameObject particles = At(Obj("Particles", null, typeof(ParticleSystem), typeof(ParticlesInteraction)), 0, 3, -2);
        Box(particles, Vector3.zero, Vector3.one, 0);
    }

    /// <summary>The start tile: code 0, the character switcher on its root, the loop helper beside its CameraAnimation.</summary>
    static GameObject StartTile()
    {
        GameObject tile = RunTile("Tile_Start", 0, 0, false, null);
        CameraAnimation cameraAnimation = tile.GetComponentInChildren<CameraAnimation>();
        // The start tile's CameraAnimation object also gets StartSceneAnimHelper, with loop start
        // frames 7 and 8.
        cameraAnimation.gameObject.AddComponent<StartSceneAnimHelper>().randomLoopStartFrames = new float[] { 7, 8 };
        StartScene_CharacterSwitcher switcher = tile.AddComponent<StartScene_CharacterSwitcher>();
        // The three figures hang under the player point at x = 0.8 × (i − 1), giving -0.8, 0 and
        // 0.8, and 1.5 along z.
        switcher.characters = Enumerable.Range(0, 3).Select(i =>
            At(Obj("Figure " + i, cameraAnimation.playerTr, typeof(MeshRenderer)), 0.8f * (i - 1), 0, 1.5f).transform).ToArray();
        return tile;
    }

    /// <summary>A tile: its Animator plays the camera clip over baked frames and moves the runner's point 17.95 units along the path.</summary>
    static GameObject RunTile(string name, int code, float pathYaw, bool mirrored, Action<Transform> extras)
    {
        GameObject tile = Obj(name, null, typeof(Tile));
        tile.GetComponent<Tile>().directionCode = code;
        // Mirroring is a negative X scale on the tile root, which flips everything under it.
        if (mirrored) tile.transform.localScale = new Vector3(-1, 1, 1);
        GameObject rig = At(Obj("Rig", tile.transform), 0, 0, 0, pathYaw);
        // PlayerPoint is turned 180° so its forward points down -Z, the way the Run state moves
        // it. The camera sits 1.6 up and 2.5 behind in PlayerPoint's space.
        GameObject playerPoint = At(Obj("PlayerPoint", rig.transform), 0, 0, 0, 180);
        GameObject cameraPoint = At(Obj("CameraPoint", playerPoint.transform), 0, 1.6f, -2.5f);
        // Event times are written in twentieths. LoopStart is at 0.3, LookDirection at 0.33,
        // LoopEnd at 0.525 with float 7, and AnimationEnd at 1 with int -1. LookDirection passes 1
        // for code 11, 2 for code 110 and 0 otherwise. Animating true enters Run and false returns
        // to Default.
        float frame = 1f / TileFrames;
        Animate(rig, new[] {
            new AnimatorState { name = "Default", loop = true },
            new AnimatorState { name = "Run", length = TileClipSeconds, movedPath = "PlayerPoint", moveTo = new Vector3(0, 0, -TileLength),
                events = new[] { Event(6 * frame, "LoopStart"), Event(6.6f * frame, "LookDirection", code == 11 ? 1 : code == 110 ? 2 : 0),
                    Event(10.5f * frame, "LoopEnd", 0, 7), Event(1f, "AnimationEnd", -1) } } },
            On("Animating", "Run", true), On("Animating", "Default", false));
        CameraAnimation cameraAnimation = rig.AddComponent<CameraAnimation>();
        cameraAnimation.framesSeqs = Frames(name, TileFrames);
        cameraAnimation.camera = cameraPoint.transform;
        cameraAnimation.playerTr = cameraAnimation.cameraTarget = playerPoint.transform;
        // Loop frames 6 and 10 match the LoopStart and LoopEnd events at frames 6 and 10.5.
        cameraAnimation.loopStartFrame = 6;
        cameraAnimation.loopEndFrame = 10;
        cameraAnimation.moveForwardFrame = cameraAnimation.moveLeftFrame = cameraAnimation.moveRightFrame = 12;

        // The ground is centred at z -9 and is 20 long, so it covers z 1 to -19, beyond the 17.95
        // run; its top is at y 0. The wall spans x 3.5 to 4.5 and is 4 high.
        Box(Obj("Ground", rig.transform), new Vector3(0, -0.5f, -9), new Vector3(6, 1, 20), GroundLayer);
        Box(Obj("Wall", rig.transform), new Vector3(4, 2, -9), new Vector3(1, 4, 20), GroundLayer);
        // The start tile, code 0, gets no spawner. The spawner is turned 180°, so its points at
        // local z 4 and 11 land at rig z -4 and -11, along the run.
        if (code != 0)
        {
            GameObject spawner = At(Obj("Spawner", rig.transform, typeof(Spawner)), 0, 2, 0, 180);
            At(Obj("Point 1", spawner.transform), 0, 0, 4);
            At(Obj("Point 2", spawner.transform), 0, 0, 11);
        }
        // extras run last and receive the rig, so their objects move with the tile's path yaw.
        if (extras != null) extras(rig.transform);
        return tile;
    }

    static void CamSwitcherTriggers(Transform rig)
    {
        // The trigger at z -4 gets numb 1 and the one at z -14 gets numb 0; each object's name
        // carries its numb.
        int n = 0;
        foreach (float z in new[] { -4f, -14f })
        {
            GameObject trigger = Obj("CamTrigger " + (1 - n), rig, typeof(CamSwitcher_Trigger));
            Box(trigger, new Vector3(0, 1, z), new Vector3(6, 3, 1), 0, true);
            CamSwitcher_Trigger t = trigger.GetComponent<CamSwitcher_Trigger>();
            t.camSwitcher = camSwitcher;
            t.numb = 1 - n++;
        }
    }

    static void StandalonePickups(Transform rig)
    {
        // The standalone pickups sit on layer 0, outside the Pickup layer set in Player.mask: the
        // smile at x 1.5, z -8 and the shroom at x -1.5, z -10.
        GameObject smile = At(Obj("Standalone Smile", rig, typeof(Smile), typeof(Animator), typeof(SpriteRenderer)), 1.5f, 1, -8);
        Box(smile, Vector3.zero, Vector3.one * 0.6f, 0);
        Obj("Sparks", smile.transform, typeof(ParticleSystem));
        GameObject shroom = At(Obj("Standalone Shroom", rig, typeof(Shroom)), -1.5f, 0.3f, -10);
        Box(shroom, Vector3.zero, Vector3.one * 0.5f, 0);
        Obj("Cap", shroom.transform, typeof(MeshRenderer));
        Obj("Sparks", shroom.transform, typeof(ParticleSystem));
    }

    /// <summary>A pooled pickup or obstacle: Powerup on the root, its collider on a child (the runner takes the hit's parent).</summary>
    static Transform Pickup(string name, PowerUpType type, Action<Powerup> setup, float height, float centerY)
    {
        // The Powerup sits on the root and the collider on its child Body, on the Pickup layer.
        // Bodies are 0.6 wide, or 1.2 for obstacles, and 0.4 deep. Only smiles get an Animator.
        GameObject root = Obj(name, null, typeof(Powerup));
        Powerup powerup = root.GetComponent<Powerup>();
        powerup.powerUpType = type;
        if (setup != null) setup(powerup);
        GameObject body = Obj("Body", root.transform, typeof(MeshRenderer));
        Box(body, new Vector3(0, centerY, 0), new Vector3(type == PowerUpType.obstacle ? 1.2f : 0.6f, height, 0.4f), PickupLayer);
        Obj("Sparks", root.transform, typeof(ParticleSystem));
        if (type == PowerUpType.smile) root.AddComponent<Animator>();
        return Engine.KeepAsPrefab(root).transform;
    }

    /// <summary>A character: the runner (under its Rigidbody) and beside it the chaser, which wakes with its runner.</summary>
    static Transform Character(string name, int number)
    {
        GameObject root = Obj(name, null);
        GameObject runner = Obj("Runner", root.transform, typeof(Player), typeof(AudioSource), typeof(Rigidbody));
        runner.GetComponent<Player>().mask = 1 << PickupLayer;
        runner.GetComponent<AudioSource>().clip = Clip("Runner Hit");
        // The runner's box is centred at 0.9 and 1.8 high, so it spans from the feet to 1.8.
        Box(runner, new Vector3(0, 0.9f, 0), new Vector3(0.5f, 1.8f, 0.5f), CharacterLayer);
        GameObject model = Obj("Model " + number, runner.transform);
        // Run Tree loops every 0.5 s, moving Foot from 0.3. Jump and Avoiding last 0.8 s and
        // Collision 0.6 s, and each returns to Run Tree. ScreenView.Describe names the same four
        // states.
        Animate(model, new[] {
            new AnimatorState { name = "Run Tree", loop = true, length = 0.5f, movedPath = "Foot", moveFrom = new Vector3(0, 0.3f, 0) },
            new AnimatorState { name = "Jump Tree", length = 0.8f, next = "Run Tree" },
            new AnimatorState { name = "Avoiding Tree", length = 0.8f, next = "Run Tree" },
            new AnimatorState { name = "Collision Tree", length = 0.6f, next = "Run Tree" } },
            On("Jump", "Jump Tree"), On("Avoid", "Avoiding Tree"), On("Collision", "Collision Tree"));
        Obj("Body", model.transform, typeof(SkinnedMeshRenderer));
        GameObject foot = At(Obj("Foot", model.transform, typeof(PlayerFootSounds)), 0, 0.3f, 0);
        Obj("Dust", foot.transform, typeof(ParticleSystem));

        // The chaser is the runner's sibling under the character root. Its Hand is a 1 × 2 × 1.6
        // trigger on the Character layer.
        GameObject chaser = Obj("Chaser", root.transform, typeof(Enemy), typeof(AudioSource), typeof(ParticleSystem));
        Box(Obj("Hand", chaser.transform), new Vector3(0, 1, 0), new Vector3(1, 2, 1.6f), CharacterLayer, true);
        return Engine.KeepAsPrefab(root).transform;
    }

    // ---- the canvas ----

    static void BuildCanvas(GameObject game)
    {
        Transform canvas = Ui("Canvas", game.transform).transform;
        GameGUI gui = game.GetComponent<GameGUI>();

        GameObject baked = Ui("BakedImage", canvas, typeof(RawImage), typeof(BakedCameraCanvas));
        baked.GetComponent<BakedCameraCanvas>().bakedimageRawImage = baked.GetComponent<RawImage>();
        // previewCamera comes from BuildWorld and is pointed at the baked image.
        previewCamera.bakedAnimImage = baked.transform;
        Ui("BackImage", canvas, typeof(Image), typeof(PrerenderedBackImage));

        // HUD (GameState.gameplay)
        Transform hud = Ui("HUD", canvas).transform;
        // The swipe command drives the first ControlInputs it finds, which is this one.
        ControlInputs swipe = Ui("SwipeArea", hud, typeof(ControlInputs)).GetComponent<ControlInputs>();
        Label("Smiles", hud, "").gameObject.AddComponent<FunOMeter>();
        Ui("Lives", hud, typeof(LayoutElement), typeof(HealthIndicator));
        ButtonOn("Pause", hud, gui.PauseUnpauseGame);
        ButtonOn("Go", hud, swipe.SetMoveDirectionPublic);
        QuestManager quests = game.GetComponent<QuestManager>();
        quests.questListScrollView = Ui("Quests", hud).transform;
        quests.questUI_Prefab = QuestPrefab();

        // Overlays outside the state panels
        Text fps = Label("FPS", canvas, "");
        GameObject message = Label("Message", canvas, "").gameObject;
        message.AddComponent<Animator>();
        message.AddComponent<InGameMessage>();
        GameObject downloading = Ui("Downloading", canvas);
        // LoadAssets writes its progress into this label inside the Downloading overlay.
        game.GetComponent<LoadAssets>().uiText = Label("Progress", downloading.transform, "");
        GameObject rate = Ui("RateMenu", canvas);
        RateMyApp rateMyApp = game.GetComponent<RateMyApp>();
        rateMyApp.rateMyAppMenu = rate.transform;
        Label("Question", rate.transform, "Do you like the game? Rate it!");
        ButtonOn("Rate", rate.transform, rateMyApp.Rate);
        ButtonOn("Cancel", rate.transform, rateMyApp.Cancel);

        // Pause (GameState.pause)
        Transform pause = Ui("PausePanel", canvas).transform;
        ButtonOn("Pause", pause, gui.PauseUnpauseGame);
        ButtonOn("Menu", pause, gui.GoToMainMenu);

        // Death (GameState.death)
        Transform death = Ui("DeathPanel", canvas).transform;
        // Object names drop the spaces and texts keep them: "Best Distance" becomes object
        // BestDistance with text "Best Distance = ".
        death.gameObject.AddComponent<Statistics>().textFields = new[] { "Distance", "Best Distance", "Time", "Best Time", "Collisions" }
            .Select(n => Label(n.Replace(" ", ""), death, n + " = ")).ToArray();
        GameObject shroomz = Ui("Shroomz", death, typeof(Button), typeof(Animator), typeof(UseShroomzButton));
        Label("Label", shroomz.transform, "");
        // The Shroomz and Ad buttons each call a component on their own object.
        shroomz.GetComponent<Button>().onClick.AddListener(shroomz.GetComponent<UseShroomzButton>().ShroomzButton);
        GameObject ad = Ui("Ad", death, typeof(Button), typeof(Animator), typeof(UnityADS_Test));
        ad.GetComponent<Button>().onClick.AddListener(ad.GetComponent<UnityADS_Test>().ShowRewardedAdPublic);
        ButtonOn("Menu", death, gui.GoToMainMenu);

        // Start screen (GameState.startScene) with one panel per StartMenuState
        Transform start = Ui("StartPanel", canvas).transform;
        Transform main = Ui("MainMenu", start).transform;
        ButtonOn("Play", main, gui.StartGame);
        string[] windows = { "MainMenu", "Options", "HowTo", "About", "Skills", "Characters", "Shop", "Scenes" };
        // Index 0 is the main menu itself, so buttons start at 1. `int n = i` gives each lambda
        // its own copy, because all iterations share the for variable.
        for (int i = 1; i < windows.Length; i++) { int n = i; ButtonOn(windows[i], main, () => gui.MainMenuSwitchWindows(n)); }
        UnityAction toMain = () => gui.MainMenuSwitchWindows(0);

        Transform options = Ui("OptionsPanel", start).transform;
        foreach (string parameter in new[] { "MusicVolume", "EnemySoundVolume" })
        {
            // The value 5 is set before OnValChange is added, and parameterName is set before it,
            // so building sends nothing.
            GameObject sliderObject = SliderOn(parameter, options, 0, 10, 5, null).gameObject;
            SliderParameter sp = sliderObject.AddComponent<SliderParameter>();
            sp.parameterName = parameter;
            sliderObject.GetComponent<Slider>().onValueChanged.AddListener(sp.OnValChange);
        }
        // The speed slider runs from 0 to 4, starts at 1, and calls AnimationSpeedSlider on
        // change.
        SliderOn("Speed", options, 0, 4, 1, game.GetComponent<AnimationManager>().AnimationSpeedSlider);
        GameObject fpsToggle = Ui("FpsToggle", options, typeof(Toggle));
        fpsToggle.GetComponent<Toggle>().onValueChanged.AddListener(b => fps.GetComponent<FPSCounter>().OnOff(b));
        fps.gameObject.AddComponent<FPSCounter>().button = fpsToggle.GetComponent<Toggle>();
        ButtonOn("Save", options, game.GetComponent<GameData>().SaveDataPublic);
        BackButton("Back", options, toMain);

        Transform howTo = Ui("HowToPanel", start).transform;
        // The how-to video plays a 10-frame image sequence.
        Ui("Video", howTo, typeof(RawImage), typeof(VideoPlayer)).GetComponent<VideoPlayer>().imageSequence = Frames("HowTo", 10);
        BackButton("Back", howTo, toMain);

        Transform about = Ui("AboutPanel", start).transform;
        Label("Credits", about, "An endless runner over pre-rendered tiles.");
        BackButton("Back", about, toMain);

        Transform skills = Ui("SkillsPanel", start, typeof(SkillsList)).transform;
        BackButton("Back", skills, toMain);

        Transform characters = Ui("CharactersPanel", start).transform;
        CharactersScreen screen = characters.gameObject.AddComponent<CharactersScreen>();
        // Prices are indexed by character: 0, 400 and 800.
        screen.charactersPrices = new[] { 0, 400, 800 };
        string[] descriptions = { "Runner\nRuns and never gives up.", "Dodger\nShrugs off half of the hits.", "Sprinter\nFast on the feet." };
        screen.descriptions = descriptions.Select((d, i) => Label("Description " + i, characters, d).transform).ToArray();
        // Listeners run in the order added: SwitchCharacter first, then UpdateDescriptions.
        ButtonOn("Prev", characters, () => gui.SwitchCharacter(-1), screen.UpdateDescriptions);
        ButtonOn("Next", characters, () => gui.SwitchCharacter(1), screen.UpdateDescriptions);
        GameObject purchase = Ui("Purchase", characters, typeof(Button), typeof(Animator));
        purchase.GetComponent<Button>().onClick.AddListener(screen.Purchase);
        screen.purchaseButtonAnimator = purchase.GetComponent<Animator>();
        screen.purchaseButtonText = Label("Label", purchase.transform, "");
        // OK runs OkButton, then returns to the main menu.
        screen.okButton = BackButton("OK", characters, screen.OkButton, toMain).gameObject;

        Transform shop = Ui("ShopPanel", start, typeof(DailyPlayReward)).transform;
        BackButton("Back", shop, toMain);

        Transform scenes = Ui("ScenesPanel", start, typeof(SceneBundlesExplorer)).transform;
        GameObject icon = Ui("Bundle 01", scenes, typeof(SceneBundleIcon));
        SceneBundleIcon bundleIcon = icon.GetComponent<SceneBundleIcon>();
        bundleIcon.bundleName = "tiles_bundle_01";
        bundleIcon.toggle = Ui("BundleToggle", icon.transform, typeof(Toggle)).GetComponent<Toggle>();
        bundleIcon.toggle.onValueChanged.AddListener(bundleIcon.ToggleSwitch);
        // sceneToggleFolders holds NotBought at index 0 and Bought at index 1.
        bundleIcon.sceneToggleFolders = new[] { Label("NotBought", icon.transform, "Not bought").gameObject, Label("Bought", icon.transform, "Bought").gameObject };
        BackButton("OK", scenes, scenes.GetComponent<SceneBundlesExplorer>().MenuOkButton, toMain);
        // The panel starts inactive, so PrintUi skips it and its subtree.
        scenes.gameObject.SetActive(false);

        // startMenuParents must keep the order of windows, since MainMenuSwitchWindows(n) uses the
        // same index n.
        gui.guiParents = new[] { hud, pause, death, start };
        gui.startMenuParents = new[] { main, options, howTo, about, skills, characters, shop, scenes };
    }

    static Transform QuestPrefab()
    {
        // The quest template has a description label and a Done toggle and no parent; it is kept
        // as a prefab.
        GameObject quest = Ui("Quest", null, typeof(Quest));
        Quest q = quest.GetComponent<Quest>();
        q.descrUIText = Label("Description", quest.transform, "");
        q.completeToggle = Ui("Done", quest.transform, typeof(Toggle)).GetComponent<Toggle>();
        return Engine.KeepAsPrefab(quest).transform;
    }
}
