using System;

/// <summary>
/// PauseEventArgs - Data class to Pause game event
/// </summary>
public class PauseEventArgs : EventArgs
{
	private bool smoothPause;

	public PauseEventArgs(bool smoothPause)
	{
		this.smoothPause = smoothPause;
	}

	public bool SmoothPause
	{
		get 
		{
			return smoothPause;
		}
	}
}
