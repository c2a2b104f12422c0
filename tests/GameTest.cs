using Action = System.Action;
using Console = System.Console;
using System.IO;
using TalviZa.JumpyVoxel;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a clean world with no saved data, with the example's scenes registered.
/// </summary>
public abstract class GameTest
{
    protected GameTest()
    {
        GameScenes.Register();
        Host.Reset();
        PlayerPrefs.DeleteAll();
    }

    protected static T Find<T>() where T : Object
    {
        return Object.FindObjectOfType<T>();
    }

    protected static void Launch()
    {
        Host.LoadScene("Loading");
        Host.Play(0.5f);
    }

    /// <summary>What the action prints.</summary>
    protected static string Log(Action action)
    {
        TextWriter console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }

        return log.ToString();
    }

    /// <summary>Launches and presses Play on the menu.</summary>
    protected static JumpyHero StartGame()
    {
        Launch();
        Find<MainMenuScreen>().StartGame();
        Host.Frame();
        return Find<JumpyHero>();
    }
}
