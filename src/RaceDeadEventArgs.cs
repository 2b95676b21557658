using System;

/// <summary>
/// RaceDeadEventArgs - Data class to RaceDead game event
/// </summary>
public class RaceDeadEventArgs : EventArgs
{
	private float deadCounter;

	public RaceDeadEventArgs(float deadCounter)
	{
		this.deadCounter = deadCounter;
	}

	public float DeadCounter
	{
		get 
		{
			return deadCounter;
		}
	}
}
