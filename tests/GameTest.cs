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

	protected Scene scene;

	protected static Player Car
	{
		get { return GameplayData.Player; }
	}

	/// <summary>
	/// The scene as the example builds it; Unity's first frame is left to the caller.
	/// </summary>
	protected Scene Build(bool tutorialDone = true)
	{
		Database.SaveTutorialDone(tutorialDone);
		return scene = Scene.Build();
	}

	/// <summary>
	/// Runs the first frame, picks the car and starts its race at once, with a fixed random seed.
	/// </summary>
	protected static void Race(int car = 0)
	{
		Engine.Frame();
		UnityEngine.Random.seed = 7;
		EventManager.OnSelectToPlay(car, 0);
		Engine.Frame();
	}

	/// <summary>
	/// The Spawner places no traffic or turbo pick-ups of its own.
	/// </summary>
	protected void NoTraffic()
	{
		scene.Spawner.opponentGap = scene.Spawner.turboGap = 1e6f;
	}

	/// <summary>
	/// Places the pooled opponent in the lane ahead of the player, as the Spawner does.
	/// </summary>
	protected GameObject PlaceOpponent(Lane lane, float ahead, int index = 0)
	{
		GameObject opponent = scene.Spawner.opponents[index];
		opponent.SetActive(false);
		opponent.transform.position = new Vector3(lane.Pos, 0, Car.transform.position.z + ahead);
		opponent.SetActive(true);
		EventManager.OnSpawnOpponent(lane);
		return opponent;
	}

	protected static void Touch(bool right)
	{
		Input.AddTouch(new Vector2(right ? Screen.width * 0.75f : Screen.width * 0.25f, Screen.height / 2), 0);
		Engine.Run(0.05f);
	}

	/// <summary>
	/// Runs frames until the condition holds, for at most the seconds.
	/// </summary>
	protected static void RunUntil(Func<bool> condition, float seconds)
	{
		for (int i = 0; i < seconds * Application.targetFrameRate && !condition(); i++)
			Engine.Frame();
		Assert.True(condition());
	}

	/// <summary>
	/// Degrees the wheel turns in one frame.
	/// </summary>
	protected static float Spin(Transform wheel)
	{
		Quaternion before = wheel.localRotation;
		Engine.Frame();
		Quaternion after = wheel.localRotation;
		float dot = Math.Abs(before.x * after.x + before.y * after.y + before.z * after.z + before.w * after.w);
		return (float)(2 * Math.Acos(Math.Min(1, dot)) * 180 / Math.PI);
	}

	public void Dispose()
	{
		Directory.Delete(dataPath, true);
	}
}
