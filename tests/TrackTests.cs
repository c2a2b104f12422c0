/*
 * Checks how PlatformManager builds a level's track: how many platforms a level holds, where the
 * flag and the coin go, which platform prefabs a level may use, and that PlatformDestroyer spares
 * the platform last landed on. LaunchLevel skips the Loading scene and sets FirstOpen and
 * CurrentLevel before loading Gameplay directly.
 */
using System.Linq;
using TalviZa.JumpyVoxel;
using UnityEngine;
using Xunit;

public class TrackTests : GameTest
{
    private static PlatformManager LaunchLevel(int level)
    {
        PlayerPrefs.SetInt("FirstOpen", 1);
        Singleton<GameData>.Instance.CurrentLevel = level;
        Host.LoadScene("Gameplay");
        Host.Play(0.5f);
        return Find<PlatformManager>();
    }

    [Theory]
    [InlineData(1, 4)]
    [InlineData(5, 6)]
    public void ALevelHoldsItsPlatformsWithTheFlagOnTheLast(int level, int expected)
    {
        PlatformManager track = LaunchLevel(level);
        // Five extra spawns are asked for, yet level 1 stops at 4 platforms and level 5 at 6. The
        // flag sits on index 3 or 5, and a coin only on index 2.
        for (int i = 0; i < 5; i++)
        {
            track.SpawnPlatform();
        }

        Host.Play(0.5f);

        Assert.Equal(expected, track.plataformsSpawned.Count);
        Assert.True(track.plataformsSpawned[0].GetComponent<Platform>().hasScored);
        Assert.Equal(new[] { expected - 1 }, Enumerable.Range(0, expected).Where(i => track.plataformsSpawned[i].GetComponent<Platform>().hasFlag));
        Assert.Equal(new[] { 2 }, Enumerable.Range(0, expected).Where(i => track.plataformsSpawned[i].GetComponentInChildren<ShuffleAnimation>() != null));
    }

    [Fact]
    public void OnlyPlatformsUpToTheLevelAreUsed()
    {
        Assert.Equal(new[] { "Still", "Falling" }, LaunchLevel(1).platforms.Select(p => p.name));
        Assert.Equal(4, LaunchLevel(3).platforms.Length);
    }

    [Fact]
    public void TheDestroyerRemovesPassedPlatformsButNotTheLastLandedOn()
    {
        StartGame();
        PlatformManager track = Find<PlatformManager>();
        GameObject first = track.plataformsSpawned[0];

        GameScenes.Hold(0.5f);
        Host.Play(0.2f);

        Assert.True(first == null);
        Assert.Equal(track.plataformsSpawned[1], GameManager.lastPlatformHit.gameObject);

        Find<PlatformDestroyer>().characterDistance = 0;
        Host.Play(0.2f);
        // Even with characterDistance 0, the platform last landed on is kept.
        Assert.True(GameManager.lastPlatformHit != null);
    }
}
