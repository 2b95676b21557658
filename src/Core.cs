using UnityEngine;
using System;

/// <summary>
/// Core - Instantiate the models (from config), broadcast player events (from input: start, touch,...), serve as communication media between game and 3d models.
/// Input <=> Core <=> Players
/// </summary>
public sealed class Core : MonoBehaviour
{
	/// <summary>
	/// -1 means no car has been chosen yet; otherwise this is an index into
	/// CoreConfig.Instance.players.
	/// </summary>
	private int selectedPlayer = -1;
	/// <summary>
	/// The car whose handlers are currently attached to EventManager; -1 before the first race.
	/// </summary>
	private int lastRacePlayer = -1;
	
	private void Start()
	{
		Application.targetFrameRate = 60;
		// Seeds from the clock, cut down to an int, so random sequences differ between launches.
		UnityEngine.Random.seed = (int)DateTime.Now.Ticks;
		// Must run before any race, because getSelectedPlayer reads the Player component cached
		// here.
		initPlayers();
		
		//Disable all techs, the player chooses only one to play!
		disableAllGameplayPlayers();
    }
	
	private void OnEnable()
	{
		addListeners();
		if(lastRacePlayerExists())
			addPlayerListeners(getLastRacePlayer());
	}
	
	private void OnDisable()
	{
		removeListeners();
		if(lastRacePlayerExists())
			removePlayerListeners(getLastRacePlayer());
	}
	
	/// <summary>
	/// Add event listeners
	/// </summary>
	private void addListeners()
	{
		// Attached in OnEnable and detached in OnDisable, with the last race's car, so a disabled
		// Core gets no selection or end-race events and its car no race events.
		EventManager.SelectToPlay += new EventManager.SelectToPlayEventHandler(selectToPlayHandler);
		EventManager.EndRace += new EventManager.EndRaceEventHandler(endRaceHandler);
	}
	
	/// <summary>
	/// Remove event listeners
	/// </summary>
	private void removeListeners()
	{
		// Removing works with a new delegate because delegates compare equal when their target and
		// method match.
		EventManager.SelectToPlay -= new EventManager.SelectToPlayEventHandler(selectToPlayHandler);
		EventManager.EndRace -= new EventManager.EndRaceEventHandler(endRaceHandler);
	}
	
	/// <summary>
	/// Initialize players.
	/// </summary>
	private void initPlayers()
	{
		for(int i=0;i<CoreConfig.Instance.players.Count;i++)
		{
			CoreConfig.PlayerData player = CoreConfig.Instance.players[i];
			player.Player = player.playerGameplay.GetComponent<Player>();
		}
	}
	
	/// <summary>
	/// When start race, a player is selected!
	/// 1-enable selected player, 
	/// 2-add listeners to it in order to respond to game events,
	/// 3-restart player position to initial
	/// 4-call game event StartRace
	/// </summary>
	private void onStartRace()
	{
		// Does nothing until selectToPlayHandler has stored a car.
		if(isPlayerSelected())
		{
			// The car is activated, its handlers attached and its position reset before
			// OnStartRace is raised, so its StartRunningHandler receives this very event.
			enableSelectedPlayer();
			updatePlayerListeners();
			setPlayersIniPosRace();
			
			EventManager.OnStartRace(getSelectedPlayer(),selectedPlayer,
			                         CoreConfig.Instance.checkpointTimes,
			                         CoreConfig.Instance.players[selectedPlayer].speedPlayer,
			                         CoreConfig.Instance.players[selectedPlayer].speedPlayerMax,
			                         CoreConfig.Instance.speedTraffic,
			                         CoreConfig.Instance.turbosToEnable,
			                         CoreConfig.Instance.players[selectedPlayer].turboSpeedInc,
			                         CoreConfig.Instance.players[selectedPlayer].turboDuration,
			                         CoreConfig.Instance.players[selectedPlayer].comboSpeedInc,
			                         CoreConfig.Instance.players[selectedPlayer].comboDuration,
			                         CoreConfig.Instance.players[selectedPlayer].hitSpeedDec,
			                         CoreConfig.Instance.players[selectedPlayer].hitDuration,
			                         CoreConfig.Instance.themeIni,
			                         CoreConfig.Instance.themeChangeTimeMin,
			                         CoreConfig.Instance.themeChangeTimeMax,
			                         CoreConfig.Instance.accelPlayerFw,
			                         CoreConfig.Instance.accelPlayerBw,
			                         CoreConfig.Instance.addMetersTurbo,
			                         CoreConfig.Instance.addTimeSaveMe,
			                         CoreConfig.Instance.addMetersExplosion,
			                         CoreConfig.Instance.addMetersCombo);
		}
	}
	
	/// <summary>
	/// On start race, for a selected player we need to:
	/// - improve performance => disable listeners from the rest of the players
	/// - activate listeners from the selected player
	/// </summary>
	private void updatePlayerListeners()
	{
		//Disable listeners from rest of players
		if(lastRacePlayerExists())
			removePlayerListeners(getLastRacePlayer());
		
		// Only one car listens at a time. Picking the same car twice removes and then re-adds its
		// handlers, so it is never subscribed twice.
		addPlayerListeners(getSelectedPlayer());
		
		//Update last race selected
		lastRacePlayer = selectedPlayer;
	}
	
