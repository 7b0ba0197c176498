// The start, in Unity's place: the save folder, BootNormal on a new GameObject, the frame loop, and the
// player's input from standard input, one line each (see the README).
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        // The save folder is the first argument or, without one, "save" under the working
        // directory, made absolute before Unity code reads it.
        Application.persistentDataPath = Path.GetFullPath(args.Length > 0 ? args[0] : "save");
        Directory.CreateDirectory(Application.persistentDataPath);
        bool quit = false;
        // Application.Quit raises quitting, which sets quit and so ends the input loop below after
        // the current command.
        Application.quitting += () => quit = true;

        new GameObject("Boot").AddComponent<BootNormal>();
        // Two seconds of frames let the boot settle before the first input line is read.
        Run(2);
        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            switch (words[0])
            {
                case "tap":
                    Tap(words[1], words[2], words.Length > 3 ? int.Parse(words[3]) : 0);
                    break;
                case "wait":
                    // Invariant culture keeps "0.5" meaning half a second whatever the machine's
                    // locale.
                    Run(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
                    break;
                case "back":
                    UIViewManager.Instance.BackButtonPressed();
                    break;
                case "quit":
                    Application.Quit();
                    break;
                default:
                    Console.WriteLine("[input] unknown: " + line);
                    break;
            }
            // Each command is followed by two seconds of frames, unless it quit.
            if (!quit) Run(2);
        }
        // Running out of input without "quit" still quits, so the quitting handlers run.
        if (!quit) Application.Quit();
    }

    private static void Run(float seconds)
    {
        // The frame count is seconds over deltaTime, rounded: were deltaTime 0.02, Run(2) would
        // run 100 frames.
        for (int i = 0; i < Math.Round(seconds / Time.deltaTime); i++) Engine.RunFrame();
    }

    /// A tap on a button: the handler of the n-th active component of that type, as UIButton calls it.
    private static void Tap(string typeName, string method, int n)
    {
        if (!UICamera.InputEnabled)
        {
            Console.WriteLine("[input] refused while input is disabled: tap " + typeName + " " + method);
            return;
        }
        // The type is matched by its simple name in the game's assembly, first match taken; an
        // unknown name leaves an empty target list.
        var type = typeof(BootNormal).Assembly.GetTypes().FirstOrDefault(t => t.Name == typeName);
        var targets = type == null ? new UnityEngine.Object[0] : UnityEngine.Object.FindObjectsOfType(type);
        // n counts from 0 in the order FindObjectsOfType returns the objects, so "tap X M" hits
        // the first one.
        if (n >= targets.Length)
        {
            Console.WriteLine("[input] nothing to tap: " + typeName + " " + n);
            return;
        }
        // An exception in the handler comes wrapped by reflection; only its inner exception is
        // logged, and the input loop keeps running.
        try
        {
            if (!UIButton.Send(targets[n], method)) Console.WriteLine("[input] " + typeName + " has no " + method);
        }
        catch (System.Reflection.TargetInvocationException e)
        {
            Debug.LogException(e.InnerException);
        }
    }
}
