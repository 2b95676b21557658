/*
 * Runs one race as a state machine, driven by EventManager events and by Update. It publishes all
 * shared values through the static GameplayData. StartRace loads the race settings and sets
 * Racing. Each Racing frame advances the race clock, turbo, slipstream, meters and music theme.
 * Missing the checkpoint deadline moves the race to TimeOut, then after three seconds to Dead (or
 * straight to DeadEnd with no ads). SaveMe returns a dead race to Racing with extra time. EndRace
 * stores the score and sets Offgame. Checkpoint, save-me and dead events also send analytics
 * strings built from per-segment meter differences.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public sealed class Gameplay : MonoBehaviour
{
	// Local Variables

	// Checkpoint local
	List<float> checkpointTimes;
	/// <summary>
	/// Index of the current checkpoint segment, which picks the entry in checkpointTimes; analytics
	/// labels show it plus one as "L1", "L2" and so on.
	/// </summary>
	int numCheckpoints;

	// Turbo local
	float turboTime;

	// SlipStream local
	float comboTime;

	// Theme local
	float themeTime;

	// Matric local
	float metersFactor = 15f;	// Real meters

	// DeadState local
	float timeOutStateT;
	/// <summary>
	/// Time.time when the Dead state began; updateDeadState shifts it forward while the save-me
	/// timer is paused, so the elapsed time stops growing.
	/// </summary>
	float deadStateT;
	/// <summary>
	/// Seconds the Dead state lasts before DeadEnd is raised; it is also passed to listeners by
	/// OnRaceDead.
	/// </summary>
	float deadCounter = 4f;

	// Meters local

	float playerPos;
	/// <summary>
	/// Player z positions in the current and previous frames; their difference is the distance
	/// driven this frame.
	/// </summary>
	float playerPrevPos;
	/// <summary>
	/// Combo-based multiplier (ComboAmount + 1), refreshed only in updateMeters, so events between
	/// frames use the previous frame's value.
	/// </summary>
	int metersMultiplier;

	/// <summary>
	/// While true, the Dead-state countdown is frozen; SetDeadState clears it for each new Dead
	/// state.
	/// </summary>
	bool pauseDeadCounter = false;

	// Meters log
	float checkpointDistanceMeters;
	/// <summary>
	/// Meter totals captured at the last checkpoint crossing; analytics report current totals minus
	/// these as the values for the current segment.
	/// </summary>
	float checkpointExplosionsMeters;
	float checkpointComboMeters;
	float checkpointTurboMeters;
	/// <summary>
	/// Largest ComboAmount reached since the race started; reset only by initSlipStream.
	/// </summary>
	int highestCombo;

	// State Machine
	#region GameplayState

	public enum State { Offgame, Racing, Pause, TimeOut, Dead, DeadEnd }

    #endregion

	// Unity Methods

	void OnEnable()
	{
		// Subscribes on enable and removes the same handlers in OnDisable, so a disabled component
		// receives no events.
		addListeners();
	}
	
	void OnDisable()
	{
		removeListeners();
	}

	// Auxiliar methods
	void addListeners()
	{
		EventManager.StartRace += startRaceHandler;
		EventManager.EndRace += endRaceHandler;
		EventManager.CheckpointCrossing += checkpointCrossingHandler;
		EventManager.TakeTurbo += takeTurboHandler;
		EventManager.AddCombo += addComboHandler;
		EventManager.PlayerHit += playerHitHandler;
		EventManager.OpponentExplosion += opponentExplosion;
		EventManager.SaveMe += saveMeHandler;
		EventManager.DeadEnd += deadEndHandler;
		EventManager.PauseSaveMeTimer += pauseSaveMeTimerHandler;
	}

	void removeListeners()
	{
		EventManager.StartRace -= startRaceHandler;
		EventManager.EndRace -= endRaceHandler;
		EventManager.CheckpointCrossing -= checkpointCrossingHandler;
		EventManager.TakeTurbo -= takeTurboHandler;
		EventManager.AddCombo -= addComboHandler;
		EventManager.PlayerHit -= playerHitHandler;
		EventManager.OpponentExplosion -= opponentExplosion;
		EventManager.SaveMe -= saveMeHandler;
		EventManager.DeadEnd -= deadEndHandler;
		EventManager.PauseSaveMeTimer -= pauseSaveMeTimerHandler;
	}

	/// <summary>
	/// RaceTime must be zeroed before initCheckpoint, because setCheckpointTime builds the first
	/// deadline from RaceTime. The state becomes Racing only after every value is set, so Update
	/// never runs on half-initialised data.
	/// </summary>
	void startRaceHandler(object sender, StartRaceEventArgs e)
	{
		GameplayData.RaceTime = 0f;
		GameplayData.TutorialTime = 0f;
		GameplayData.Player = e.SelectedPlayer;
		GameplayData.PlayerInd = e.SelectedPlayerInd;

		initMeters(e.AddMetersTurbo, e.AddMetersExplosion, e.AddMetersCombo);
		initSpeeds(e.SpeedPlayer, e.SpeedPlayerMax, e.SpeedTraffic);
		initAccelerations(e.AccelPlayerFw, e.AccelPlayerBw);
		initSlipStream(e.ComboSpeedInc, e.ComboDuration);
		initTurbo(e.TurbosToEnable, e.TurboSpeedInc, e.TurboDuration);
		initHit(e.HitSpeedDec, e.HitDuration);
		initCheckpoint(e.CheckpointTimes);
		initTheme(e.ThemeIni, e.ThemeChangeTimeMin, e.ThemeChangeTimeMax);
		initSaveMe(e.AddTimeSaveMe);

		GameplayData.GameplayState = Gameplay.State.Racing;

		// A player who has not finished the tutorial gets it started inside this same race.
		if(!Database.LoadTutorialDone())
		{
			EventManager.OnStartTutorial();
		}

		// The player label is zero-padded to two digits: index 2 gives "Player03" and index 11
		// gives "Player12". The "_ftue" suffix is added while the tutorial is not marked done.
		AlleTro.Bridge.logEventGoogleAnalytics("CheckPoint", "L0", "Player" + ((e.SelectedPlayerInd+1 < 10)?"0":"") + (e.SelectedPlayerInd+1) + ((Database.LoadTutorialDone())?"":"_ftue"));
	}

	/// <summary>
	/// Stores the final distance as the last score. It replaces the highscore only when strictly
	/// greater, and reports that to the leaderboard only for an authenticated Game Center player.
	/// Everything is then flushed to disk.
	/// </summary>
	void endRaceHandler(object sender, EventArgs e)
	{
		GameplayData.Player = null;

		// With the state Offgame, Update skips all state updates, so updateMeters no longer reads
		// the cleared Player.
		GameplayData.GameplayState = Gameplay.State.Offgame;

		Database.SaveLastScore(GameplayData.TotalMeters);

		if(GameplayData.TotalMeters > Database.LoadHighscore())
		{
			Database.SaveHighscore(GameplayData.TotalMeters);

			if(AppEventHandler.IsPlayerGameCenterAuthenticated())
				AlleTro.Bridge.reportScore((long)GameplayData.TotalMeters, AppEventHandlerData.Instance.LeaderboardId);
		}

		Database.SaveToDisk();
	}

	void deadEndHandler(object sender, EventArgs e)
	{
		GameplayData.GameplayState = Gameplay.State.DeadEnd;
	}

	/// <summary>
	/// Freezes the Dead countdown (see updateDeadState) until the next SetDeadState.
	/// </summary>
	void pauseSaveMeTimerHandler(object sender, EventArgs e)
	{
		pauseDeadCounter = true;	
	}

	#region Speeds

	void initSpeeds(float speedNormalPlayer, float speedMaxPlayer, float speedIniTraffic)
	{
		GameplayData.SpeedNormalPlayer = speedNormalPlayer;
		GameplayData.SpeedMaxPlayer = speedMaxPlayer;
		GameplayData.SpeedIniTraffic = speedIniTraffic;
	}

	#endregion

	#region Accelerations

	void initAccelerations(float accelPlayerFw, float accelPlayerBw)
	{
		GameplayData.AccelPlayerFw = accelPlayerFw;
		GameplayData.AccelPlayerBw = accelPlayerBw;
	}

	#endregion

	// Loop Methods

	void Update()
	{
		// Offgame, Pause and DeadEnd fall through every branch, so nothing advances in those
		// states.
		if(GameplayData.GameplayState != Gameplay.State.Offgame && GameplayData.GameplayState != Gameplay.State.Pause)
		{
			if(GameplayData.GameplayState == Gameplay.State.Racing)
			{
				updateRacingState();
			}
			else if(GameplayData.GameplayState == Gameplay.State.TimeOut)
			{
				updateTimeOutState();
			}
			else if(GameplayData.GameplayState == Gameplay.State.Dead)
			{
				updateDeadState();
			}
		}
	}

	// Update States

	void updateRacingState()
	{
		// While the tutorial runs, only TutorialTime advances. RaceTime stays still, so the
		// checkpoint deadline, turbo expiry, combo expiry and theme timing are all held.
		if(GameplayData.TutorialActive)
		{
			updateTutorialTime();
		}
		else
		{
			updateRaceTime();
		}

		updateTurbo();

		updateSlipStream();

		updateMeters();

		updateTheme();

		// Checked after meters and turbo are updated, so a turbo ending this frame can let the
		// timeout fire in the same frame.
		if(raceTimeExeeded())
		{
			SetStateTimeOut();
		}
	}

	#region Race time and traffic warning

	void updateRaceTime()
	{
		GameplayData.RaceTime += Time.deltaTime;
	}

	void updateTutorialTime()
	{
		GameplayData.TutorialTime += Time.deltaTime;
	}

	/// <summary>
	/// An active turbo holds off the timeout even past the deadline. For example, with RaceTime 31
	/// and CheckpointTime 30, this is false while turbo is on and true once it ends.
	/// </summary>
	bool raceTimeExeeded()
	{
		return GameplayData.RaceTime > GameplayData.CheckpointTime && !GameplayData.IsTurboEnabled;
	}

	#endregion

	/// <summary>
	/// Only explosions caused by the player are credited.
	/// </summary>
	void opponentExplosion(object sender, OpponentExplosionEventArgs e)
	{
		if(e.OtherIsPlayer)
		{
			addExplosionsMeters(GameplayData.AddMetersExplosion);
		}
	}

	// Events Sataruration Methods

	void OnApplicationPause(bool paused)
	{
		// Only a return from suspension during a non-tutorial race is handled. It freezes the race
		// for 2 seconds and tells listeners via OnUnSuspend.
		if(GameplayData.GameplayState == Gameplay.State.Racing)
		{
			if(!paused && !GameplayData.TutorialActive)
			{
				StartCoroutine(unSuspend(2f));
				EventManager.OnUnSuspend();
			}
		}
	}

	/// <summary>
	/// Pause sets the Pause state, so Update stops all race updates for the countdown. Resume then
	/// puts the state back to Racing.
	/// </summary>
	IEnumerator unSuspend(float countDown)
	{
		Pause();
		yield return new WaitForSeconds(countDown);
		Resume();
	}

	public void Pause()
	{
		GameplayData.GameplayState = Gameplay.State.Pause;
		EventManager.OnPause(false);
	}

	/// <summary>
	/// Sets Racing unconditionally, whatever state preceded the pause.
	/// </summary>
	public void Resume()
	{
		GameplayData.GameplayState = Gameplay.State.Racing;
		EventManager.OnResume();
	}

	#region Meters

	/// <summary>
	/// Resets all meter totals and stores the bonus amounts awarded per turbo, explosion and combo.
	/// </summary>
	void initMeters(float metersTurbo, float metersExplosion, float metersCombo)
	{
		GameplayData.TotalMeters = 0f;
		GameplayData.DistanceMeters = 0f;
		GameplayData.ExplosionsMeters = 0f;
		GameplayData.ComboMeters = 0f;
		GameplayData.TurboMeters = 0f;
		
		metersMultiplier = 1;
		GameplayData.AddMetersTurbo = metersTurbo;
		GameplayData.AddMetersExplosion = metersExplosion;
		GameplayData.AddMetersCombo = metersCombo;

		// Both positions start at zero, so the first updateMeters counts the player's whole z
		// offset from the origin as distance.
		playerPos = playerPrevPos = 0f;
	}

	/// <summary>
	/// Also runs during TimeOut, so distance keeps accruing until the Dead state starts.
	/// </summary>
	void updateMeters()
	{
		playerPrevPos = playerPos;
		playerPos = GameplayData.Player.transform.position.z;

		metersMultiplier = GameplayData.ComboAmount + 1;

		addDistanceMeters(playerPos - playerPrevPos);

		updateAchievements();
	}

	void updateAchievements()
	{
		// Starts from the number of achievements already saved. It unlocks every further threshold
		// that TotalMeters has reached and saves i + 1 as the new count each time.
		// AchievementPoints and Achievements are read with the same index.
		for (int i = Database.LoadPlayerAchievements(); i < AppEventHandlerData.Instance.AchievementPoints.Length; i++) 
		{
			if(GameplayData.TotalMeters >= AppEventHandlerData.Instance.AchievementPoints[i])
			{
				// Report achievement in iOS
				if(AppEventHandler.IsPlayerGameCenterAuthenticated())
					AlleTro.Bridge.UnlockAchievement(AppEventHandlerData.Instance.Achievements[i]);
			
				// Report in DB
				Database.SavePlayerAchievements(i + 1);
			}
		}
	}

	void addDistanceMeters(float meters)
	{
		if(!GameplayData.TutorialActive)
		{
			// Distance is scaled by the combo multiplier and by metersFactor. For example, moving
			// 2 units with ComboAmount 1 adds 2 × 2 × 15 = 60 meters. Nothing is added while the
			// tutorial is active.
			GameplayData.DistanceMeters	+= (meters * metersMultiplier * metersFactor);

			GameplayData.TotalMeters += (meters * metersMultiplier * metersFactor);
		}
	}

	void addExplosionsMeters(float meters)
	{
		if(!GameplayData.TutorialActive)
		{
			// Explosion bonuses use the combo multiplier but not metersFactor. Listeners get the
			// multiplied amount.
			GameplayData.ExplosionsMeters += (meters * metersMultiplier);

			GameplayData.TotalMeters +=  (meters * metersMultiplier);

			EventManager.OnAddExplosionMeters((meters * metersMultiplier));
		}
	}

    void addComboMeters(float meters)
    {
		if(!GameplayData.TutorialActive)
		{
			GameplayData.ComboMeters += (meters * metersMultiplier);

			GameplayData.TotalMeters +=  (meters * metersMultiplier);

			// Listeners get the multiplied amount, as for explosions.
			EventManager.OnAddComboMeters((meters * metersMultiplier));
		}
    }

	void addTurboMeters(float meters)
	{
		if(!GameplayData.TutorialActive)
		{
			// Turbo bonuses are added flat, with no multiplier.
			GameplayData.TurboMeters += meters;

			GameplayData.TotalMeters +=  meters;

			EventManager.OnAddTurboMeters(meters);
		}
	}

	#endregion

	#region TimeOut Game

	// TimeOut State Auxiliar

	void SetStateTimeOut()
	{
		// The start time is taken from Time.time, which keeps running even though RaceTime is no
		// longer the deadline driver in this state.
		GameplayData.GameplayState = Gameplay.State.TimeOut;
		timeOutStateT = Time.time;
		EventManager.OnRaceTimeOut();
	}

	void updateTimeOutState()
	{
		updateMeters();

		// After 3 seconds in TimeOut, the dead analytics are sent. The label ends with the
		// distance left to CheckpointEnd, truncated to an int.
		if(Time.time - timeOutStateT > 3)
		{
			AlleTro.Bridge.logEventGoogleAnalytics("Dead", "L" + (numCheckpoints + 1), ((int)(GameplayData.ExplosionsMeters - checkpointExplosionsMeters)).ToString() + "_" +  ((int)(GameplayData.TurboMeters - checkpointTurboMeters)).ToString() + "_" + ((int)(GameplayData.ComboMeters - checkpointComboMeters)).ToString() + "_" + highestCombo + "_" +  ((int)(GameplayData.DistanceMeters - checkpointDistanceMeters)).ToString() + "_" + ((int)(GameplayData.CheckpointEnd - GameplayData.Player.transform.position.z)).ToString() + ((Database.LoadTutorialDone())?"":"_ftue"));
			
			// With no ads, DeadEnd is raised directly and the save-me Dead countdown is skipped.
			if(Database.LoadNoAds())
				EventManager.OnDeadEnd();
			else
				SetDeadState();
		}
	}

	#endregion

	#region Dead Game

	// Dead State Auxiliar

	void SetDeadState()
	{
		GameplayData.GameplayState = Gameplay.State.Dead;
		deadStateT = Time.time;

		pauseDeadCounter = false;

		EventManager.OnRaceDead(deadCounter);
	}

	void updateDeadState()
	{
		// Moving the start time forward by each frame's deltaTime keeps Time.time - deadStateT
		// constant, so the countdown is frozen.
		if(pauseDeadCounter)
		{
			deadStateT += Time.deltaTime;
		}
		
		// Exposes elapsed seconds in the Dead state, counting up from 0 toward deadCounter, not
		// time remaining.
		GameplayData.DeadCounter = Time.time - deadStateT;

		if(deadTimeExceeded())
		{
			EventManager.OnDeadEnd();
		}
	}

	bool deadTimeExceeded()
	{
		return (Time.time - deadStateT) > deadCounter;
	}

	#endregion

	void initSaveMe(float time)
	{
		GameplayData.AddTimeSaveMe = time;
	}

	void saveMeHandler(object sender, EventArgs e)
	{
		AlleTro.Bridge.logEventGoogleAnalytics("SaveMe", "L" + (numCheckpoints + 1), ((int)(GameplayData.ExplosionsMeters - checkpointExplosionsMeters)).ToString() + "_" +  ((int)(GameplayData.TurboMeters - checkpointTurboMeters)).ToString() + "_" + ((int)(GameplayData.ComboMeters - checkpointComboMeters)).ToString() + "_" + highestCombo + "_" +  ((int)(GameplayData.DistanceMeters - checkpointDistanceMeters)).ToString() + "_" + ((int)(GameplayData.CheckpointEnd - GameplayData.Player.transform.position.z)).ToString() + ((Database.LoadTutorialDone())?"":"_ftue"));
		
		// Grants a fresh deadline, drops any combo and resumes racing, all without resetting the
		// meters.
		initCheckpointSaveMe();
		resetSlipStream();
		GameplayData.GameplayState = Gameplay.State.Racing;
	}

	#region Music

	void initTheme(ThemeId themeIni, float themeChangeTimeMin, float themeChangeTimeMax)
	{
		GameplayData.ThemeIni = themeIni;
		GameplayData.ThemeChangeTimeMin = themeChangeTimeMin;
		GameplayData.ThemeChangeTimeMax = themeChangeTimeMax;
		themeTime = 0;
	}

	void updateTheme()
	{
		// The theme changes once ThemeChangeTimeMax has passed since the last change. After
		// ThemeChangeTimeMin it also has a 5-in-1000 chance per frame, since Random.Range(0,1000)
		// returns 0 to 999.
		if(GameplayData.RaceTime - themeTime > GameplayData.ThemeChangeTimeMax || (GameplayData.RaceTime - themeTime > GameplayData.ThemeChangeTimeMin && UnityEngine.Random.Range(0,1000)<5))
		{
			EventManager.OnChangeTheme();
			themeTime = GameplayData.RaceTime;
		}
	}

	#endregion

	#region checkpoint

	// Checkpoint Events

	void initCheckpoint(List<float> times)
	{
		// CheckpointTime is zeroed first, so the carried-over term in setCheckpointTime cancels to
		// zero. With RaceTime 0, the first deadline is checkpointTimes[0].
		checkpointTimes = times;
		GameplayData.CheckpointTime = 0f;
		updateCheckpoint(0, 0f);
		checkpointDistanceMeters = 0f;
		checkpointExplosionsMeters = 0f;
		checkpointComboMeters = 0f;
		checkpointTurboMeters = 0f;
	}

	void initCheckpointSaveMe()
	{
		// Setting the deadline to now discards the expired (negative) remainder. The new deadline
		// is RaceTime + checkpointTimes[numCheckpoints] + AddTimeSaveMe; for example, 60 + 15 + 10
		// = 85.
		GameplayData.CheckpointTime = GameplayData.RaceTime;
		updateCheckpoint(numCheckpoints, GameplayData.AddTimeSaveMe);
	}

	void updateCheckpoint(int currentCheckpoint, float extraTime = 0f)
	{
        numCheckpoints = currentCheckpoint;
		setCheckpointTime(extraTime);
	}

	void setCheckpointTime(float extraTime)
	{
		// This reduces to the old CheckpointTime plus the segment's time plus extraTime, so unused
		// time carries over. For example, a deadline of 30 reached at RaceTime 25 with a next
		// segment of 20 becomes 50. Indices past the end of the list reuse the last entry.
		if(numCheckpoints >= 0 && numCheckpoints < checkpointTimes.Count)
		GameplayData.CheckpointTime = GameplayData.RaceTime + checkpointTimes[numCheckpoints] + (GameplayData.CheckpointTime - GameplayData.RaceTime) + extraTime;
		else
			GameplayData.CheckpointTime = GameplayData.RaceTime + checkpointTimes[checkpointTimes.Count-1] + (GameplayData.CheckpointTime - GameplayData.RaceTime) + extraTime;
	}

	void checkpointCrossingHandler(object sender, EventArgs e)
	{

		// The label holds the segment's explosion, turbo, combo and distance meters, the highest
		// combo and the turbo flag. It ends with the seconds left before the deadline, rounded up
		// and clamped at 0.
		AlleTro.Bridge.logEventGoogleAnalytics("CheckPoint", "L" + (numCheckpoints + 1), ((int)(GameplayData.ExplosionsMeters - checkpointExplosionsMeters)).ToString() + "_" + ((int)(GameplayData.TurboMeters - checkpointTurboMeters)).ToString() + "_" + ((int)(GameplayData.ComboMeters - checkpointComboMeters)).ToString() + "_" + highestCombo + "_" +  ((int)(GameplayData.DistanceMeters - checkpointDistanceMeters)).ToString() + "_" + ((GameplayData.IsTurboEnabled)?"1":"0") + "_" + Mathf.Ceil((GameplayData.CheckpointTime - GameplayData.RaceTime < 0f)?0f:GameplayData.CheckpointTime - GameplayData.RaceTime).ToString() + ((Database.LoadTutorialDone())?"":"_ftue"));

		// Snapshot taken after logging, so the next segment's deltas start from here.
		checkpointDistanceMeters = GameplayData.DistanceMeters;
		checkpointExplosionsMeters = GameplayData.ExplosionsMeters;
		checkpointComboMeters = GameplayData.ComboMeters;
		checkpointTurboMeters = GameplayData.TurboMeters;

		// Tested against the old deadline before it is extended. Crossing during TimeOut restores
		// Racing and tells listeners the timeout is aborted.
		if(raceTimeExeeded())
		{
			GameplayData.GameplayState = Gameplay.State.Racing;
			EventManager.OnAbortRaceTimeOut();
		}
		updateCheckpoint(numCheckpoints+1);
	}

	#endregion

	#region Turbo

	// Turbo Init 

	void initTurbo(int turboMax, float turboSpeedInc, float turboDuration)
	{
		GameplayData.IsTurboEnabled = false;
		GameplayData.IsTurboEnding = false;

		GameplayData.TurboAmount = 0;
		GameplayData.TurboMax = turboMax;
		GameplayData.TurboSpeedInc = turboSpeedInc;
		GameplayData.TurboDuration = turboDuration;

		turboTime = 0f;
	}

	void takeTurboHandler(object sender, TakeTurboEventArgs e)
	{
		// Pickups are ignored once the deadline has passed without turbo.
		if(!raceTimeExeeded())
		{
			GameplayData.TurboAmount ++;

			// Each TurboMax pickups trigger one turbo and restart the count; a TurboMax of 0 or 1
			// fires on every pickup.
			if(GameplayData.TurboAmount >= GameplayData.TurboMax)
			{
				GameplayData.TurboAmount = 0;
				enableTurbo();
			}
		}
	}
	
	// Turbo Events

	void enableTurbo()
	{
		GameplayData.IsTurboEnabled = true;
		GameplayData.IsTurboEnding = false;
		// Turbo timing is measured in RaceTime, so it stands still while the tutorial is active.
		turboTime = GameplayData.RaceTime;

		addTurboMeters(GameplayData.AddMetersTurbo);
		// Any combo is cleared when turbo starts, and addComboHandler refuses new combos while
		// turbo is on.
		resetSlipStream();

		EventManager.OnEnableTurbo();
	}

	void disableTurbo()
	{
		GameplayData.IsTurboEnabled = false;
		GameplayData.IsTurboEnding = false;

		EventManager.OnDisableTurbo();
	}

	// Update Turbo Section

	void updateTurbo()
	{
		if(GameplayData.IsTurboEnabled)
		{
			// IsTurboEnding turns on in the last 3 seconds. For example, a 10 s turbo started at
			// RaceTime 20 is ending after 27 and disabled after 30.
			if(GameplayData.RaceTime > turboTime + GameplayData.TurboDuration - 3f)
			{
				GameplayData.IsTurboEnding = true;
			}
			if(GameplayData.RaceTime > turboTime + GameplayData.TurboDuration)
			{
				disableTurbo();
			}
		}
	}

	#endregion
	
	#region SlipStream
	
	// SlipStream Init
	
	void initSlipStream(float speedInc, float duration)
	{
		resetComboAmount();
		GameplayData.ComboSpeedInc = speedInc;
		GameplayData.ComboDuration = duration;

		highestCombo = 0;
	}

	void resetSlipStream()
	{
		resetComboAmount();
	}

	// SlipStream Events

	void resetComboAmount()
	{
		GameplayData.ComboAmount = 0;
		EventManager.OnDisableSlipSteam();
	}

	void addComboHandler(object sender, EventArgs e)
	{
		// Combos are refused during turbo or after the deadline. The first combo raises
		// EnableSlipSteam and each later one raises AddSlipSteam.
		if(!GameplayData.IsTurboEnabled && !raceTimeExeeded())
		{
			if(GameplayData.ComboAmount == 0)
			{
				EventManager.OnEnableSlipSteam();
			}
			else
			{
				EventManager.OnAddSlipSteam();
			}

			GameplayData.ComboAmount ++;

			if(GameplayData.ComboAmount > highestCombo)
			{
				highestCombo = GameplayData.ComboAmount;
			}

			// Each combo restarts the expiry window that updateSlipStream checks.
			comboTime = GameplayData.RaceTime;
            
			addComboMeters(GameplayData.AddMetersCombo);
		}
	}
	
	// Update SlipStream Section
	
	void updateSlipStream()
	{
		// A combo lapses ComboDuration seconds after the last combo, or as soon as the deadline
		// passes.
		if(GameplayData.ComboAmount > 0)
		{
			if(GameplayData.RaceTime - comboTime > GameplayData.ComboDuration || raceTimeExeeded())
			{
				resetComboAmount();
			}
		}
	}
	
	#endregion

	void playerHitHandler(object sender, PlayerHitEventArgs e)
	{
		// Being hit always drops the combo, which also resets the distance multiplier from the
		// next frame.
		resetComboAmount();
	}

	#region Hit

	// Hit Init 

	void initHit(float hitSpeedDec, float hitDuration)
	{
		GameplayData.HitSpeedDec = hitSpeedDec;
		GameplayData.HitDuration = hitDuration;
	}

	#endregion
}

/// <summary>
/// Static race state shared across components. Gameplay writes most of it, and other code reads it;
/// CheckpointIni and CheckpointEnd are not set in this class.
/// </summary>
public sealed class GameplayData
{
	public static Player Player = null;
	public static int PlayerInd;

	public static Gameplay.State GameplayState;
	
	public static float TotalMeters;
	public static float DistanceMeters;
	public static float ExplosionsMeters;
	public static float ComboMeters;
	public static float TurboMeters;

	public static float RaceTime;
	public static float TutorialTime;

	public static int TurboAmount;
	public static int TurboMax;
	public static bool IsTurboEnabled;
	public static bool IsTurboEnding;
	public static float TurboSpeedInc;
	public static float TurboDuration;

	public static float CheckpointTime;
	public static float CheckpointIni;
	public static float CheckpointEnd;

	public static float AccelPlayerFw;
	public static float AccelPlayerBw;
	public static float SpeedNormalPlayer;
	public static float SpeedMaxPlayer;
	public static float SpeedIniTraffic;

	public static int ComboAmount;
	public static float ComboSpeedInc;
	public static float ComboDuration;

	public static float HitSpeedDec;
	public static float HitDuration;

	public static ThemeId  ThemeIni;
	public static float ThemeChangeTimeMin;
	public static float ThemeChangeTimeMax;

	public static float AddMetersTurbo;
	public static float AddTimeSaveMe;
	public static float AddMetersExplosion;
	public static float AddMetersCombo;

	public static bool TutorialActive;

	// Dead

	public static float DeadCounter;

	public static bool Offgame {
		get{ return GameplayState == Gameplay.State.Offgame;}
	}

	public static bool Playing {
		// True in every state except Offgame, including Pause, TimeOut, Dead and DeadEnd.
		get{ return !(GameplayState == Gameplay.State.Offgame);}
	}

	public static bool Pause {
		get{ return GameplayState == Gameplay.State.Pause;}
	}

	public static bool Dead {
		get{ return GameplayState == Gameplay.State.Dead;}
	}
}
