/*
 * Checks a race from car selection to the saved results: starting after the selection wait, scores
 * and achievements kept across Launch, pausing by the player and by the application, checkpoints,
 * and the time-out that leads to death. The tests advance time with Engine.Run and Engine.Frame
 * and compare GameplayData with what the EventManager handlers recorded. Reflection gives every
 * float setting a distinct value, so that its copy into the StartRace arguments can be traced.
 * listens reads EventManager's private static delegate fields to see which objects are still
 * subscribed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class RaceTest : GameTest
{
	/// <summary>
	/// True when any handler on any of EventManager's non-public static fields has target as its
	/// Target, that is, when an instance method of that object is subscribed; fields with no
	/// subscribers are null and are skipped.
	/// </summary>
	private static bool listens(object target)
	{
		return typeof(EventManager).GetFields(BindingFlags.Static | BindingFlags.NonPublic)
			.Select(f => (Delegate)f.GetValue(null)).Where(d => d != null)
			.Any(d => d.GetInvocationList().Any(h => h.Target == target));
	}

	[Fact]
	public void PickingACarStartsItsRaceAfterTheWait()
	{
		Build();
		CoreConfig config = scene.Config;
		CoreConfig.PlayerData car = config.players[1];
		int value = 1;
		// Every float field of the config, and then of player 1's data, gets its own value 1, 2,
		// 3, ..., so each number in the StartRace arguments points to exactly one field.
		foreach (FieldInfo f in typeof(CoreConfig).GetFields().Where(f => f.FieldType == typeof(float)))
			f.SetValue(config, (float)value++);
		foreach (FieldInfo f in typeof(CoreConfig.PlayerData).GetFields().Where(f => f.FieldType == typeof(float)))
			f.SetValue(car, (float)value++);
		StartRaceEventArgs started = null;
		Vector3 startPosition = Vector3.zero;
		EventManager.StartRace += (s, e) => { started = e; startPosition = car.playerGameplay.transform.position; };
		Engine.Frame();
		// Before anything is picked, player 1's selection wheel spins at 20, to one decimal.
		Transform wheel = car.playerSelection.transform.GetComponentsInChildren<WheelSelection>(true)[0].transform;
		Assert.Equal(20, Spin(wheel), 1);

		// After the pick, StartRace must not come within 1.9 s but must come by 2.1 s, and
		// meanwhile the selection wheel speeds up past 20.5.
		EventManager.OnSelectToPlay(1, 2);
		Engine.Run(1.9f);
		Assert.Null(started);
		Assert.True(Spin(wheel) > 20.5f);
		Engine.Run(0.2f);

		Assert.Same(car.Player, started.SelectedPlayer);
		Assert.Equal(1, started.SelectedPlayerInd);
		// Each property not starting with Selected is checked against the field of the same name
		// with a lower-case first letter (a property SpeedTraffic would be matched with
		// speedTraffic), looked up on CoreConfig first and otherwise on player 1's data.
		foreach (PropertyInfo p in typeof(StartRaceEventArgs).GetProperties().Where(p => !p.Name.StartsWith("Selected")))
		{
			string field = char.ToLower(p.Name[0]) + p.Name.Substring(1);
			object owner = typeof(CoreConfig).GetField(field) != null ? config : car;
			Assert.Equal(owner.GetType().GetField(field).GetValue(owner), p.GetValue(started));
		}
		// Only the picked car's gameplay object is active, and the position read when StartRace
		// fired already has its starting z.
		Assert.Equal(new[] { false, true, false }, config.players.Select(p => p.playerGameplay.activeSelf));
		Assert.Equal(car.iniGameplayPosition.z, startPosition.z);

		// In a new race with car 0, car 0's Player listens to EventManager and car 1's no longer
		// does; disabling Core drops car 0's handlers, and enabling it again adds them back.
		EventManager.OnEndRace();
		EventManager.OnSelectToPlay(0, 0);
		Engine.Frame();
		Assert.True(config.players[0].playerGameplay.activeSelf);
		Assert.True(listens(config.players[0].Player));
		Assert.False(listens(car.Player));

		scene.Core.enabled = false;
		Assert.False(listens(config.players[0].Player));
		scene.Core.enabled = true;
		Assert.True(listens(config.players[0].Player));
	}

	[Fact]
	public void AFinishedRaceSavesItsScoresAndAchievements()
	{
		Build();
		NoTraffic();
		Race();
		Engine.Run(8);
		// Eight seconds of racing must give between 5000 and 15000 meters and unlock exactly one
		// achievement, reported to AlleTro.Bridge.
		float meters = GameplayData.TotalMeters;
		Assert.True(meters > 5000 && meters < 15000);
		Assert.Equal(1, Database.LoadPlayerAchievements());
		Assert.Equal(new[] { "achievement_slow" }, AlleTro.Bridge.Achievements);
		EventManager.OnEndRace();
		// Ending the race posts the meters to the leaderboard, cut to a whole number by the cast
		// to long; after Launch they are both the last score and the highscore.
		Assert.Equal((long)meters, AlleTro.Bridge.Leaderboards[AppEventHandlerData.Instance.LeaderboardId]);

		Launch();
		Assert.Equal(meters, Database.LoadLastScore());
		Assert.Equal(meters, Database.LoadHighscore());

		// A second race of two seconds scores less: its meters become the last score, while the
		// highscore stays at the first race's.
		Build();
		NoTraffic();
		Race();
		Engine.Run(2);
		float lower = GameplayData.TotalMeters;
		EventManager.OnEndRace();

		Launch();
		Assert.Equal(lower, Database.LoadLastScore());
		Assert.Equal(meters, Database.LoadHighscore());
	}

	[Fact]
	public void PauseFreezesTheClocksAndResumeRestoresThem()
	{
		Build();
		NoTraffic();
		Race();
		Engine.Run(1);
		Rigidbody body = Car.GetComponent<Rigidbody>();
		Vector3 velocity = body.velocity;
		Vector3 position = body.position;
		float raceTime = GameplayData.RaceTime;

		// While paused for a second, neither the race time nor the car's z may change.
		scene.Gameplay.Pause();
		Engine.Run(1);
		Assert.Equal(Gameplay.State.Pause, GameplayData.GameplayState);
		Assert.Equal(raceTime, GameplayData.RaceTime);
		Assert.Equal(position.z, body.position.z);

		// Resume must give back the exact velocity the car had; one second later the race time has
		// grown by 1 (to one decimal) and the car has gone more than 40 further.
		scene.Gameplay.Resume();
		Assert.Equal(velocity.z, body.velocity.z);
		Engine.Run(1);
		Assert.Equal(raceTime + 1, GameplayData.RaceTime, 1);
		Assert.True(body.position.z > position.z + 40);
	}

	[Fact]
	public void TheRaceStandsStillInTheBackgroundAndHoldsForTwoSecondsOnComingBack()
	{
		Build();
		NoTraffic();
		Race();
		Engine.Run(1);

		// While the application is in the background for 5 seconds, the race time, the car's z and
		// CheckpointTime stay exactly as they were.
		Application.SendPause(true);
		float raceTime = GameplayData.RaceTime;
		float z = Car.transform.position.z;
		float limit = GameplayData.CheckpointTime;
		Engine.Run(5);
		Assert.Equal(raceTime, GameplayData.RaceTime);
		Assert.Equal(z, Car.transform.position.z);
		Assert.Equal(limit, GameplayData.CheckpointTime);

		// Back in the foreground the game stays in Pause, with the race time still, for at least
		// 1.9 s, and is racing again by 2.1 s.
		Application.SendPause(false);
		Engine.Run(1.9f);
		Assert.Equal(Gameplay.State.Pause, GameplayData.GameplayState);
		Assert.Equal(raceTime, GameplayData.RaceTime);

		Engine.Run(0.2f);
		Assert.Equal(Gameplay.State.Racing, GameplayData.GameplayState);
		Assert.True(GameplayData.RaceTime > raceTime);
	}

	[Fact]
	public void ACheckpointCarriesTheTimeLeftOverAndAbortsATimeOut()
	{
		Build();
		NoTraffic();
		scene.Config.checkpointTimes = new List<float> { 3, 1 };
		scene.Spawner.checkpointDistance = 100;
		int crossings = 0;
		int aborts = 0;
		EventManager.CheckpointCrossing += (s, e) => crossings++;
		EventManager.AbortRaceTimeOut += (s, e) => aborts++;
		Race();
		float start = Car.transform.position.z;

		// CheckpointTime adds the next entry at each crossing: 3, then 3 + 1 = 4, and once the
		// list has run out its last entry again, 4 + 1 = 5, so unused time carries forward.
		RunUntil(() => crossings == 1, 3);
		Assert.Equal(3 + 1, GameplayData.CheckpointTime, 3);
		// After the crossing the span runs from start + 100 to start + 200, compared exactly, and
		// the checkpoint object moves to the new end.
		RunUntil(() => GameplayData.CheckpointIni == start + 100, 0.5f);
		Assert.Equal(start + 200, GameplayData.CheckpointEnd);
		Assert.Equal(start + 200, scene.Spawner.checkpoint.transform.position.z);

		// A time-out reached before the second crossing is aborted once by that crossing, and the
		// state returns to Racing.
		RunUntil(() => GameplayData.GameplayState == Gameplay.State.TimeOut, 2);
		RunUntil(() => crossings == 2, 3);
		Assert.Equal(1, aborts);
		Assert.Equal(Gameplay.State.Racing, GameplayData.GameplayState);
		Assert.Equal(4 + 1, GameplayData.CheckpointTime, 3);
	}

	[Fact]
	public void ATimeOutLeadsToTheSaveMeCountdownThenToTheDeadEnd()
	{
		Build();
		NoTraffic();
		scene.Config.checkpointTimes = new List<float> { 1 };
		List<float> countdowns = new List<float>();
		EventManager.RaceDead += (s, e) => countdowns.Add(e.DeadCounter);
		Race();

		// The time-out turns into Dead between 2.9 and 3.1 s later and raises RaceDead once with a
		// DeadCounter of 4; Dead then lasts between 3.8 and 4.2 s before DeadEnd.
		RunUntil(() => GameplayData.GameplayState == Gameplay.State.TimeOut, 2);
		Engine.Run(2.9f);
		Assert.Equal(Gameplay.State.TimeOut, GameplayData.GameplayState);
		Engine.Run(0.2f);
		Assert.Equal(Gameplay.State.Dead, GameplayData.GameplayState);
		Assert.Equal(new[] { 4f }, countdowns);
		Engine.Run(3.8f);
		Assert.Equal(Gameplay.State.Dead, GameplayData.GameplayState);
		Engine.Run(0.2f);
		Assert.Equal(Gameplay.State.DeadEnd, GameplayData.GameplayState);

		EventManager.OnEndRace();
		// With no-ads saved, the next time-out reaches DeadEnd within 3.1 s without a save-me
		// countdown, so no second RaceDead is raised.
		Database.SaveNoAds(true);
		EventManager.OnSelectToPlay(0, 0);
		Engine.Frame();
		RunUntil(() => GameplayData.GameplayState == Gameplay.State.TimeOut, 2);
		Engine.Run(3.1f);
		Assert.Equal(Gameplay.State.DeadEnd, GameplayData.GameplayState);
		Assert.Single(countdowns);
	}
}
