/*
 * Drives whole races through the stub engine to check steering, spawning, indicators, combos,
 * turbo, hits, explosions, scoring and theme changes. Each test calls Build, may adjust
 * scene.Config, the spawner or the lane manager, then calls Race, and advances time with
 * Engine.Run or Engine.Frame. Handlers added to EventManager's events record what the game raises.
 * The assertions compare those records with GameplayData and with the transforms and rigidbodies
 * of the car and opponents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class DrivingTest : GameTest
{
	[Fact]
	public void ATouchSteersIntoTheNextLaneWhereTheCarSettles()
	{
		Build();
		NoTraffic();
		Race();
		Engine.Run(1);

		// Touch(true) steers right: one second later the car is in MiddleRight, and for 60 more
		// frames its x must stay within 0.2 of 3.5, so it settles without overshooting.
		Touch(true);
		Engine.Run(1);
		Assert.Same(Lane.MiddleRight, Car.CurrentLane);
		for (int i = 0; i < 60; i++)
		{
			Engine.Frame();
			Assert.InRange(Car.transform.position.x, 3.3f, 3.7f);
		}

		// With MiddleRight near 3.5 and Left near -7, the lanes are 3.5 apart and three left steps
		// reach Left, so the fourth touch comes when the car is already in the edge lane and must
		// leave it there.
		for (int i = 0; i < 4; i++)
		{
			Touch(false);
			Engine.Run(0.7f);
		}
		Assert.Same(Lane.Left, Car.CurrentLane);
		Assert.InRange(Car.transform.position.x, -7.2f, -6.8f);
	}

	[Fact]
	public void TheSpawnerPutsOpponentsInTheLanesThatLaneManagerGives()
	{
		Build();
		scene.Spawner.turboGap = 1e6f;
		List<Lane> lanes = new List<Lane>();
		// The handler is added before Race so that no spawn is missed.
		EventManager.SpawnOpponent += (s, e) => lanes.Add(e.LaneIni);
		Race();
		Engine.Run(0.5f);

		// Only active opponent objects count, and lane positions are sorted on both sides, so the
		// match ignores spawn order and allows repeated lanes.
		Opponent[] running = scene.Spawner.opponents.Where(o => o.activeSelf).Select(o => o.GetComponent<Opponent>()).ToArray();
		Assert.Equal(lanes.Count, running.Length);
		Assert.Equal(lanes.Select(l => l.Pos).OrderBy(x => x), running.Select(o => o.CurrentLane.Pos).OrderBy(x => x));
		// Each opponent stands on its lane's Pos to 2 decimal places, and the first one is already
		// driving forward faster than 5.
		foreach (Opponent o in running)
			Assert.Equal(o.CurrentLane.Pos, o.transform.position.x, 2);
		Assert.True(running[0].GetComponent<Rigidbody>().velocity.z > 5);
	}

	[Fact]
	public void ARandomLaneChangeFlashesTheMatchingIndicatorFirst()
	{
		Build();
		NoTraffic();
		scene.LaneManager.opponentChangeLane = false;
		Race();
		Opponent opponent = PlaceOpponent(Lane.Middle, 100).GetComponent<Opponent>();
		Engine.Frame();
		// Indicators are looked up with includeInactive true because one that is switched off is
		// an inactive object, which the search would otherwise skip along with its children.
		Transform[] parts = opponent.transform.GetComponentsInChildren<Transform>(true);
		GameObject left = parts.First(t => t.tag == "IndicatorLeft").gameObject;
		GameObject right = parts.First(t => t.tag == "IndicatorRight").gameObject;

		EventManager.OnOpponentRandomChangeLane(Lane.MiddleRight);
		// While the opponent's x is still below 0.05 the left indicator must stay off, and every
		// on/off change of the right one is counted; at least 3 changes means it went on, off and
		// on again before the move began.
		int flashes = 0;
		bool wasOn = false;
		while (opponent.transform.position.x < 0.05f)
		{
			Engine.Frame();
			Assert.False(left.activeSelf);
			flashes += right.activeSelf != wasOn ? 1 : 0;
			wasOn = right.activeSelf;
		}
		Assert.True(flashes >= 3);

		// Once it has reached MiddleRight, one more frame must switch the right indicator off.
		RunUntil(() => opponent.CurrentLane == Lane.MiddleRight, 2);
		Engine.Frame();
		Assert.False(right.activeSelf);
	}

	[Fact]
	public void AnOpponentJustAheadGivesOneComboThatSpeedsTheCarAndLapses()
	{
		Build();
		NoTraffic();
		scene.Config.speedTraffic = 70;
		Race();
		Engine.Run(2);
		// Combos are counted only from here, after 2 seconds, when the car cruises at about 50.
		int combos = 0;
		EventManager.AddCombo += (s, e) => combos++;
		Rigidbody car = Car.GetComponent<Rigidbody>();
		Assert.InRange(car.velocity.z, 49, 51.5f);

		// An opponent 12 ahead in the car's lane, going 58 and so faster than the car, must give
		// exactly one combo within a second, which raises the car's speed by about 4, to 53–55.
		PlaceOpponent(Lane.Middle, 12).GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 58);
		Engine.Run(1);
		Assert.Equal(1, combos);
		Assert.Equal(1, GameplayData.ComboAmount);
		Assert.InRange(car.velocity.z, 53, 55);

		// After 1.1 more seconds the combo has lapsed to 0 with no new AddCombo, and the speed is
		// back to about 50.
		Engine.Run(1.1f);
		Assert.Equal(0, GameplayData.ComboAmount);
		Assert.Equal(1, combos);
		Assert.InRange(car.velocity.z, 49, 51.5f);
	}

	[Fact]
	public void TurboFromPickUpsHoldsOffTheTimeOutAndBlowsOpponentsUp()
	{
		Build();
		NoTraffic();
		scene.Config.checkpointTimes = new List<float> { 3 };
		scene.Spawner.checkpointDistance = 1e5f;
		Race();
		Engine.Run(0.5f);
		// Three pickups are set at x 0, 20, 30 and 40 ahead of the car; within 2 seconds they turn
		// turbo on, and all three are switched off.
		for (int i = 0; i < 3; i++)
		{
			scene.Spawner.turbos[i].transform.position = new Vector3(0, 0, Car.transform.position.z + 20 + 10 * i);
			scene.Spawner.turbos[i].SetActive(true);
		}
		RunUntil(() => GameplayData.IsTurboEnabled, 2);
		Assert.All(scene.Spawner.turbos, t => Assert.False(t.activeSelf));
		float turboStart = GameplayData.RaceTime;

		List<OpponentExplosionEventArgs> explosions = new List<OpponentExplosionEventArgs>();
		EventManager.OpponentExplosion += (s, e) => explosions.Add(e);
		int playerHits = 0;
		EventManager.PlayerHit += (s, e) => playerHits++;
		// An opponent 15 ahead during turbo must explode once against the player instead of
		// hitting them, scoring a single AddMetersExplosion.
		PlaceOpponent(Lane.Middle, 15);
		Engine.Run(1);
		Assert.True(Assert.Single(explosions).OtherIsPlayer);
		Assert.Equal(0, playerHits);
		Assert.Equal(GameplayData.AddMetersExplosion, GameplayData.ExplosionsMeters);

		// Turbo must end TurboDuration after it began, the two race times agreeing when rounded to
		// one decimal; on the next frame the 3-second checkpoint time is over and the state
		// becomes TimeOut.
		RunUntil(() => !GameplayData.IsTurboEnabled, 10);
		Assert.Equal(turboStart + GameplayData.TurboDuration, GameplayData.RaceTime, 1);
		Engine.Frame();
		Assert.Equal(Gameplay.State.TimeOut, GameplayData.GameplayState);
	}

	[Fact]
	public void AFrontHitSlowsThePlayerEndsTheComboAndPushesTheOpponent()
	{
		Build();
		NoTraffic();
		Race();
		Engine.Run(2);
		List<PlayerHitEventArgs> hits = new List<PlayerHitEventArgs>();
		EventManager.PlayerHit += (s, e) => hits.Add(e);
		// pushedFrom is the opponent's speed at the moment OpponentHit fires, which for the
		// opponent must be a back hit, so a later rise of more than 3 shows the push it received.
		Rigidbody opponent = PlaceOpponent(Lane.Middle, 11).GetComponent<Rigidbody>();
		float pushedFrom = 0;
		EventManager.OpponentHit += (s, e) => { Assert.True(e.BackHit); pushedFrom = opponent.velocity.z; };

		// The opponent 11 ahead first gives a combo within 0.1 s and then a front hit on the
		// player within 0.5 s; 0.1 s later the combo is gone and the car has dropped below 40 from
		// about 50.
		RunUntil(() => GameplayData.ComboAmount == 1, 0.1f);
		RunUntil(() => hits.Count > 0, 0.5f);
		Assert.True(hits[0].FrontHit);
		Engine.Run(0.1f);
		Assert.Equal(0, GameplayData.ComboAmount);
		Assert.True(Car.GetComponent<Rigidbody>().velocity.z < 40);
		Assert.True(opponent.velocity.z - pushedFrom > 3);

		// Straight into an opponent in the left lane, the car is pushed back toward the middle.
		for (int i = 0; i < 4; i++)
		{
			Touch(false);
			Engine.Run(0.7f);
		}
		PlaceOpponent(Lane.Left, 11);
		RunUntil(() => hits.Count > 1, 0.5f);
		Assert.False(hits[1].LeftHit);
		Engine.Run(0.3f);
		Assert.Same(Lane.MiddleLeft, Car.NewLane);
	}

	[Fact]
	public void AnOpponentPushedOffAnEdgeLaneExplodesAndScoresWithTheCombo()
	{
		Build();
		NoTraffic();
		Race();
		Engine.Run(1);
		Touch(false);
		Engine.Run(1);
		EventManager.OnAddCombo();
		Engine.Frame();
		List<float> scored = new List<float>();
		EventManager.AddExplosionMeters += (s, e) => scored.Add(e.Score);

		GameObject opponent = PlaceOpponent(Lane.Left, 1.5f);
		opponent.transform.position = new Vector3(-5.2f, 0, opponent.transform.position.z);
		Engine.Run(0.1f);

		// The combo of 1 added earlier doubles the score: one AddExplosionMeters of 2 ×
		// AddMetersExplosion, that is (combo + 1) times the base, after which the opponent's
		// collider is disabled.
		Assert.Equal(new[] { 2 * GameplayData.AddMetersExplosion }, scored);
		Assert.Equal(2 * GameplayData.AddMetersExplosion, GameplayData.ExplosionsMeters);
		Assert.False(opponent.GetComponent<BoxCollider>().enabled);
	}

	[Fact]
	public void MetersAreDistanceTimesComboPlusOneTimesFifteenButTurboMetersAreNot()
	{
		Build();
		NoTraffic();
		Race();
		Engine.Run(1);
		// Advances one frame and checks that DistanceMeters grew by the car's z advance times
		// factor, to 2 decimals.
		void distance(float factor)
		{
			float meters = GameplayData.DistanceMeters;
			float z = Car.transform.position.z;
			Engine.Frame();
			Assert.Equal((Car.transform.position.z - z) * factor, GameplayData.DistanceMeters - meters, 2);
		}
		// With no combo the factor is 15; after two combos it is (2 + 1) × 15 = 45.
		distance(15);

		EventManager.OnAddCombo();
		EventManager.OnAddCombo();
		Engine.Frame();
		distance(45);

		// Three turbo pickups in a row add one AddMetersTurbo in total to TurboMeters, not
		// multiplied by the combo of 2 that is active.
		for (int i = 0; i < 3; i++)
			EventManager.OnTakeTurbo();
		Assert.Equal(GameplayData.AddMetersTurbo, GameplayData.TurboMeters);
	}

	[Fact]
	public void ThemesChangeBetweenTheirTimesAndWheelsSpinWithSpeed()
	{
		Build();
		NoTraffic();
		scene.Config.themeChangeTimeMin = 1;
		scene.Config.themeChangeTimeMax = 2;
		// The list starts with 0, so the first gap is measured from the start of the race.
		List<float> changes = new List<float> { 0 };
		EventManager.ChangeTheme += (s, e) => changes.Add(GameplayData.RaceTime);
		Race();
		Engine.Run(12);

		Assert.True(changes.Count > 5);
		// Every gap between theme changes lies between the configured 1 and 2 seconds, with 0.02
		// of slack above 2.
		for (int i = 1; i < changes.Count; i++)
			Assert.InRange(changes[i] - changes[i - 1], 1, 2.02f);
		Transform wheel = Car.transform.GetComponentsInChildren<WheelGameplay>(true)[0].transform;
		// The wheel's spin must equal the car's forward speed when both are rounded to a whole
		// number.
		Assert.Equal(Car.GetComponent<Rigidbody>().velocity.z, Spin(wheel), 0);
	}
}
