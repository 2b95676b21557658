using System;

/// <summary>
/// SpawnFreeObjEventArgs - Data class to SpawnFreeObj game event
/// </summary>
public class SpawnFreeObjEventArgs : EventArgs
{
	private Lane laneIni;

	public SpawnFreeObjEventArgs()
	{
		this.laneIni = null;
	}

	/// <summary>
	/// Starts null. A SpawnFreeObj handler sets it to the lane to spawn in.
	/// </summary>
	public Lane LaneIni
	{
		get 
		{
			return laneIni;
		}
		set
		{
			laneIni = value;
		}
	}
}
