// The player: loads the scene named on the command line as Unity would, runs a few seconds of frames, taps the
// GUI manager's buttons named after it (each as a button's wired call would, followed by the same seconds of
// frames) and prints what the scene shows.
//   dotnet run --project examples/Player -- Wardrobes|Modules [seconds] [button handler ...]
using System;
using System.Globalization;
using System.Linq;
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
            Func<MonoBehaviour> gui;
            if (scene == "Wardrobes") { WardrobesScene.Load(); describe = WardrobesScene.Describe; gui = () => GUIManager.Instance; }
            else if (scene == "Modules") { ModulesScene.Load(); describe = ModulesScene.Describe; gui = () => GuiInteractionManager.Instance; }
            else { Console.Error.WriteLine("usage: Player Wardrobes|Modules [seconds] [button handler ...]"); return 2; }
            EngineHost.RunSeconds(seconds);
            foreach (var handler in args.Skip(2))
            {
                Console.WriteLine("tap: " + handler);
                gui().SendMessage(handler);
                EngineHost.RunSeconds(seconds);
            }
            Console.WriteLine(describe());
            foreach (var ex in EngineHost.Exceptions) Console.Error.WriteLine("exception: " + ex);
            return EngineHost.Exceptions.Count == 0 ? 0 : 1;
        }
    }
}
