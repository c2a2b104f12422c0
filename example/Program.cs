using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: does the engine's part, loads "Loading", then reads commands until quit or the end of
/// the input: hold S, wait S, click OBJECT METHOD [TEXT].
/// </summary>
public static class Program
{
    public static void Main()
    {
        GameScenes.Register();
        Console.WriteLine("first launch: " + (PlayerPrefs.GetInt("FirstOpen") == 0));
        Host.LoadScene("Loading");
        Host.Play(0.5f);
        Console.WriteLine("saved: " + File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json")));
        Report();

        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }

            Console.WriteLine("> " + line);
            if (words[0] == "quit")
            {
                return;
            }
            else if (words[0] == "hold" && words.Length == 2)
            {
                GameScenes.Hold(float.Parse(words[1], CultureInfo.InvariantCulture));
            }
            else if (words[0] == "wait" && words.Length == 2)
            {
                Host.Play(float.Parse(words[1], CultureInfo.InvariantCulture));
            }
            else if (words[0] == "click" && words.Length >= 3)
            {
                Click(words[1], words[2], words.Length > 3 ? words[3] : null);
            }
            else
            {
                Console.WriteLine("commands: hold S, wait S, click OBJECT METHOD [TEXT], quit");
            }

            Report();
        }
    }

    /// <summary>
    /// A button press: the message goes to the active object of that name, then a frame is played.
    /// </summary>
    private static void Click(string objectName, string method, string text)
    {
        GameObject target = GameObject.Find(objectName);
        if (target == null)
        {
            Console.WriteLine("no active object named " + objectName);
            return;
        }

        target.SendMessage(method, text);
        Host.Frame();
    }

    private static void Report()
    {
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
        {
            Console.WriteLine("  " + text.name + ": " + text.text);
        }

        GameObject hero = GameObject.FindGameObjectWithTag("Player");
        if (hero != null)
        {
            Console.WriteLine("  hero at " + hero.transform.position);
        }
    }
}
