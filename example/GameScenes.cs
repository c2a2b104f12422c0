/*
 * Register builds the shared assets once and registers two scene builders, which Host.LoadScene
 * runs when a scene of that name loads. BuildAssets runs at once inside Register and fills the
 * static fields that BuildGameplay later hands to the scene's components, so Register must come
 * before the Gameplay scene loads. BuildGameplay creates the hero, cameras, platform track,
 * destroyer, death floor, UI screens and menu, and links them to each other by field. Hold drives
 * the button through Host and then steps frames until GameManager.touchingPlatform is set.
 */
using System.Collections.Generic;
using System.Reflection;
using TalviZa.JumpyVoxel;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The engine's part of the game: the scenes "Loading" and "Gameplay", the Resources and prefabs, with
/// the fields the editor would fill. Art is blank placeholders. Tuned so that a hold of about 0.3 to
/// 0.8 s reaches the next platform.
/// </summary>
public static class GameScenes
{
    /// <summary>
    /// The mesh resources, named x_&lt;hero&gt;_&lt;part&gt; such as x_JumpyMax_Head, and the hero
    /// model's children, named hero_part_&lt;part&gt; such as hero_part_Head, both come from this
    /// one list of three parts.
    /// </summary>
    private static readonly string[] bodyParts = { "Head", "Body", "Legs" };
    /// <summary>
    /// Set on the first Register. Without it, a second call would append every resource again,
    /// because AddResource adds to a list and does not replace.
    /// </summary>
    private static bool registered;
    /// <summary>
    /// The asset fields below are null until BuildAssets runs. After that, BuildGameplay reads them
    /// on every build of the Gameplay scene, so all builds share the same objects.
    /// </summary>
    private static GameObject flagPrefab;
    private static Transform fxPrefab;
    private static Transform decorationPrefab;
    private static Material platformMaterial;
    private static Material invisibleMaterial;
    private static AudioClip[] heroSounds;
    private static AudioClip menuSong;

    public static void Register()
    {
        if (registered)
        {
            return;
        }

        registered = true;
        // Host.BuildAssets calls the builder right away in asset mode. These objects therefore sit
        // outside every scene, and the fields are set before either scene builder can run.
        Host.BuildAssets(BuildAssets);
        Host.RegisterScene("Loading", BuildLoading);
        Host.RegisterScene("Gameplay", BuildGameplay);
    }

    /// <summary>
    /// Press, play the seconds, release, then play on until the hero stands again (at most 3 s).
    /// </summary>
    public static void Hold(float seconds)
    {
        // Press and Release each take effect on the frame after the call, so the held time is the
        // given seconds counted in whole frames.
        Host.Press();
        Host.Play(seconds);
        Host.Release();
        // The short extra play lets the hero leave the platform it jumps from. Without it, the
        // loop below could still see touchingPlatform true and stop at once.
        Host.Play(0.1f);
        // Ends as soon as touchingPlatform is true, otherwise after 174 frames. A jump that never
        // lands simply returns.
        for (int frame = 0; frame < 174 && !GameManager.touchingPlatform; frame++)
        {
            Host.Frame();
        }
    }

    private static void BuildAssets()
    {
        platformMaterial = new Material { name = "Platform" };
        invisibleMaterial = new Material { name = "Invisible" };
        // All four platforms go under Platforms/City with levelRequired 1, 1, 2 and 3; only Still
        // has no moveType.
        Host.AddResource("Platforms/City/Still", MakePlatform("Still", 1, null));
        Host.AddResource("Platforms/City/Falling", MakePlatform("Falling", 1, MovablePlatform.MoveType.TIMED_FELL));
        Host.AddResource("Platforms/City/UpAndDown", MakePlatform("UpAndDown", 2, MovablePlatform.MoveType.UP_AND_DOWN));
        Host.AddResource("Platforms/City/FrontAndBack", MakePlatform("FrontAndBack", 3, MovablePlatform.MoveType.FRONT_AND_BACK));
        Host.AddResource("Coinpacks/Row", MakeCoinPack());
        foreach (string hero in new[] { "JumpyMax", "JumpyMia" })
        {
            foreach (string part in bodyParts)
            {
                string meshName = "x_" + hero + "_" + part;
                Host.AddResource("Characters/" + meshName, new Mesh { name = meshName });
            }
        }

        flagPrefab = new GameObject("Flag");
        // The flag's trigger hangs 2.35 below the flag. Its 4 by 10 footprint matches the platform
        // collider's x and z size.
        GameObject zone = Child(flagPrefab, "FlagZone", new Vector3(0, -2.35f, 0));
        zone.tag = "FlagZone";
        BoxCollider zoneBox = zone.AddComponent<BoxCollider>();
        zoneBox.isTrigger = true;
        zoneBox.size = new Vector3(4, 3, 10);

        fxPrefab = new GameObject("Fx").transform;
        decorationPrefab = new GameObject("Decoration").transform;
        // Eight clips, named hero_0 to hero_7; BuildGameplay gives this same array to the hero.
        heroSounds = new AudioClip[8];
        for (int i = 0; i < heroSounds.Length; i++)
        {
            heroSounds[i] = new AudioClip { name = "hero_" + i };
        }

        menuSong = new AudioClip { name = "menu" };
    }

