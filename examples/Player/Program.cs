// The player: loads the scene named on the command line as Unity would, runs a few seconds of frames and prints
// what the scene shows.  dotnet run --project examples/Player -- Wardrobes|Modules [seconds]
using System;
using System.Globalization;
using UnityEngine;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string scene = args.Length > 0 ? args[0] : "Wardrobes";
            float seconds = args.Length > 1 ? float.Parse(args[1], CultureInfo.InvariantCulture) : 5f;
            if (Environment.GetEnvironmentVariable("UNITY_LOG") == "1") EngineHost.LogWriter = Console.Error;
            Func<string> describe;
            if (scene == "Wardrobes") { WardrobesScene.Load(); describe = WardrobesScene.Describe; }
            else if (scene == "Modules") { ModulesScene.Load(); describe = ModulesScene.Describe; }
            else { Console.Error.WriteLine("usage: Player Wardrobes|Modules [seconds]"); return 2; }
            EngineHost.RunSeconds(seconds);
            Console.WriteLine(describe());
            foreach (var ex in EngineHost.Exceptions) Console.Error.WriteLine("exception: " + ex);
            return EngineHost.Exceptions.Count == 0 ? 0 : 1;
        }
    }
}
