/*
 * Guides a first-time player through five steps: move left, move right, two slipstream steps and a
 * turbo step. It starts on the StartTutorial event and advances only while the race is Racing. In
 * each traffic step, a forward raycast spots a new opponent, then the game is paused until the
 * required input arrives. That input resumes play and moves to the next step at the end of the
 * frame. The turbo step waits for a turbo, then after five seconds (with a countdown for the last
 * two) ends the tutorial and saves it as done.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Tutorial : MonoBehaviour 
{
	/// <summary>
	/// Holds a layer index from NameToLayer, not a bit mask; reachedOpponent shifts 1 by it to
	/// build the mask.
	/// </summary>
	private LayerMask opponentLayer;
	/// <summary>
	/// Instance ID of the last collider that triggered a step, so the same opponent cannot trigger
	/// twice.
	/// </summary>
	private int lastOpponentID;
	/// <summary>
	/// Seconds from turbo start until the tutorial ends; the countdown event fires
	/// endingCountDownDuration before that.
	/// </summary>
	private float endingDuration = 5f;
	private float endingCountDownDuration = 2f;

	private TutorialStep step = TutorialStep.None;
	private TutorialState state = TutorialState.None;

	public enum TutorialStep { None = -1, Left, Right, SlipStream1, SlipStream2, Turbo }
	public enum TutorialState { None = -1, BlockInput, WaitInputLeft, WaitInputRight, WaitInputLeftOrRight, FreeInput }
	private float startEndingT;
	private bool countDown;

	// Unity Methods

	void OnEnable()
	{
		opponentLayer = LayerMask.NameToLayer("Opponent");
		addListeners();
	}
	
	void OnDisable()
	{
		removeListeners();
	}
	
	// Auxiliar

	void addListeners()
	{
		EventManager.StartTutorial += startTutorialHandler;
		EventManager.PlayerInputKey += playerInputKeyHandler;
	}
	
	void removeListeners()
	{
		EventManager.StartTutorial -= startTutorialHandler;	
		EventManager.PlayerInputKey -= playerInputKeyHandler;	
	}

	void startTutorialHandler(object sender, EventArgs e)
	{
		startTutorial();
	}

	void playerInputKeyHandler(object sender, PlayerInputKeyEventArgs e)
	{
		// Input counts only in the matching wait state; BlockInput, FreeInput and None ignore
		// every key.
		if((state == TutorialState.WaitInputLeft && e.InputAction == InputAction.Left) ||
		   (state == TutorialState.WaitInputRight && e.InputAction == InputAction.Right) ||
		   (state == TutorialState.WaitInputLeftOrRight && (e.InputAction == InputAction.Right || e.InputAction == InputAction.Left)))
		{
			// Unpauses the game that the step paused when the opponent was reached.
			EventManager.OnResume();
			StartCoroutine(setNextStep());
		}
	}
	
	// Tutorial set

	void startTutorial()
	{
		// Setting TutorialActive makes Gameplay stop advancing RaceTime and crediting meters.
		GameplayData.TutorialActive = true;
		setStepLeft();
	}

	void endTutorial()
	{
		GameplayData.TutorialActive = false;
		// Saved and flushed immediately, so the next race's StartRace will not start the tutorial
		// again.
		Database.SaveTutorialDone(true);
		Database.SaveToDisk();

		step = TutorialStep.None;
		state = TutorialState.None;
		
		EventManager.OnEndTutorial();
	}
	
	// Tutorial update
	
	bool reachedOpponent()
	{
		// Lane-change steps look 27 units ahead for player indices 0 and 1 and 32 for others; the
		// other steps use 17 or 22. A hit counts only for a collider not seen before.
		float maxDistance = 0f;
		
		if(step == TutorialStep.Left || step == TutorialStep.Right)
		{
			maxDistance = (GameplayData.PlayerInd == 0 || GameplayData.PlayerInd == 1)?27f:32f;
		}
		else if(step == TutorialStep.SlipStream1 || step == TutorialStep.SlipStream1)
		{
			maxDistance = (GameplayData.PlayerInd == 0 || GameplayData.PlayerInd == 1)?17f:22f;
		}
		else
		{
			maxDistance = (GameplayData.PlayerInd == 0 || GameplayData.PlayerInd == 1)?17f:22f;
		}
		
		RaycastHit hit;
		// The ray starts 3 units ahead of and 0.5 above the player and points straight along +z.
		Vector3 position = GameplayData.Player.transform.position + (Vector3.forward * 3f) + (Vector3.up * 0.5f);
		LayerMask maskSolid = 1 << opponentLayer;
		if(Physics.Raycast(position, Vector3.forward, out hit, maxDistance, maskSolid))
		{
			if(lastOpponentID != hit.collider.GetInstanceID())
			{
				lastOpponentID = hit.collider.GetInstanceID();
				return true;
			}
		}
		
		return false;
	}
	
	void Update()
	{
		// Also stops the tutorial while paused, so its own OnPause does not cause repeated
		// triggers.
		if(GameplayData.GameplayState == Gameplay.State.Racing && GameplayData.TutorialActive)
		{
			updateTutorial();
		}
	}
	
	void updateTutorial()
	{
		if(step == TutorialStep.Left)
		{
			updateStepLeft();
		}
		else if(step == TutorialStep.Right)
		{
			updateStepRight();
		}
		else if(step == TutorialStep.SlipStream1)
		{
			updateStepSlipStream1();
		}
		else if(step == TutorialStep.SlipStream2)
		{
			updateStepSlipStream2();
		}
		else if(step == TutorialStep.Turbo)
		{
			updateTurbo();
		}
	}
	
	void updateStepLeft()
	{
		// Only the first new opponent seen during BlockInput switches to the wait state; pausing
		// the game then also stops this Update.
		if(state == TutorialState.BlockInput && reachedOpponent())
		{
			state = TutorialState.WaitInputLeft;
			EventManager.OnStartTutorialState(state);
			EventManager.OnPause(true);
		}
	}
	
	void updateStepRight()
	{
		if(state == TutorialState.BlockInput && reachedOpponent())
		{
			state = TutorialState.WaitInputRight;
			EventManager.OnStartTutorialState(state);
			EventManager.OnPause(true);
		}
	}
	
	void updateStepSlipStream1()
	{
		if(state == TutorialState.BlockInput && reachedOpponent())
		{
			state = TutorialState.WaitInputLeftOrRight;
			EventManager.OnStartTutorialState(state);
			EventManager.OnPause(true);
		}
	}
	
	void updateStepSlipStream2()
	{
		if(state == TutorialState.BlockInput && reachedOpponent())
		{
			state = TutorialState.WaitInputLeftOrRight;
			EventManager.OnStartTutorialState(state);
			EventManager.OnPause(true);
		}
	}

	void updateTurbo()
	{
		// The turbo step opens free input when turbo starts and records the time that the ending
		// delay counts from.
		if(state == TutorialState.BlockInput && GameplayData.IsTurboEnabled)
		{
			state = TutorialState.FreeInput;
			EventManager.OnStartTutorialState(state);
			startEndingT = Time.time;
		}
		else if(state == TutorialState.FreeInput)
		{
			// With the defaults, the countdown event fires after 3 seconds and the tutorial ends
			// after 5.
			if(Time.time - startEndingT > endingDuration)
			{
				StartCoroutine(setNextStep());
			}
			else if(Time.time - startEndingT > endingDuration - endingCountDownDuration && !countDown)
			{
				EventManager.OnTutorialCowntDown(endingCountDownDuration);
				countDown = true;
			}
		}
	}

	IEnumerator setNextStep()
	{
		// The step changes only after the current frame ends, so code still running this frame
		// sees the old step.
		yield return new WaitForEndOfFrame();

		if(step == TutorialStep.Left)
		{
			setStepRight();
		}
		else if(step == TutorialStep.Right)
		{
			setStepSlipStream1();
		}
		else if(step == TutorialStep.SlipStream1)
		{
			setStepSlipStream2();
		}
		else if(step == TutorialStep.SlipStream2)
		{
			setStepTurbo();
		}
		else if(step == TutorialStep.Turbo)
		{
			endTutorial();
		}
	}
	
	// Tutorial (Traffic section)

	void setStepLeft()
	{
		
		AlleTro.Bridge.logEventGoogleAnalytics("Tutorial", "Step1", "Start_ftue");
		step = TutorialStep.Left;
		// Each step begins in BlockInput, so input is ignored until reachedOpponent or turbo moves
		// it on.
		state = TutorialState.BlockInput;
		EventManager.OnStartTutorialStep(step);
		EventManager.OnStartTutorialState(state);
	}
	
	void setStepRight()
	{
		AlleTro.Bridge.logEventGoogleAnalytics("Tutorial", "Step2", "_");
		step = TutorialStep.Right;
		state = TutorialState.BlockInput;
		EventManager.OnStartTutorialStep(step);
		EventManager.OnStartTutorialState(state);
	}
	
	void setStepSlipStream1()
	{
		AlleTro.Bridge.logEventGoogleAnalytics("Tutorial", "Step3", "_");
		step = TutorialStep.SlipStream1;
		state = TutorialState.BlockInput;
		EventManager.OnStartTutorialStep(step);
		EventManager.OnStartTutorialState(state);
	}
	
	void setStepSlipStream2()
	{
		AlleTro.Bridge.logEventGoogleAnalytics("Tutorial", "Step4", "_");
		step = TutorialStep.SlipStream2;
		state = TutorialState.BlockInput;
		EventManager.OnStartTutorialStep(step);
		EventManager.OnStartTutorialState(state);
	}

	void setStepTurbo()
	{
		AlleTro.Bridge.logEventGoogleAnalytics("Tutorial", "Step5", "_");
		step = TutorialStep.Turbo;
		state = TutorialState.BlockInput;
		EventManager.OnStartTutorialStep(step);
		EventManager.OnStartTutorialState(state);
	}
}