    /// <summary>
    /// Builds one platform prefab tagged Floor. A null moveType returns a still platform with no
    /// MovablePlatform or MaterialChange; any other value adds both.
    /// </summary>
    private static GameObject MakePlatform(string name, int levelRequired, MovablePlatform.MoveType? moveType)
    {
        var go = new GameObject(name) { tag = "Floor" };
        go.AddComponent<BoxCollider>().size = new Vector3(4, 1, 10);
        go.AddComponent<MeshRenderer>().material = platformMaterial;
        Platform platform = go.AddComponent<Platform>();
        platform.levelRequired = levelRequired;
        platform.heightRandomRange = new Vector2(-0.3f, 0.3f);
        platform.sideRandomRange = new Vector2(-1f, 1f);
        if (moveType == null)
        {
            return go;
        }

        MovablePlatform mover = go.AddComponent<MovablePlatform>();
        mover.moveType = moveType.Value;
        mover.delayToStart = 2f;
        // Falling platforms get speed -6, and the three moving kinds get 1.5.
        mover.speed = moveType == MovablePlatform.MoveType.TIMED_FELL ? -6f : 1.5f;
        mover.alternateTime = 1f;
        mover.trembleSpeed = 0.05f;
        mover.trembleIntensity = 0.05f;
        // The MaterialChange sits on the same object and gets both shared materials, the current
        // one and the invisible one.
        mover.changeMaterial = go.AddComponent<MaterialChange>();
        mover.changeMaterial.matCurrent = platformMaterial;
        mover.changeMaterial.matInvisible = invisibleMaterial;
        return go;
    }

    private static GameObject MakeCoinPack()
    {
        var pack = new GameObject("Coins");
        // i runs -1, 0, 1, giving three coins at z -2.5, 0 and 2.5, each 2 below the pack's
        // origin.
        for (int i = -1; i <= 1; i++)
        {
            GameObject coin = Child(pack, "Coin", new Vector3(0, -2, 2.5f * i));
            coin.tag = "Coin";
            BoxCollider box = coin.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(1, 1, 2);
            coin.AddComponent<MeshRenderer>().material = platformMaterial;
            // Each coin gets its own Animator, which is handed to its ShuffleAnimation.
            coin.AddComponent<ShuffleAnimation>().animator = coin.AddComponent<Animator>();
        }

        return pack;
    }

    /// <summary>
    /// The Loading scene holds one object carrying Loading and StartGoogleServices.
    /// </summary>
    private static void BuildLoading()
    {
        var loading = new GameObject("Loading");
        loading.AddComponent<Loading>();
        loading.AddComponent<StartGoogleServices>();
    }

