using System;

/// <summary>
/// NextLaneEventArgs - Data class to NextLane game event
/// </summary>
public class NextLaneEventArgs : EventArgs
{
	private Lane currentLane;
	private InputAction action;
	private Lane newLane;

	public NextLaneEventArgs(Lane currentLane, InputAction action)
	{
		this.currentLane = currentLane;
		this.action = action;
		this.newLane = null;
	}

	public Lane CurrentLane
	{
		get 
		{
			return currentLane;
		}
	}

	public InputAction Action
	{
		get 
		{
			return action;
		}
	}

	/// <summary>
	/// Starts null. A NextLane handler sets it to the lane that the action leads to.
	/// </summary>
	public Lane NewLane
	{
		get 
		{
			return newLane;
		}
		set
		{
			newLane = value;
		}
	}
}
