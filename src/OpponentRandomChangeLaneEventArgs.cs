using System;

/// <summary>
/// OpponentRandomChangeLaneEventArgs - Data class to OpponentRandomChangeLane game event
/// </summary>
public class OpponentRandomChangeLaneEventArgs : EventArgs
{
	private Lane newLane;
	private bool done;

	public OpponentRandomChangeLaneEventArgs(Lane newLane)
	{
		this.newLane = newLane;
		this.done = false;
	}

	public Lane NewLane
	{
		get 
		{
			return newLane;
		}
	}

	/// <summary>
	/// Starts false. The opponent that takes the change sets it, so no other takes it too.
	/// </summary>
	public bool Done
	{
		get 
		{
			return done;
		}
		set
		{
			done = value;
		}
	}
}
