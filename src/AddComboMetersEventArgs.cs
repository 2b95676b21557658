using System;

/// <summary>
/// AddCombomMetersEventArgs - Data class to AddCombomMeters game event
/// </summary>
public class AddComboMetersEventArgs : EventArgs
{
	private float score; //Meters to add when get a combo

	/// <summary>
	/// The value is fixed at construction and read-only afterwards.
	/// </summary>
	public AddComboMetersEventArgs(float p)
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
