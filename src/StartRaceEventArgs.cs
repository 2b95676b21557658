/*
 * Carries the whole race setup of one StartRace event as 22 values that the constructor sets once.
 * Getters then read them back, and there are no setters, so no listener can reassign a value that
 * the others see. EventManager.OnStartRace builds it, passing its arguments in this same order.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// StartRaceEventArgs - Data class to StartRace game event
/// </summary>
public class StartRaceEventArgs : EventArgs
{
	private Player selectedPlayer;
	private int selectedPlayerInd;
	private List<float> checkpointTimes;
	private float speedPlayer;
	private float speedPlayerMax;
	private float speedTraffic;
	private int turbosToEnable;
	private float turboSpeedInc;
	private float turboDuration;
	private float comboSpeedInc;
	private float comboDuration;
	private float hitSpeedDec;
	private float hitDuration;
	private ThemeId themeIni;
	private float themeChangeTimeMin;
	private float themeChangeTimeMax;
	private float accelPlayerFw;
	private float accelPlayerBw;
	private float addMetersTurbo;
	private float addTimeSaveMe;
	private float addMetersExplosion;
	private float addMetersCombo;

	/// <summary>
	/// Values are stored as given, without range checks. For example, a ThemeChangeTimeMin above
	/// ThemeChangeTimeMax or a negative duration reaches every listener unchanged.
	/// </summary>
	public StartRaceEventArgs(Player selectedPlayer, int selectedPlayerInd, List<float> checkpointTimes, float speedPlayer, float speedPlayerMax, float speedTraffic, int turbosToEnable, float turboSpeedInc, float turboDuration, float comboSpeedInc, float comboDuration, float hitSpeedDec, float hitDuration, ThemeId themeIni, float themeChangeTimeMin, float themeChangeTimeMax, float accelPlayerFw, float accelPlayerBw, float addMetersTurbo, float addTimeSaveMe, float addMetersExplosion, float addMetersCombo)
	{
		this.selectedPlayer = selectedPlayer;
		this.selectedPlayerInd = selectedPlayerInd;
		// The list is kept by reference, not copied. The caller's list, this field and every
		// listener's CheckpointTimes are one object, so adding or removing an entry changes it for
		// all of them.
		this.checkpointTimes = checkpointTimes;
		this.speedPlayer = speedPlayer;
		this.speedPlayerMax = speedPlayerMax;
		this.speedTraffic = speedTraffic;
		this.turbosToEnable = turbosToEnable;
		this.turboSpeedInc = turboSpeedInc;
		this.turboDuration = turboDuration;
		this.comboSpeedInc = comboSpeedInc;
		this.comboDuration = comboDuration;
		this.hitSpeedDec = hitSpeedDec;
		this.hitDuration = hitDuration;
		this.themeIni = themeIni;
		this.themeChangeTimeMin = themeChangeTimeMin;
		this.themeChangeTimeMax = themeChangeTimeMax;
		this.accelPlayerFw = accelPlayerFw;
		this.accelPlayerBw = accelPlayerBw;
		this.addMetersTurbo = addMetersTurbo;
		this.addTimeSaveMe = addTimeSaveMe;
		this.addMetersExplosion = addMetersExplosion;
		this.addMetersCombo = addMetersCombo;
	}

	/// <summary>
	/// SelectedPlayer and SelectedPlayerInd arrive as separate arguments, and nothing here checks
	/// that the index matches that player.
	/// </summary>
	public Player SelectedPlayer
	{
		get 
		{
			return selectedPlayer;
		}
	}

	public int SelectedPlayerInd
	{
		get 
		{
			return selectedPlayerInd;
		}
	}

	public List<float> CheckpointTimes
	{
		get 
		{
			return checkpointTimes;
		}
	}

	public float SpeedPlayer
	{
		get 
		{
			return speedPlayer;
		}
	}

	public float SpeedPlayerMax
	{
		get 
		{
			return speedPlayerMax;
		}
	}

	public float SpeedTraffic
	{
		get 
		{
			return speedTraffic;
		}
	}

	public int TurbosToEnable
	{
		get 
		{
			return turbosToEnable;
		}
	}

	public float TurboSpeedInc
	{
		get 
		{
			return turboSpeedInc;
		}
	}

	public float TurboDuration
	{
		get 
		{
			return turboDuration;
		}
	}

	public float ComboSpeedInc
	{
		get 
		{
			return comboSpeedInc;
		}
	}

	public float ComboDuration
	{
		get 
		{
			return comboDuration;
		}
	}

	public float HitSpeedDec
	{
		get 
		{
			return hitSpeedDec;
		}
	}

	public float HitDuration
	{
		get 
		{
			return hitDuration;
		}
	}

	public ThemeId ThemeIni
	{
		get 
		{
			return themeIni;
		}
	}

	public float ThemeChangeTimeMin
	{
		get 
		{
			return themeChangeTimeMin;
		}
	}

	public float ThemeChangeTimeMax
	{
		get 
		{
			return themeChangeTimeMax;
		}
	}

	public float AccelPlayerFw
	{
		get 
		{
			return accelPlayerFw;
		}
	}

	public float AccelPlayerBw
	{
		get 
		{
			return accelPlayerBw;
		}
	}

	public float AddMetersTurbo
	{
		get 
		{
			return addMetersTurbo;
		}
	}

	public float AddTimeSaveMe
	{
		get 
		{
			return addTimeSaveMe;
		}
	}

	public float AddMetersExplosion
	{
		get 
		{
			return addMetersExplosion;
		}
	}

	public float AddMetersCombo
	{
		get 
		{
			return addMetersCombo;
		}
	}
}
