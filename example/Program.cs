// The example host: builds the game's scene, runs frames of a fixed length and feeds typed input,
// one command a line, printing what the screen shows after each. The game's own Game class starts
// everything else.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        // When set, the variable replaces the save folder before the scene is built.
        string folder = Environment.GetEnvironmentVariable("PLATFORMER_SAVE_FOLDER");
        if (!string.IsNullOrEmpty(folder))
        {
            Application.persistentDataPath = folder;
        }
        GameScene scene = GameScene.Build();
        // One frame is run before the first description is printed.
        scene.Step();
        Console.Write(scene.Describe());
        string line;
        // Stops at end of input, on "quit", or once the game requests quit.
        while ((line = Console.ReadLine()) != null && !Application.quitRequested)
        {
            string[] words = line.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            if (words[0] == "quit")
            {
                break;
            }
            // A bad command, such as a missing word, an unparsable number or an unknown key name,
            // prints "! " and its message; the loop then goes on and describes the scene anyway.
            try
            {
                Run(scene, words);
            }
            catch (Exception e)
            {
                Console.WriteLine("! " + e.Message);
            }
            Console.Write(scene.Describe());
        }
        Engine.Quit();
    }

    private static void Run(GameScene scene, string[] words)
    {
        // Every command steps at least one frame. Any word that is not a command is parsed as a
        // KeyCode name, ignoring case, so "space" presses KeyCode.Space.
        switch (words[0])
        {
            case "wait":
                scene.Wait(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
                break;
            case "click":
                scene.Click(words[1]);
                break;
            case "send":
                scene.Find(words[1]).SendMessage(words[2]);
                scene.Step();
                break;
            case "axis":
                Engine.SetAxis(words[1], float.Parse(words[2], System.Globalization.CultureInfo.InvariantCulture));
                scene.Step();
                break;
            case "joystick":
                // "on" connects one joystick named Gamepad; any other word leaves none.
                Engine.SetJoysticks(words[1] == "on" ? new string[] { "Gamepad" } : new string[0]);
                scene.Step();
                break;
            default:
                scene.Key((KeyCode)Enum.Parse(typeof(KeyCode), words[0], true));
                break;
        }
    }
}
