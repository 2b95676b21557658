using System;

/// <summary>
/// PlayerChangeLaneEventArgs - Data class to PlayerChangeLane game event
/// </summary>
public class PlayerChangeLaneEventArgs : EventArgs
{
	private Lane newLane;

	public PlayerChangeLaneEventArgs(Lane newLane)
	{
		this.newLane = newLane;
	}

	public Lane NewLane
	{
		get 
		{
			return newLane;
		}
	}
}
