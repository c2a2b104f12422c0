/*
 * Checks jump input: holds do nothing before the menu's StartGame, a held press shows the aiming
 * line and its release lands on the next platform, and a short tap launches at the lowest charge.
 */
using System.Linq;
using TalviZa.JumpyVoxel;
using UnityEngine;
using Xunit;

public class JumpTests : GameTest
{
    [Fact]
    public void InputWaitsForTheGameThenAHoldShowsTheArcAndLandsOnTheNextPlatform()
    {
        Launch();
        JumpyHero hero = Find<JumpyHero>();
        GameScenes.Hold(0.5f);
        Assert.Equal(0, hero.transform.position.z);

        Find<MainMenuScreen>().StartGame();
        Host.Press();
        Host.Play(0.3f);
        Assert.True(Find<LineRenderer>().enabled);

        Host.Release();
        GameScenes.Hold(0);

        Assert.Equal(Find<PlatformManager>().plataformsSpawned[1], GameManager.lastPlatformHit.gameObject);
        Assert.True(GameManager.touchingPlatform);
    }

    [Fact]
    public void AShortTapJumpsAtTheMinimumChargeWithAJumpSound()
    {
        JumpyHero hero = StartGame();
        Host.Press();
        Host.Frame();
        Host.Release();
        Host.Frame();

        // The velocity's z is jumpForce.z scaled by minChargeIntensity, to 3 decimals.
        Assert.Equal(hero.jumpForce.z * hero.minChargeIntensity, hero.GetComponent<Rigidbody>().velocity.z, 3);
        // The jump sound is one of the first two heroSounds, played on AudioSource 0.
        Assert.Contains(Find<AudioManager>().GetComponents<AudioSource>()[0].lastOneShot, hero.heroSounds.Take(2));
    }
}