	/// <summary>
	/// Adds player listeners
	/// </summary>
	/// <param name="player">Player.</param>
	private void addPlayerListeners(Player player)
	{
		EventManager.StartRace += new EventManager.StartRaceEventHandler(player.StartRunningHandler);
		EventManager.EndRace += new EventManager.EndRaceEventHandler(player.EndRunningHandler);
		EventManager.RaceTimeOut += new EventManager.RaceTimeOutEventHandler(player.RaceTimeOutHandler);
		EventManager.AbortRaceTimeOut += new EventManager.AbortRaceTimeOutEventHandler(player.AbortRaceTimeOutHandler);
		EventManager.SaveMe += new EventManager.SaveMeEventHandler(player.SaveMeHandler);
		EventManager.PlayerChangeLane += new EventManager.PlayerChangeLaneEventHandler(player.ChangeLaneHandler);
		EventManager.Pause += new EventManager.PauseEventHandler(player.PauseHandler);
		EventManager.Resume += new EventManager.ResumeEventHandler(player.ResumeHandler);
		EventManager.StartTutorialStep += new EventManager.StartTutorialStepEventHandler(player.StartTutorialStepHandler);
		EventManager.StartTutorial += new EventManager.StartTutorialEventHandler(player.StartTutorialHandler);
		EventManager.EndTutorial += new EventManager.EndTutorialEventHandler(player.EndTutorialHandler);
	}
	
	/// <summary>
	/// Removes the player listeners
	/// </summary>
	/// <param name="player">Player.</param>
	private void removePlayerListeners(Player player)
	{
		EventManager.StartRace -= new EventManager.StartRaceEventHandler(player.StartRunningHandler);
		EventManager.EndRace -= new EventManager.EndRaceEventHandler(player.EndRunningHandler);
		EventManager.RaceTimeOut -= new EventManager.RaceTimeOutEventHandler(player.RaceTimeOutHandler);
		EventManager.AbortRaceTimeOut -= new EventManager.AbortRaceTimeOutEventHandler(player.AbortRaceTimeOutHandler);
		EventManager.SaveMe -= new EventManager.SaveMeEventHandler(player.SaveMeHandler);
		EventManager.PlayerChangeLane -= new EventManager.PlayerChangeLaneEventHandler(player.ChangeLaneHandler);
		EventManager.Pause -= new EventManager.PauseEventHandler(player.PauseHandler);
		EventManager.Resume -= new EventManager.ResumeEventHandler(player.ResumeHandler);
		EventManager.StartTutorialStep -= new EventManager.StartTutorialStepEventHandler(player.StartTutorialStepHandler);
		EventManager.StartTutorial -= new EventManager.StartTutorialEventHandler(player.StartTutorialHandler);
		EventManager.EndTutorial -= new EventManager.EndTutorialEventHandler(player.EndTutorialHandler);
	}
	
	/// <summary>
	/// Set initial position to selected player
	/// </summary>
	private void setPlayersIniPosRace()
	{
		CoreConfig.Instance.players[selectedPlayer].playerGameplay.transform.position = CoreConfig.Instance.players[selectedPlayer].iniGameplayPosition;
	}
	
	/// <summary>
	/// Disables the gameplay players.
	/// </summary>
	private void disableAllGameplayPlayers()
	{
		for(int i=0;i<CoreConfig.Instance.players.Count;i++)
			CoreConfig.Instance.players[i].playerGameplay.SetActive(false);
	}
	
	/// <summary>
	/// Enables the selected player.
	/// </summary>
	private void enableSelectedPlayer()
	{
		CoreConfig.Instance.players[selectedPlayer].playerGameplay.SetActive(true);
	}
	
	/// <summary>
	/// Disables the selected gameplay player.
	/// </summary>
	private void disableSelectedPlayer()
	{
		CoreConfig.Instance.players[selectedPlayer].playerGameplay.SetActive(false);
	}
	
	/// <summary>
	/// Catch game event select to play, that comes from select player game screen
	/// </summary>
	/// <param name="sender">Sender.</param>
	/// <param name="e">E.</param>
	private void selectToPlayHandler(object sender, SelectToPlayEventArgs e)
	{
		selectedPlayer = e.SelectedPlayer;
		// Starts the race after e.WaitTime seconds. Invoke finds the method by its name, so
		// renaming onStartRace stops races from starting without a compile error.
		Invoke("onStartRace",e.WaitTime);
	}
	
	private void endRaceHandler(System.Object sender, System.EventArgs e)
	{
		// Only hides the car; its handlers stay attached until the next race switches cars or Core
		// is disabled.
		disableSelectedPlayer();
	}
	
	/// <summary>
	/// Gets the selected player.
	/// </summary>
	/// <returns>The selected player.</returns>
	private Player getSelectedPlayer()
	{
		// Returns null for -1 or any index outside the players list.
		if(selectedPlayer>=0 && selectedPlayer<CoreConfig.Instance.players.Count)
			return CoreConfig.Instance.players[selectedPlayer].Player;
		return null;
	}
	
	/// <summary>
	/// Gets the last selected player.
	/// </summary>
	/// <returns>The last race player.</returns>
	private Player getLastRacePlayer()
	{
		if(lastRacePlayer>=0 && lastRacePlayer<CoreConfig.Instance.players.Count)
			return CoreConfig.Instance.players[lastRacePlayer].Player;
        return null;
	}
	
	/// <summary>
	/// Whether player selected.
	/// </summary>
	/// <returns><c>true</c> if is player selected; otherwise, <c>false</c>.</returns>
	private bool isPlayerSelected()
	{
		return !(selectedPlayer==-1);
	}
	
	/// <summary>
	/// Whether exists last race player.
	/// </summary>
	/// <returns><c>true</c> if last race player exists; otherwise, <c>false</c>.</returns>
	private bool lastRacePlayerExists()
	{
		return !(lastRacePlayer==-1);
	}
}
