/*
 * Plays the game through whole sessions, from the menu to jumps, coins, deaths, revives and wins,
 * and checks what each leaves in the saved GameData, the on-screen texts and the scene objects.
 * Launch and StartGame from GameTest bring the game to the menu or into play; Host.Play and
 * Host.Frame run it forward; and GameScenes.Hold is used for each jump. GameManager keeps static
 * state such as finalScore and lastPlatformHit, and the stubs keep static switches. The tests
 * therefore rely on GameTest's constructor resetting the host and deleting saved prefs, and on the
 * assembly setting that runs tests one at a time.
 */
using System.Linq;
using TalviZa.JumpyVoxel;
using UnityEngine;
using Xunit;

public class GameLoopTests : GameTest
{
    [Fact]
    public void TheMenuShowsTheSaveAndStartsTheNextGameAfterAWin()
    {
        Launch();
        // JumpAmount and coins are set before Gameplay loads, so the menu texts below read saved
        // values; the coin text is the 2 added here.
        Singleton<GameData>.Instance.JumpAmount = 5;
        Singleton<GameData>.Instance.AddCoins(2);

        string log = Log(() =>
        {
            Host.LoadScene("Gameplay");
            Host.Play(0.2f);
        });

        // The menu load asks for a bottom banner.
        Assert.Contains("[heyzap] banner bottom", log);
        // The expected order is the order FindObjectsOfType returns: level, jumps left, then
        // coins.
        Assert.Equal(new[] { "Level 1", "95 Jumps Left", "2" }, Object.FindObjectsOfType<UnityEngine.UI.Text>().Select(t => t.text));
        // This is the second AudioSource on the AudioManager, not the one LaunchTests mutes with
        // SFXEnabled 0.
        Assert.True(Find<AudioManager>().GetComponents<AudioSource>()[1].isPlaying);
        // Object converts to bool and gives false when nothing is found, so the menu runs without
        // a GameManager.
        Assert.False(Find<GameManager>());

        // With the victory flag set, loading Gameplay goes straight into a game and clears the
        // flag.
        Singleton<GameData>.Instance.isLastMatchVictory = true;
        Host.LoadScene("Gameplay");
        Host.Play(0.2f);
        Assert.True(Find<GameManager>());
        Assert.False(Singleton<GameData>.Instance.isLastMatchVictory);
    }

    [Theory]
    [InlineData(3, false, false)]
    [InlineData(4, false, true)]
    [InlineData(4, true, false)]
    public void TheMenuShowsAnInterstitialAfterMoreThanThreeDeathsUnlessAdsAreRemoved(int deaths, bool adRemoved, bool shown)
    {
        Launch();
        // The rows seed deathCountToAd with 3 (no ad), 4 (ad), and 4 with ads removed (no ad).
        Singleton<GameData>.Instance.deathCountToAd = deaths;
        if (adRemoved)
        {
            Singleton<GameData>.Instance.RemoveAd();
        }

        // No Host.Play runs inside the logged action, so the interstitial line must appear during
        // Host.LoadScene itself.
        string log = Log(() => Host.LoadScene("Gameplay"));

        Assert.Equal(shown, log.Contains("[heyzap] interstitial"));
        // Traced through the rows: 3 deaths stays 3. 4 deaths resets to 0 whether or not the ad
        // was shown, since the ad-removed row also expects 0.
        Assert.Equal(deaths > 3 ? 0 : deaths, Singleton<GameData>.Instance.deathCountToAd);
        // The remove-ads button is hidden exactly when RemoveAd was called.
        Assert.Equal(!adRemoved, Find<MainMenuScreen>().removeAdsButton.activeSelf);
    }

