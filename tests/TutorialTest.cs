/*
 * Plays the first race with the tutorial on and checks, through the EventManager step and state
 * events, that it goes through five steps in order and waits for the right input at each.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Tutorial;

public class TutorialTest : GameTest
{
	[Fact]
	public void TheFirstRaceTeachesFiveStepsEachWaitingForItsInput()
	{
		Build(tutorialDone: false);
		NoTraffic();
		List<TutorialStep> steps = new List<TutorialStep>();
		List<TutorialState> states = new List<TutorialState>();
		EventManager.StartTutorialStep += (s, e) => steps.Add(e.Step);
		EventManager.StartTutorialState += (s, e) => states.Add(e.State);
		Race();
		Engine.Run(1);

		int opponent = 0;
		// Places an opponent 45 ahead in the target lane, waits up to 3 s for the expected state,
		// checks that a wrong-side touch changes neither the state nor the lane, then gives the
		// right touch.
		void step(TutorialState waiting, bool right)
		{
			PlaceOpponent(Car.NewLane, 45, opponent++);
			RunUntil(() => states.Last() == waiting, 3);
			Lane lane = Car.NewLane;
			Engine.Run(1);
			// Either side is accepted here, so no wrong touch is tried.
			if (waiting != TutorialState.WaitInputLeftOrRight)
				Touch(!right);
			Assert.Equal(waiting, states.Last());
			Assert.Same(lane, Car.NewLane);
			Touch(right);
			Engine.Run(1.5f);
		}
		step(TutorialState.WaitInputLeft, false);
		step(TutorialState.WaitInputRight, true);
		step(TutorialState.WaitInputLeftOrRight, true);
		step(TutorialState.WaitInputLeftOrRight, false);

		Assert.Equal(TutorialStep.Turbo, steps.Last());
		for (int i = 0; i < 3; i++)
		{
			// Three active turbos placed 20, 30 and 40 ahead in the car's lane let the turbo step
			// finish.
			scene.Spawner.turbos[i].transform.position = new Vector3(Car.NewLane.Pos, 0, Car.transform.position.z + 20 + 10 * i);
			scene.Spawner.turbos[i].SetActive(true);
		}
		RunUntil(() => states.Last() == TutorialState.FreeInput, 2);
		RunUntil(() => !GameplayData.TutorialActive, 6);
		Assert.Equal(new[] { TutorialStep.Left, TutorialStep.Right, TutorialStep.SlipStream1, TutorialStep.SlipStream2, TutorialStep.Turbo }, steps);

		// Relaunching reloads saved data, proving that tutorial completion was stored.
		Launch();
		Assert.True(Database.LoadTutorialDone());
	}
}
