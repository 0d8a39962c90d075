// The host's part: create the start object and run the stand-in's frame loop.
// Usage: dotnet run --project example -- [frames]   (default 600, ten seconds of game time)
using UnityEngine;

int frames = args.Length > 0 ? int.Parse(args[0]) : 600;
new GameObject("WEntry").AddComponent<WEntry>();
Host.RunFrames(frames);
