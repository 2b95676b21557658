/*
 * Holds the scene's per-car and race tuning values, set in the Inspector, and exposes this
 * component through a static Instance that Awake assigns. Core reads these lists and numbers: it
 * fills each PlayerData.Player from its playerGameplay object at start, then passes the chosen
 * entry's speeds and durations, along with the shared values, into the start-race event.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 
/// Class: CoreConfig
/// Description: Stores all the information to the tech to play
///              This class is for players do not include gameplay data.
/// 
/// </summary>

public class CoreConfig : MonoBehaviour
{
	[HideInInspector]
	public GameCategory playersCategory;
	
	[HideInInspector]
	public GameAnimation playersAnimation;
	
	/// <summary>
	/// Core indexes this list by the selected player number, which must lie in 0 to Count-1.
	/// </summary>
	public List<CoreConfig.PlayerData>  players;
	
	[Space(10)]
	public List<float> checkpointTimes;
	
	[Space(10)]
	
	public ThemeId themeIni;
	
	[Space(10)]
	public float accelPlayerFw = 20;
	public float accelPlayerBw = -50;
	public float speedTraffic = 15;
	
	public int turbosToEnable = 3;
	public float themeChangeTimeMin = 20;
	public float themeChangeTimeMax = 30;
	
	[Space(10)]
	public float addMetersTurbo = 100;
	public float addMetersExplosion = 10;
	public float addMetersCombo = 10;
	
	[Space(10)]
	public float addTimeSaveMe = 10;
	
	/// <summary>
	/// Null until this component's Awake runs; if several CoreConfig objects wake, the last
	/// assignment wins.
	/// </summary>
	private static CoreConfig instance = null;
	
	public static CoreConfig Instance
	{
		get
		{
			return instance;
		}
	}
	
	void Awake()
	{
		instance = this;
	}
	
	[System.Serializable]
	public class PlayerData
	{
		public GameObject playerSelection;
		public GameObject playerGameplay;
		
		/// <summary>
		/// Not serialized: Core fills it at runtime from the Player component on playerGameplay, so
		/// it is null before Core starts.
		/// </summary>
		private Player player;
		
		public Vector3 iniSelectionPosition = new Vector3(0,-10000,-16);
		public Vector3 iniGameplayPosition = new Vector3(0,0,-16);
		
		public float speedPlayer = 50;
		public float speedPlayerMax = 100;
		public float turboSpeedInc = 40;
		public float turboDuration = 10;
		public float comboSpeedInc = 4;
		public float comboDuration = 2;
		public float hitSpeedDec = -10;
		public float hitDuration = 0.5f;
		
		public Player Player
		{
			get
			{
				return this.player;
			}
			set
			{
				player = value;
			}
		}
	}
}
