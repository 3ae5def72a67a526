using System;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Test host: a fresh program run for each test, frames run as the engine would run them.
public static class World
{
	public static readonly string prefsDir = Path.Combine(Path.GetTempPath(), "cysatec-tests-" + Environment.ProcessId);

	public static void Reset()
	{
		Application.Quit();
		Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS_DIR", prefsDir);
		if (Directory.Exists(prefsDir))
			Directory.Delete(prefsDir, true);
		Time.timeScale = 1f;
	}

	public static void Frames(int count, float deltaTime = 1f / 60f)
	{
		for (int i = 0; i < count; i++)
			Application.RunFrame(deltaTime);
	}

	public static void Seconds(float seconds)
	{
		Frames(Mathf.CeilToInt(seconds * 60f));
	}
}