    private static void BuildGameplay()
    {
        var hero = new GameObject("Hero") { tag = "Player" };
        hero.transform.position = new Vector3(0, 1, 0);
        hero.AddComponent<Rigidbody>();
        hero.AddComponent<BoxCollider>();
        JumpyHero jumpyHero = hero.AddComponent<JumpyHero>();
        jumpyHero.jumpForce = new Vector3(0, 30, 40);
        jumpyHero.jumpTorque = 1f;
        jumpyHero.minChargeIntensity = 0.27f;
        jumpyHero.chargeSpeed = 0.5f;
        jumpyHero.gravityIntensity = -25f;
        jumpyHero.rotationStabilityRange = new Vector2(-30, 30);
        jumpyHero.jumpRotationModifier = new Vector3(-10, 0, 0);
        jumpyHero.heroSounds = heroSounds;
        GameObject model = Child(hero, "Model", Vector3.zero);
        // myAnimator is not public, so Set writes it by reflection. The Animator sits on the Model
        // child, not on the hero itself.
        Set(jumpyHero, "myAnimator", model.AddComponent<Animator>());
        foreach (string part in bodyParts)
        {
            // Three empty MeshFilters, named hero_part_Head, hero_part_Body and hero_part_Legs.
            Child(model, "hero_part_" + part, Vector3.zero).AddComponent<MeshFilter>();
        }

        GameObject arc = Child(hero, "AimingArc", Vector3.zero);
        LaunchArcRenderer arcRenderer = arc.AddComponent<LaunchArcRenderer>();
        arcRenderer.lr = arc.AddComponent<LineRenderer>();
        arcRenderer.angle = 53f;

        var mainCamera = new GameObject("Main Camera");
        mainCamera.transform.position = new Vector3(0, 6, -10);
        SmoothFollow follow = mainCamera.AddComponent<SmoothFollow>();
        follow.target = hero.transform;
        follow.heightToStop = -3f;
        // As a child of the hero, the victory camera moves with it, offset by (3, 2, 5) and turned
        // 210 degrees about y.
        GameObject victoryCamera = Child(hero, "VictoryCamera", new Vector3(3, 2, 5));
        victoryCamera.transform.rotation = Quaternion.Euler(10, 210, 0);

        JumpyView view = hero.AddComponent<JumpyView>();
        // One fxPrefab serves all five effects.
        view.flightFx = view.jumpFx = view.hitFx = view.stompFx = view.coinFx = fxPrefab;
        view.mainCamera = mainCamera.AddComponent<Camera>();
        view.victoryCamera = victoryCamera.AddComponent<Camera>();

        var track = new GameObject("Platforms");
        PlatformManager platformManager = track.AddComponent<PlatformManager>();
        platformManager.spawnDistanceRange = new Vector2(1f, 1.5f);
        // startPlatformAmount is not public, so it goes through Set; the spawned list starts
        // empty.
        Set(platformManager, "startPlatformAmount", 3);
        platformManager.plataformsSpawned = new List<GameObject>();
        platformManager.flag = flagPrefab;
        platformManager.bonusPlatformEvery = 2;
        platformManager.minimumPlatformCount = 4;

        var destroyer = new GameObject("PlatformDestroyer");
        // The centre (0, -80, -16) with size 50 by 200 by 10 spans y from -180 to 20 and z from
        // -21 to -11. characterDistance -16 equals its z, and the kinematic Rigidbody is not moved
        // by physics.
        destroyer.transform.position = new Vector3(0, -80, -16);
        destroyer.AddComponent<Rigidbody>().isKinematic = true;
        destroyer.AddComponent<BoxCollider>().size = new Vector3(50, 200, 10);
        PlatformDestroyer platformDestroyer = destroyer.AddComponent<PlatformDestroyer>();
        platformDestroyer.characterDistance = -16f;
        platformDestroyer.platformManager = platformManager;

        var deathFloor = new GameObject("DeathFloor") { tag = "Death" };
        // Centred at z 900 and 2000 long, the floor covers z from -100 to 1900 and x from -100 to
        // 100, 10 below the start.
        deathFloor.transform.position = new Vector3(0, -10, 900);
        deathFloor.AddComponent<BoxCollider>().size = new Vector3(200, 1, 2000);

        GameObject gameplayScreen = new GameObject("GameplayScreen");
        // The screen is deactivated before GameManager is added. GameManager's OnEnable resets the
        // score, hooks the hero's callbacks and enables the hero, and it runs only when this
        // screen is switched on.
        gameplayScreen.SetActive(false);
        GameManager gameManager = gameplayScreen.AddComponent<GameManager>();
        gameManager.hero = jumpyHero;
        gameManager.scoreText = MakeText(gameplayScreen, "ScoreText");
        // The game-over panel and the victory screen are root objects. They stay inactive until
        // Death or Victory switches them on.
        gameManager.gameOverPanel = new GameObject("GameOverPanel");
        gameManager.gameOverPanel.SetActive(false);
        // The text names commands in the "click OBJECT METHOD" form that Program reads.
        MakeText(gameManager.gameOverPanel, "GameOverText").text = "Game over: click Hero ReviveHero, or click GameplayScreen BackToMenu";
        gameManager.victoryScreen = new GameObject("VictoryScreen");
        gameManager.victoryScreen.SetActive(false);
        gameManager.victoryScreen.AddComponent<VictoryScreen>().levelText = MakeText(gameManager.victoryScreen, "VictoryLevelText");

        var settings = new GameObject("Settings");
        // Settings and Heroes start inactive and are only handed to the menu.
        settings.SetActive(false);
        settings.AddComponent<BasicSetup>();
        var heroes = new GameObject("Heroes");
        heroes.SetActive(false);

        var menu = new GameObject("MainMenu");
        MainMenuScreen menuScreen = menu.AddComponent<MainMenuScreen>();
        menuScreen.gameplayScreen = gameplayScreen;
        menuScreen.heroPurchaseScreen = heroes;
        menuScreen.gameConfiguration = settings;
        menuScreen.platformManager = platformManager;
        menuScreen.levelText = MakeText(menu, "LevelText");
        menuScreen.nextCharacterText = MakeText(menu, "JumpsLeftText");
        menuScreen.coinCounter = MakeText(menu, "CoinText");
        menuScreen.removeAdsButton = Child(menu, "RemoveAdsButton", Vector3.zero);
        menuScreen.menuSong = menuSong;

        new GameObject("Spawner").AddComponent<spawn_Prefabs_01>().prefab = decorationPrefab;
    }

    /// <summary>
    /// SetParent with worldPositionStays false keeps local values, and localPosition then places
    /// the child at the given offset from its parent.
    /// </summary>
    private static GameObject Child(GameObject parent, string name, Vector3 localPosition)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        child.transform.localPosition = localPosition;
        return child;
    }

    private static Text MakeText(GameObject parent, string name)
    {
        return Child(parent, name, Vector3.zero).AddComponent<Text>();
    }

    private static void Set(object target, string field, object value)
    {
        // A public field, a private field of a base class or a wrong name makes GetField return
        // null, and SetValue then throws NullReferenceException.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
