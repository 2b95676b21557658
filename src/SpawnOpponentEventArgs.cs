using System;

/// <summary>
/// SpawnOpponentEventArgs - Data class to SpawnOpponent game event
/// </summary>
public class SpawnOpponentEventArgs : EventArgs
{
	private Lane laneIni;

	public SpawnOpponentEventArgs(Lane laneIni)
	{
		this.laneIni = laneIni;
	}

	public Lane LaneIni
	{
		get 
		{
			return laneIni;
		}
	}
}
