using System;
using System.IO;
using UnityEngine;

// Usage: dotnet run --project example [DATA-FOLDER] < commands
Scene.Build(args.Length > 0 ? args[0] : Path.Combine(Environment.CurrentDirectory, "iptvdata"), Console.WriteLine);
Engine.Frame(null);
string line;
while (Application.isPlaying && (line = Console.ReadLine()) != null)
{
    Scene.Run(line);
}
