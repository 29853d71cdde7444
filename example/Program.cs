using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The host's part: builds the level named on the command line, then plays it from commands typed
/// on standard input. What the game's scripts log is the output.
/// </summary>
public static class Program
{
    const string Usage = "usage: hold KEYS FRAMES (keys among W, A, S, D, Q) | click X Y | wait FRAMES";

    public static int Main(string[] args)
    {
        Player player = args.Length == 1 ? Level.Build(args[0]) : null;
        if (player == null)
        {
            Console.WriteLine("usage: dotnet run --project example -- final|paprika|rajce");
            return 1;
        }
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)))
            {
                Console.WriteLine(Usage);
                continue;
            }
            Console.WriteLine("Player at " + player.transform.position);
        }
        return 0;
    }

    static bool Run(string[] command)
    {
        int frames;
        if (command.Length == 3 && command[0] == "hold" && int.TryParse(command[2], out frames) && command[1].All(k => "WASDQ".Contains(k)))
        {
            var keys = command[1].Select(k => Enum.Parse<KeyCode>(k.ToString())).ToList();
            keys.ForEach(Input.Hold);
            Scene.Play(frames);
            keys.ForEach(Input.Release);
            return true;
        }
        if (command.Length == 3 && command[0] == "click" && float.TryParse(command[1], out float x) && float.TryParse(command[2], out float y))
        {
            Input.Click(x, y);
            Scene.Play(1);
            return true;
        }
        if (command.Length == 2 && command[0] == "wait" && int.TryParse(command[1], out frames))
        {
            Scene.Play(frames);
            return true;
        }
        return false;
    }
}
