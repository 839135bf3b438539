// The start: does the engine's part and no more. It makes the first scene's object, a GameObject with
// AppInitializer, and runs frames until the app quits or the seconds given (default 5) have passed.
using System;
using System.Globalization;
using UnityEngine;

static class Program
{
    static int Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 5f;
        new GameObject("AppInitializer").AddComponent<AppInitializer>();
        EngineLoop.Run(seconds);
        EngineLoop.Quit();
        Console.WriteLine("Host: stopped after " + Time.realtimeSinceStartup.ToString("0.0", CultureInfo.InvariantCulture) + " s");
        return 0;
    }
}
