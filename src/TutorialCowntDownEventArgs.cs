using System;

/// <summary>
/// TutorialCowntDownEventArgs - Data class to TutorialCowntDown game event
/// </summary>
public class TutorialCowntDownEventArgs : EventArgs
{
	private float countDown;

	public TutorialCowntDownEventArgs(float countDown)
	{
		this.countDown = countDown;
	}

	public float CountDown
	{
		get 
		{
			return countDown;
		}
	}
}
