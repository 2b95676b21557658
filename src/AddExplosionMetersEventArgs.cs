using System;

/// <summary>
/// AddExplosionMetersEventArgs - Data class to AddExplosionMetersEventArgs game event
/// </summary>
public class AddExplosionMetersEventArgs : EventArgs
{
	private float score; //Meters to add when an explosion happens

	/// <summary>
	/// The value is fixed at construction and read-only afterwards.
	/// </summary>
	public AddExplosionMetersEventArgs(float p)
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
