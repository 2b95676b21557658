/*
 * Answers lane questions raised through EventManager. It maps left and right input to the
 * neighbouring lane, picks a random lane for spawned objects, and every frame of play may
 * broadcast a random lane for opponents to take. Listeners are attached in OnEnable and removed in
 * OnDisable, and the broadcast timer restarts when a race starts.
 */
using System;
using UnityEngine;

public sealed class LaneManager : MonoBehaviour
{
	public bool opponentChangeLane = true;

	public float opponentChangeLaneTimeMin = 3f;

	public float opponentChangeLaneTimeMax = 5f;

	/// <summary>
	/// Per-frame chance out of 1000 of an early change once the minimum time has passed; 5 means
	/// 0.5% per frame.
	/// </summary>
	[Range(0f, 1000f)]
	[SerializeField]
	private int opponentChangeLaneOdds = 5;

	private float opponentChangeLaneTime;

	private void OnEnable()
	{
		this.addListeners();
	}

	private void OnDisable()
	{
		this.removeListeners();
	}

	private void Update()
	{
		if (GameplayData.Playing && !GameplayData.Pause && this.opponentChangeLane)
		{
			this.opponentRandomChangeLane();
		}
	}

	private void addListeners()
	{
		EventManager.PlayerInputKey += new EventManager.PlayerInputKeyEventHandler(this.playerInputKeyHandler);
		EventManager.SpawnFreeObj += new EventManager.SpawnFreeObjEventHandler(this.spawnFreeObjHandler);
		EventManager.StartRace += new EventManager.StartRaceEventHandler(this.startRaceHandler);
		EventManager.NextLane += new EventManager.NextLaneEventHandler(this.nextLaneHandler);
	}

	private void removeListeners()
	{
		EventManager.PlayerInputKey -= new EventManager.PlayerInputKeyEventHandler(this.playerInputKeyHandler);
		EventManager.SpawnFreeObj -= new EventManager.SpawnFreeObjEventHandler(this.spawnFreeObjHandler);
		EventManager.StartRace -= new EventManager.StartRaceEventHandler(this.startRaceHandler);
		EventManager.NextLane -= new EventManager.NextLaneEventHandler(this.nextLaneHandler);
	}

	private void startRaceHandler(object sender, StartRaceEventArgs e)
	{
		this.opponentChangeLaneTime = 0f;
	}

	private void playerInputKeyHandler(object sender, PlayerInputKeyEventArgs e)
	{
		// Steps from the player's target lane rather than its current one, so a press during a
		// move continues from the lane being headed for.
		this.onPlayerChangeLane(this.nextLane(GameplayData.Player.NewLane, e.InputAction));
	}

	private void onPlayerChangeLane(Lane newLane)
	{
		EventManager.OnPlayerChangeLane(newLane);
	}

	private void spawnFreeObjHandler(object sender, SpawnFreeObjEventArgs e)
	{
		e.LaneIni = this.chooseLane();
	}

	private Lane nextLane(Lane currentLane, InputAction action)
	{
		// Other actions return the lane unchanged; a move outward from Left or Right stays put,
		// and a lane matching none of the five falls through unchanged.
		if (action != InputAction.Left && action != InputAction.Right)
		{
			return currentLane;
		}
		Lane result = currentLane;
		if (currentLane == Lane.Left)
		{
			result = ((action != InputAction.Left) ? Lane.MiddleLeft : Lane.Left);
		}
		else if (currentLane == Lane.MiddleLeft)
		{
			result = ((action != InputAction.Left) ? Lane.Middle : Lane.Left);
		}
		else if (currentLane == Lane.Middle)
		{
			result = ((action != InputAction.Left) ? Lane.MiddleRight : Lane.MiddleLeft);
		}
		else if (currentLane == Lane.MiddleRight)
		{
			result = ((action != InputAction.Left) ? Lane.Right : Lane.Middle);
		}
		else if (currentLane == Lane.Right)
		{
			result = ((action != InputAction.Left) ? Lane.Right : Lane.MiddleRight);
		}
		return result;
	}

	public Lane chooseLane()
	{
		// The integer Range excludes its upper bound, so 0 to 4 are picked uniformly and the
		// default is unreachable.
		switch (UnityEngine.Random.Range(0, 5))
		{
		case 0:
			return Lane.Left;
		case 1:
			return Lane.MiddleLeft;
		case 2:
			return Lane.Middle;
		case 3:
			return Lane.MiddleRight;
		case 4:
			return Lane.Right;
		default:
			return Lane.Middle;
		}
	}

	private void opponentRandomChangeLane()
	{
		// With min 3 s, max 5 s and the last broadcast at 10 s: nothing happens before 13 s,
		// between 13 and 15 s each frame rolls the odds, and after 15 s a change is forced.
		bool maxTimePassed = GameplayData.RaceTime - this.opponentChangeLaneTime > this.opponentChangeLaneTimeMax;
		bool minTimePassed = GameplayData.RaceTime - this.opponentChangeLaneTime > this.opponentChangeLaneTimeMin;
		bool oddsMet = UnityEngine.Random.Range(0, 1000) < this.opponentChangeLaneOdds;
		if (maxTimePassed || (minTimePassed && oddsMet))
		{
			this.onOpponentRandomChangeLane(this.chooseLane());
			// The timer restarts whether or not any opponent takes the lane.
			this.opponentChangeLaneTime = GameplayData.RaceTime;
		}
	}

	private void onOpponentRandomChangeLane(Lane lane)
	{
		EventManager.OnOpponentRandomChangeLane(lane);
	}

	private void nextLaneHandler(object sender, NextLaneEventArgs e)
	{
		// The result goes back into the shared args, where Character.onNextLane reads it.
		e.NewLane = this.nextLane(e.CurrentLane, e.Action);
	}
}
