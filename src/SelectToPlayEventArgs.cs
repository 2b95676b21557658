using System;

/// <summary>
/// SelectToPlayEventArgs - Data class to SelectToPlay game event
/// </summary>
public class SelectToPlayEventArgs : EventArgs
{
	private int selectedPlayer;
	private float waitTime;

	public SelectToPlayEventArgs(int selectedPlayer, float waitTime)
	{
		this.selectedPlayer = selectedPlayer;
		this.waitTime = waitTime;
	}

	public int SelectedPlayer
	{
		get 
		{
			return selectedPlayer;
		}
	}

	public float WaitTime
	{
		get 
		{
			return waitTime;
		}
	}
}
