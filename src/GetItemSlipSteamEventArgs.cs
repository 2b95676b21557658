using System;

/// <summary>
/// GetItemSlipSteamEventArgs - Data class to GetItemSlipSteam game event
/// </summary>
public class GetItemSlipSteamEventArgs : EventArgs
{
	private int enemyID;

	public GetItemSlipSteamEventArgs(int enemyID)
	{
		this.enemyID = enemyID;
	}

	public int EnemyID
	{
		get 
		{
			return enemyID;
		}
	}
}
