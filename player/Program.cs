// Stand-in for the Unity player: loads SplashState, then reads one command a line from standard input
// (wait S, hover NAME, click NAME, drag FROM TO, key NAME, show [NAME], quit) until quit or its end.
using System;
using UnityEngine;

static class Program
{
	static void Main(string[] args)
	{
		int width = 1280, height = 720;
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "-screen-width") width = int.Parse(args[i + 1]);
			if (args[i] == "-screen-height") height = int.Parse(args[i + 1]);
		}
		Host.Start("SplashState", width, height);
		string line;
		while (!Host.Quitting && (line = Console.ReadLine()) != null && Host.Run(line)) { }
	}
}