    [Fact]
    public void LandingScoresEachPlatformOnceAndCountsTheJumps()
    {
        JumpyHero hero = StartGame();
        // A half-second hold makes one jump, and the hero is then lifted 2 units before Play lets
        // it land.
        GameScenes.Hold(0.5f);
        hero.transform.position += Vector3.up * 2;
        Host.Play(1);

        // One landing gives 1 in the static finalScore and in scoreText, and JumpAmount counts one
        // jump.
        Assert.Equal(1, GameManager.finalScore);
        Assert.Equal("1", Find<GameManager>().scoreText.text);
        Assert.Equal(1, Singleton<GameData>.Instance.JumpAmount);
        // The camera follows 10 units behind the hero on z, compared to 3 decimal places.
        Assert.Equal(hero.transform.position.z - 10, Find<SmoothFollow>().transform.position.z, 3);
    }

    [Fact]
    public void ACoinIsPickedUpOnceAndSaved()
    {
        JumpyHero hero = StartGame();
        Host.Play(0.3f);
        ShuffleAnimation coin = Find<ShuffleAnimation>();
        // The coin's animator runs at speed 1 before the coin is picked up.
        Assert.Equal(1, coin.animator.speed);

        // Moving the hero onto the coin collects it. A saved coin count of 1 after half a second
        // shows it was counted once.
        hero.transform.position = coin.transform.position;
        Host.Play(0.5f);

        // Uses == rather than Assert.Null, so the result comes from Object's equality operator,
        // which in Unity treats a destroyed object as null.
        Assert.True(coin == null);
        Assert.Equal(1, Singleton<GameData>.Instance.GetCoin());
    }

    [Fact]
    public void ADeathIsCountedOnceAndARevivePutsTheHeroBackInPlay()
    {
        JumpyHero hero = StartGame();
        // A 1.5-second hold ends in a death here; the extra second of play checks that the count
        // stays at 1.
        GameScenes.Hold(1.5f);
        Host.Play(1);

        Assert.Equal(1, Singleton<GameData>.Instance.deathCountToAd);
        Assert.True(Find<GameManager>().gameOverPanel.activeSelf);
        // After death the hero is at y -9 with a kinematic Rigidbody and JumpyHero disabled, and
        // the camera follow stops.
        Assert.Equal((-9f, true, false), (hero.transform.position.y, hero.GetComponent<Rigidbody>().isKinematic, hero.enabled));
        Assert.False(Find<SmoothFollow>().enabled);

        hero.ReviveHero();
        Host.Play(1);
        Assert.False(Find<GameManager>().gameOverPanel.activeSelf);
        Assert.True(Find<SmoothFollow>().enabled);
        // After the revive, lastPlatformHit is again the first spawned platform.
        Assert.Equal(GameManager.lastPlatformHit.gameObject, Find<PlatformManager>().plataformsSpawned[0]);

        GameScenes.Hold(0.5f);
        // One landing after the revive gives finalScore 1.
        Assert.Equal(1, GameManager.finalScore);

        Find<GameManager>().BackToMenu();
        // The menu appears only after one frame, because the SceneManager stub only queues the
        // scene for the end of the frame.
        Host.Frame();
        Assert.True(Find<MainMenuScreen>());
    }

    [Fact]
    public void AFallBelowTheWorldIsADeathCountedOnce()
    {
        JumpyHero hero = StartGame();
        // With DeathFloor off, the hero falls below the world. The space_death state marks this
        // death path, and two seconds of play still count it once.
        GameObject.Find("DeathFloor").SetActive(false);
        GameScenes.Hold(1.5f);
        Host.Play(2);

        Assert.Equal(1, Singleton<GameData>.Instance.deathCountToAd);
        Assert.Equal("space_death", hero.GetComponentInChildren<Animator>().currentState);
        Assert.True(Find<GameManager>().gameOverPanel.activeSelf);
    }

