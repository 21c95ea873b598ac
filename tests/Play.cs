/*
 * Gives the test process one PlayerPrefs file in the temp folder and passes its path to Host
 * through PLAYERPREFS_FILE. Tests share these statics, so they run one at a time.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts a scene through the engine stand-in, with its own PlayerPrefs file, and keeps what it prints.
public static class Play
{
	public static StringWriter Output;

	public static void Start(string scene, bool keepPrefs = false, int width = 1280, int height = 720)
	{
		string prefs = Path.Combine(Path.GetTempPath(), "dungeon-test-prefs-" + Environment.ProcessId + ".json");
		if (!keepPrefs) File.Delete(prefs);
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
		Output = new StringWriter();
		Host.Output = Output;
		// Reset because a test may leave time stopped, as the frozen start in RulesBattle does.
		Time.timeScale = 1f;
		Host.Start(scene, width, height);
	}

	public static void Run(params string[] commands)
	{
		foreach (string c in commands) Host.Run(c);
	}

	public static string Text(string path) { return Host.Resolve(path).GetComponent<TextMesh>().text; }

	public static void NoException() { Assert.DoesNotContain("[exception]", Output.ToString()); }
}
