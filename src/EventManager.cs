/*
 * Acts as a central switchboard for game events. A part of the game raises an event through its
 * static OnX method, and every subscribed handler runs at once, in subscription order, on the
 * caller's thread. Two raisers, OnNextLane and OnSpawnFreeObj, hand their data object back, so
 * handlers can answer a request instead of only hearing a notice. The console driver hooks every
 * public event here by reflection, so a new event is printed there without changes as long as its
 * handler keeps the (object, EventArgs type) shape.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// EventManager - Game events hub: every part of the game raises and listens to these static events
/// instead of calling the others directly. Each event has its delegate type and a raiser OnX that
/// sends it with its data class, or EventArgs.Empty when it carries nothing.
/// </summary>
public static class EventManager
{
	#region Race

	/// <summary>
	/// SelectToPlay starts the race chain; the console's select command raises it with a car index
	/// and a wait time.
	/// </summary>
	public delegate void SelectToPlayEventHandler(object sender, SelectToPlayEventArgs e);
	public static event SelectToPlayEventHandler SelectToPlay;

	/// <summary>
	/// Every raiser has this shape: when no handler is attached nothing happens and no data object
	/// is made. The sender is always null because the hub is static and has no instance.
	/// </summary>
	public static void OnSelectToPlay(int selectedPlayer, float waitTime)
	{
		if(SelectToPlay != null)
			SelectToPlay(null, new SelectToPlayEventArgs(selectedPlayer, waitTime));
	}

	/// <summary>
	/// Every StartRace handler receives the same StartRaceEventArgs object, so all of them read one
	/// set of values.
	/// </summary>
	public delegate void StartRaceEventHandler(object sender, StartRaceEventArgs e);
	public static event StartRaceEventHandler StartRace;

	/// <summary>
	/// The 22 values go on in exactly the order the StartRaceEventArgs constructor takes them. Many
	/// are neighbouring floats, so swapping two still compiles and only shows up in play.
	/// </summary>
	public static void OnStartRace(Player selectedPlayer, int selectedPlayerInd, List<float> checkpointTimes, float speedPlayer, float speedPlayerMax, float speedTraffic, int turbosToEnable, float turboSpeedInc, float turboDuration, float comboSpeedInc, float comboDuration, float hitSpeedDec, float hitDuration, ThemeId themeIni, float themeChangeTimeMin, float themeChangeTimeMax, float accelPlayerFw, float accelPlayerBw, float addMetersTurbo, float addTimeSaveMe, float addMetersExplosion, float addMetersCombo)
	{
		if(StartRace != null)
			StartRace(null, new StartRaceEventArgs(selectedPlayer, selectedPlayerInd, checkpointTimes, speedPlayer, speedPlayerMax, speedTraffic, turbosToEnable, turboSpeedInc, turboDuration, comboSpeedInc, comboDuration, hitSpeedDec, hitDuration, themeIni, themeChangeTimeMin, themeChangeTimeMax, accelPlayerFw, accelPlayerBw, addMetersTurbo, addTimeSaveMe, addMetersExplosion, addMetersCombo));
	}

	/// <summary>
	/// Dataless events send the shared EventArgs.Empty, so no object is created per raise.
	/// </summary>
	public delegate void EndRaceEventHandler(object sender, EventArgs e);
	public static event EndRaceEventHandler EndRace;

	public static void OnEndRace()
	{
		if(EndRace != null)
			EndRace(null, EventArgs.Empty);
	}

	public delegate void CheckpointCrossingEventHandler(object sender, EventArgs e);
	public static event CheckpointCrossingEventHandler CheckpointCrossing;

	public static void OnCheckpointCrossing()
	{
		if(CheckpointCrossing != null)
			CheckpointCrossing(null, EventArgs.Empty);
	}

	public delegate void RaceTimeOutEventHandler(object sender, EventArgs e);
	public static event RaceTimeOutEventHandler RaceTimeOut;

	public static void OnRaceTimeOut()
	{
		if(RaceTimeOut != null)
			RaceTimeOut(null, EventArgs.Empty);
	}

	public delegate void AbortRaceTimeOutEventHandler(object sender, EventArgs e);
	public static event AbortRaceTimeOutEventHandler AbortRaceTimeOut;

	public static void OnAbortRaceTimeOut()
	{
		if(AbortRaceTimeOut != null)
			AbortRaceTimeOut(null, EventArgs.Empty);
	}

	/// <summary>
	/// RaceDead carries one float counter, passed unchanged inside RaceDeadEventArgs.
	/// </summary>
	public delegate void RaceDeadEventHandler(object sender, RaceDeadEventArgs e);
	public static event RaceDeadEventHandler RaceDead;

	public static void OnRaceDead(float deadCounter)
	{
		if(RaceDead != null)
			RaceDead(null, new RaceDeadEventArgs(deadCounter));
	}

	public delegate void DeadEndEventHandler(object sender, EventArgs e);
	public static event DeadEndEventHandler DeadEnd;

	public static void OnDeadEnd()
	{
		if(DeadEnd != null)
			DeadEnd(null, EventArgs.Empty);
	}

	public delegate void PauseSaveMeTimerEventHandler(object sender, EventArgs e);
	public static event PauseSaveMeTimerEventHandler PauseSaveMeTimer;

	public static void OnPauseSaveMeTimer()
	{
		if(PauseSaveMeTimer != null)
			PauseSaveMeTimer(null, EventArgs.Empty);
	}

	public delegate void SaveMeEventHandler(object sender, EventArgs e);
	public static event SaveMeEventHandler SaveMe;

	public static void OnSaveMe()
	{
		if(SaveMe != null)
			SaveMe(null, EventArgs.Empty);
	}

	/// <summary>
	/// Pause carries whether the pause is smooth, while its counterpart Resume carries nothing.
	/// </summary>
	public delegate void PauseEventHandler(object sender, PauseEventArgs e);
	public static event PauseEventHandler Pause;

	public static void OnPause(bool smoothPause)
	{
		if(Pause != null)
			Pause(null, new PauseEventArgs(smoothPause));
	}

	public delegate void ResumeEventHandler(object sender, EventArgs e);
	public static event ResumeEventHandler Resume;

	public static void OnResume()
	{
		if(Resume != null)
			Resume(null, EventArgs.Empty);
	}

	public delegate void UnSuspendEventHandler(object sender, EventArgs e);
	public static event UnSuspendEventHandler UnSuspend;

	public static void OnUnSuspend()
	{
		if(UnSuspend != null)
			UnSuspend(null, EventArgs.Empty);
	}

	public delegate void ChangeThemeEventHandler(object sender, EventArgs e);
	public static event ChangeThemeEventHandler ChangeTheme;

	public static void OnChangeTheme()
	{
		if(ChangeTheme != null)
			ChangeTheme(null, EventArgs.Empty);
	}

	#endregion

	#region Player

	/// <summary>
	/// PlayerInputKey forwards a single InputAction value to every handler.
	/// </summary>
	public delegate void PlayerInputKeyEventHandler(object sender, PlayerInputKeyEventArgs e);
	public static event PlayerInputKeyEventHandler PlayerInputKey;

	public static void OnPlayerInputKey(InputAction inputAction)
	{
		if(PlayerInputKey != null)
			PlayerInputKey(null, new PlayerInputKeyEventArgs(inputAction));
	}

	public delegate void PlayerChangeLaneEventHandler(object sender, PlayerChangeLaneEventArgs e);
	public static event PlayerChangeLaneEventHandler PlayerChangeLane;

	public static void OnPlayerChangeLane(Lane newLane)
	{
		if(PlayerChangeLane != null)
			PlayerChangeLane(null, new PlayerChangeLaneEventArgs(newLane));
	}

	/// <summary>
	/// NextLane is a request: the caller sends the current lane and the action, and the answer
	/// comes back in the same object after the handlers run.
	/// </summary>
	public delegate void NextLaneEventHandler(object sender, NextLaneEventArgs e);
	public static event NextLaneEventHandler NextLane;

	/// <summary>
	/// Returns the data after the handlers have filled it in, or null when nobody listens.
	/// </summary>
	public static NextLaneEventArgs OnNextLane(Lane currentLane, InputAction action)
	{
		if(NextLane == null)
			return null;

		// One object goes to every handler in subscription order. When two handlers write an
		// answer, the later one's values are the ones the caller gets.
		NextLaneEventArgs e = new NextLaneEventArgs(currentLane, action);
		NextLane(null, e);
		return e;
	}

	public delegate void PlayerHitEventHandler(object sender, PlayerHitEventArgs e);
	public static event PlayerHitEventHandler PlayerHit;

	public static void OnPlayerHit(bool frontHit, bool leftHit, Vector3 contactPoint, Transform myTransform)
	{
		if(PlayerHit != null)
			PlayerHit(null, new PlayerHitEventArgs(frontHit, leftHit, contactPoint, myTransform));
	}

	public delegate void PlayerHitEndedEventHandler(object sender, EventArgs e);
	public static event PlayerHitEndedEventHandler PlayerHitEnded;

	public static void OnPlayerHitEnded()
	{
		if(PlayerHitEnded != null)
			PlayerHitEnded(null, EventArgs.Empty);
	}

	#endregion

	#region Traffic

	public delegate void SpawnFreeObjEventHandler(object sender, SpawnFreeObjEventArgs e);
	public static event SpawnFreeObjEventHandler SpawnFreeObj;

	/// <summary>
	/// Returns the data after the handlers have filled it in, or null when nobody listens.
	/// </summary>
	public static SpawnFreeObjEventArgs OnSpawnFreeObj()
	{
		if(SpawnFreeObj == null)
			return null;

		// The object is made with no input. If a handler is attached but writes nothing, the
		// caller reads only the object's defaults.
		SpawnFreeObjEventArgs e = new SpawnFreeObjEventArgs();
		SpawnFreeObj(null, e);
		return e;
	}

	public delegate void SpawnOpponentEventHandler(object sender, SpawnOpponentEventArgs e);
	public static event SpawnOpponentEventHandler SpawnOpponent;

	public static void OnSpawnOpponent(Lane laneIni)
	{
		if(SpawnOpponent != null)
			SpawnOpponent(null, new SpawnOpponentEventArgs(laneIni));
	}

	public delegate void OpponentRandomChangeLaneEventHandler(object sender, OpponentRandomChangeLaneEventArgs e);
	public static event OpponentRandomChangeLaneEventHandler OpponentRandomChangeLane;

	public static void OnOpponentRandomChangeLane(Lane newLane)
	{
		if(OpponentRandomChangeLane != null)
			OpponentRandomChangeLane(null, new OpponentRandomChangeLaneEventArgs(newLane));
	}

	public delegate void OpponentHitEventHandler(object sender, OpponentHitEventArgs e);
	public static event OpponentHitEventHandler OpponentHit;

	public static void OnOpponentHit(bool backHit, Vector3 contactPoint, Transform myTransform)
	{
		if(OpponentHit != null)
			OpponentHit(null, new OpponentHitEventArgs(backHit, contactPoint, myTransform));
	}

	public delegate void OpponentExplosionEventHandler(object sender, OpponentExplosionEventArgs e);
	public static event OpponentExplosionEventHandler OpponentExplosion;

	public static void OnOpponentExplosion(Transform myTransform, bool otherIsPlayer)
	{
		if(OpponentExplosion != null)
			OpponentExplosion(null, new OpponentExplosionEventArgs(myTransform, otherIsPlayer));
	}

	#endregion

	#region Turbo and SlipStream

	public delegate void TakeTurboEventHandler(object sender, TakeTurboEventArgs e);
	public static event TakeTurboEventHandler TakeTurbo;

	/// <summary>
	/// Unlike the other dataless events, TakeTurbo creates a new TakeTurboEventArgs on every raise,
	/// so handlers receive that type rather than EventArgs.Empty.
	/// </summary>
	public static void OnTakeTurbo()
	{
		if(TakeTurbo != null)
			TakeTurbo(null, new TakeTurboEventArgs());
	}

	public delegate void EnableTurboEventHandler(object sender, EventArgs e);
	public static event EnableTurboEventHandler EnableTurbo;

	public static void OnEnableTurbo()
	{
		if(EnableTurbo != null)
			EnableTurbo(null, EventArgs.Empty);
	}

	public delegate void DisableTurboEventHandler(object sender, EventArgs e);
	public static event DisableTurboEventHandler DisableTurbo;

	public static void OnDisableTurbo()
	{
		if(DisableTurbo != null)
			DisableTurbo(null, EventArgs.Empty);
	}

	public delegate void AddComboEventHandler(object sender, EventArgs e);
	public static event AddComboEventHandler AddCombo;

	public static void OnAddCombo()
	{
		if(AddCombo != null)
			AddCombo(null, EventArgs.Empty);
	}

	public delegate void EnableSlipSteamEventHandler(object sender, EventArgs e);
	public static event EnableSlipSteamEventHandler EnableSlipSteam;

	public static void OnEnableSlipSteam()
	{
		if(EnableSlipSteam != null)
			EnableSlipSteam(null, EventArgs.Empty);
	}

	public delegate void AddSlipSteamEventHandler(object sender, EventArgs e);
	public static event AddSlipSteamEventHandler AddSlipSteam;

	public static void OnAddSlipSteam()
	{
		if(AddSlipSteam != null)
			AddSlipSteam(null, EventArgs.Empty);
	}

	public delegate void DisableSlipSteamEventHandler(object sender, EventArgs e);
	public static event DisableSlipSteamEventHandler DisableSlipSteam;

	public static void OnDisableSlipSteam()
	{
		if(DisableSlipSteam != null)
			DisableSlipSteam(null, EventArgs.Empty);
	}

	/// <summary>
	/// The delegate type is spelled GetItemSlipSteamEventhandler with a lower-case h, and handler
	/// code must use that exact name.
	/// </summary>
	public delegate void GetItemSlipSteamEventhandler(object sender, GetItemSlipSteamEventArgs e);
	public static event GetItemSlipSteamEventhandler GetItemSlipSteam;

	public static void OnGetItemSlipSteam(int enemyID)
	{
		if(GetItemSlipSteam != null)
			GetItemSlipSteam(null, new GetItemSlipSteamEventArgs(enemyID));
	}

	#endregion

	#region Meters

	/// <summary>
	/// The combo, explosion and turbo meter events each carry one float score in their own data
	/// class, so handlers tell them apart by the event, not by the value.
	/// </summary>
	public delegate void AddComboMetersEventHandler(object sender, AddComboMetersEventArgs e);
	public static event AddComboMetersEventHandler AddComboMeters;

	public static void OnAddComboMeters(float score)
	{
		if(AddComboMeters != null)
			AddComboMeters(null, new AddComboMetersEventArgs(score));
	}

	public delegate void AddExplosionMetersEventHandler(object sender, AddExplosionMetersEventArgs e);
	public static event AddExplosionMetersEventHandler AddExplosionMeters;

	public static void OnAddExplosionMeters(float score)
	{
		if(AddExplosionMeters != null)
			AddExplosionMeters(null, new AddExplosionMetersEventArgs(score));
	}

	public delegate void AddTurboMetersEventHandler(object sender, AddTurboMetersEventArgs e);
	public static event AddTurboMetersEventHandler AddTurboMeters;

	public static void OnAddTurboMeters(float score)
	{
		if(AddTurboMeters != null)
			AddTurboMeters(null, new AddTurboMetersEventArgs(score));
	}

	public delegate void UpdateUIHighscoreEventHandler(object sender, EventArgs e);
	public static event UpdateUIHighscoreEventHandler UpdateUIHighscore;

	public static void OnUpdateUIHighscore()
	{
		if(UpdateUIHighscore != null)
			UpdateUIHighscore(null, EventArgs.Empty);
	}

	#endregion

	#region Tutorial

	/// <summary>
	/// The tutorial events that carry data use the nested Tutorial.TutorialStep and
	/// Tutorial.TutorialState types.
	/// </summary>
	public delegate void StartTutorialEventHandler(object sender, EventArgs e);
	public static event StartTutorialEventHandler StartTutorial;

	public static void OnStartTutorial()
	{
		if(StartTutorial != null)
			StartTutorial(null, EventArgs.Empty);
	}

	public delegate void EndTutorialEventHandler(object sender, EventArgs e);
	public static event EndTutorialEventHandler EndTutorial;

	public static void OnEndTutorial()
	{
		if(EndTutorial != null)
			EndTutorial(null, EventArgs.Empty);
	}

	public delegate void StartTutorialStepEventHandler(object sender, StartTutorialStepEventArgs e);
	public static event StartTutorialStepEventHandler StartTutorialStep;

	public static void OnStartTutorialStep(Tutorial.TutorialStep step)
	{
		if(StartTutorialStep != null)
			StartTutorialStep(null, new StartTutorialStepEventArgs(step));
	}

	public delegate void StartTutorialStateEventHandler(object sender, StartTutorialStateEventArgs e);
	public static event StartTutorialStateEventHandler StartTutorialState;

	public static void OnStartTutorialState(Tutorial.TutorialState state)
	{
		if(StartTutorialState != null)
			StartTutorialState(null, new StartTutorialStateEventArgs(state));
	}

	public delegate void TutorialCowntDownEventHandler(object sender, TutorialCowntDownEventArgs e);
	public static event TutorialCowntDownEventHandler TutorialCowntDown;

	public static void OnTutorialCowntDown(float countDown)
	{
		if(TutorialCowntDown != null)
			TutorialCowntDown(null, new TutorialCowntDownEventArgs(countDown));
	}

	#endregion

	#region Shop

	/// <summary>
	/// UnlockPlayer carries an int player index, while UnlockAll and NoAds carry nothing.
	/// </summary>
	public delegate void UnlockPlayerEventHandler(object sender, UnlockPlayerEventArgs e);
	public static event UnlockPlayerEventHandler UnlockPlayer;

	public static void OnUnlockPlayer(int player)
	{
		if(UnlockPlayer != null)
			UnlockPlayer(null, new UnlockPlayerEventArgs(player));
	}

	public delegate void UnlockAllEventHandler(object sender, EventArgs e);
	public static event UnlockAllEventHandler UnlockAll;

	public static void OnUnlockAll()
	{
		if(UnlockAll != null)
			UnlockAll(null, EventArgs.Empty);
	}

	public delegate void NoAdsEventHandler(object sender, EventArgs e);
	public static event NoAdsEventHandler NoAds;

	public static void OnNoAds()
	{
		if(NoAds != null)
			NoAds(null, EventArgs.Empty);
	}

	#endregion

	#region Audio

	/// <summary>
	/// PauseAudioListener and UnpauseAudioListener are a dataless pair raised through
	/// EventArgs.Empty.
	/// </summary>
	public delegate void PauseAudioListenerEventHandler(object sender, EventArgs e);
	public static event PauseAudioListenerEventHandler PauseAudioListener;

	public static void OnPauseAudioListener()
	{
		if(PauseAudioListener != null)
			PauseAudioListener(null, EventArgs.Empty);
	}

	public delegate void UnpauseAudioListenerEventHandler(object sender, EventArgs e);
	public static event UnpauseAudioListenerEventHandler UnpauseAudioListener;

	public static void OnUnpauseAudioListener()
	{
		if(UnpauseAudioListener != null)
			UnpauseAudioListener(null, EventArgs.Empty);
	}

	#endregion
}