    [Fact]
    public void TheFlagPlatformWinsOnceAndTheNextLevelStartsAtOnce()
    {
        JumpyHero hero = StartGame();
        Host.Play(0.2f);
        // Index 3 is the last of level 1's four platforms, the one TrackTests finds carrying the
        // flag.
        hero.transform.position = Find<PlatformManager>().plataformsSpawned[3].transform.position + Vector3.up * 2;
        Host.Play(1.5f);

        // The victory screen shows the level just won, 1, while CurrentLevel has already moved on
        // to 2.
        Assert.Equal("1", Find<VictoryScreen>().levelText.text);
        Assert.Equal(2, Singleton<GameData>.Instance.CurrentLevel);
        Assert.InRange(hero.GetComponentInChildren<Animator>().GetInteger("victoryPose"), 1, 3);
        Assert.True(hero.GetComponent<JumpyView>().moveCamera);

        Find<VictoryScreen>().StartNextLevel();
        Host.Play(0.3f);
        Assert.True(Find<GameManager>());
        // Level 2 draws from 3 platform prefabs, between the two for level 1 and the four for
        // level 3 in TrackTests.
        Assert.Equal(3, Find<PlatformManager>().platforms.Length);
    }

    [Fact]
    public void AFallingPlatformCarriesTheHeroDownAndARevivePutsItBack()
    {
        JumpyHero hero = StartGame();
        // Index 1 of the City platforms is the falling kind; it goes at z 100 with the hero 2
        // units above it.
        GameObject falling = Object.Instantiate(Resources.LoadAll<GameObject>("Platforms/City")[1]);
        falling.transform.position = new Vector3(0, 0, 100);
        hero.transform.position = new Vector3(0, 2, 100);
        GameObject crate = new GameObject("Crate");
        crate.AddComponent<Rigidbody>();
        crate.AddComponent<BoxCollider>();
        crate.transform.position = new Vector3(0, 3, 103);
        Host.Play(0.5f);
        Vector3 start = falling.transform.position;

        Host.Play(2.5f);
        Assert.True(falling.transform.position.y < start.y - 1);
        // The hero rides 1 unit above the sinking platform, checked to one decimal place.
        Assert.Equal(falling.transform.position.y + 1, hero.transform.position.y, 1);

        Host.Play(3);
        hero.ReviveHero();
        // The revive returns the platform exactly to the position read after the first half
        // second.
        Assert.Equal(start, falling.transform.position);
    }

    [Fact]
    public void AnUpAndDownPlatformSwingsEveryAlternateTime()
    {
        StartGame();
        GameObject swinging = Object.Instantiate(Resources.LoadAll<GameObject>("Platforms/City")[2]);
        Host.Play(0.1f);
        float start = swinging.transform.position.y;

        Host.Play(1);
        // After 1 s the platform is 1.5 lower, and after another 1 s it is back at the start, each
        // to one decimal.
        Assert.Equal(start - 1.5f, swinging.transform.position.y, 1);
        Host.Play(1);
        Assert.Equal(start, swinging.transform.position.y, 1);
    }

    [Fact]
    public void TheHeroTakesTheMeshesOfTheSelectedHero()
    {
        Launch();
        JumpyView view = Find<JumpyView>();
        // Before any change, the animator's AirPose is 2.
        Assert.Equal(2, view.myAnimator.GetInteger("AirPose"));

        Singleton<GameData>.Instance.SelectedHeroResource = "JumpyMia";

        // No frame runs between setting SelectedHeroResource and this check, so the head, body and
        // legs meshes must follow the property at once.
        Assert.Equal(new[] { "x_JumpyMia_Head", "x_JumpyMia_Body", "x_JumpyMia_Legs" }, view.bodyParts.Select(p => p.sharedMesh.name));
    }

    [Fact]
    public void TheSpawnerPlacesOneCopyOfItsPrefabUnderIt()
    {
        Launch();
        spawn_Prefabs_01 spawner = Find<spawn_Prefabs_01>();
        // Skip(1) drops the spawner's own Transform, which GetComponentsInChildren lists first,
        // leaving exactly one child named Decoration.
        Assert.Equal(new[] { "Decoration" }, spawner.GetComponentsInChildren<Transform>().Skip(1).Select(t => t.name));
    }
}
