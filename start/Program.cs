using System;
using UnityEngine;

// The start: plays the host's part (Unity) for the game's code. It builds the first scene, runs frames and reads
// commands from standard input, one a line: wait N, tap PATH, drag X1 Y1 X2 Y2, pinch X1 Y1 X2 Y2 X3 Y3 X4 Y4,
// scroll N, type PATH TEXT, show, press KEY [X Y], away SECONDS, quit.
public static class Program
{
    public static int Main(string[] args)
    {
        Scenes.Register();
        Engine.LoadScene(args.Length > 0 ? args[0] : Scenes.First);
        Engine.Run(0.5f);
        string line;
        while ((line = Console.ReadLine()) != null && !Application.QuitRequested)
        {
            line = line.Trim();
            if (line == "" || line.StartsWith("#")) continue;
            if (line == "quit") break;
            Console.WriteLine("> " + line);
            Console.WriteLine(Host.Execute(line));
        }
        Engine.Quit();
        return 0;
    }
}
