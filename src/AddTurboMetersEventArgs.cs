using System;

/// <summary>
/// AddTurboMetersEventArgs - Data class to AddTurboMeters game event
/// </summary>
public class AddTurboMetersEventArgs : EventArgs
{
	private float score; //Meters to add when a turbo is done

	/// <summary>
	/// The value is fixed at construction and read-only afterwards.
	/// </summary>
	public AddTurboMetersEventArgs(float p)
	{
		score = p;
	}

	public float Score
	{
		get 
		{
			return score;
		}
	}
}
