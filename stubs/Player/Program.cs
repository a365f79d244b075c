// Stand-in of the Unity player: the start of the program. It turns play mode on, loads the first scene (see
// FirstScene, since scenes are not written), runs frames and quits.
using System;
using System.Globalization;
using UnityEngine;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int frames = 600;
            for (int i = 0; i < args.Length; i++)
                if (args[i] == "--frames" && i + 1 < args.Length)
                    frames = int.Parse(args[++i], CultureInfo.InvariantCulture);

            Engine.Start();
            FirstScene.Load();
            Engine.Step(frames);
            Console.WriteLine(FirstScene.Report());
            Engine.Quit();
            return 0;
        }
    }
}
