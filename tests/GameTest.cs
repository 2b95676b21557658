using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test is a fresh install: its own data folder, and the statics that a new process starts without.
/// </summary>
public abstract class GameTest : IDisposable
{
	private readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataPath);
		Launch();
	}

	/// <summary>
	/// A new start of the player: no listeners, no race state, PlayerPrefs read again from disk.
	/// </summary>
	protected static void Launch()
	{
		foreach (FieldInfo f in typeof(EventManager).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
			f.SetValue(null, null);
		foreach (FieldInfo f in typeof(GameplayData).GetFields(BindingFlags.Static | BindingFlags.Public))
			f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
		AlleTro.Bridge.Reset();
		Engine.Launch();
	}

	public void Dispose()
	{
		Directory.Delete(dataPath, true);
	}
}
