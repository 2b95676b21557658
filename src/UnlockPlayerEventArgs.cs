using System;

/// <summary>
/// UnlockPlayerEventArgs - Data class to UnlockPlayer game event
/// </summary>
public class UnlockPlayerEventArgs : EventArgs
{
	private int player;

	public UnlockPlayerEventArgs(int player)
	{
		this.player = player;
	}

	public int Player
	{
		get 
		{
			return player;
		}
	}
}
