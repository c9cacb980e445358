// The start: does Unity's part for the boot scene (scene list, main camera, the boot object), then runs
// frames until the game loads its title scene or quits. The game's own log goes to the console.
using System;
using System.Threading;
using UnityEngine;

static class Program
{
	const int maxFrames = 20000;

	static int Main()
	{
		EngineHost.SetScenes(Enum.GetNames(typeof(ScenePrepare.LevelName)));
		EngineHost.CreateMainCamera();
		new GameObject("Main", typeof(SingletonContainer), typeof(MainScript), typeof(CheckUpdate));

		for (int frame = 0; frame < maxFrames && EngineHost.loadedScene != "scTitle" && !EngineHost.quitRequested; frame++)
		{
			EngineHost.Frame();
			// Real time for the WWW request to complete.
			Thread.Sleep(1);
		}

		if (EngineHost.loadedScene == "scTitle")
		{
			Console.WriteLine("host: scene loaded: " + EngineHost.loadedScene);
			return 0;
		}
		if (EngineHost.quitRequested)
		{
			Console.WriteLine("host: the game quit");
			return 0;
		}
		Console.WriteLine("host: neither the title scene nor a quit after " + maxFrames + " frames");
		return 1;
	}
}
