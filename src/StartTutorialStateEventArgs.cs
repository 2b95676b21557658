using System;

/// <summary>
/// StartTutorialStateEventArgs - Data class to StartTutorialState game event
/// </summary>
public class StartTutorialStateEventArgs : EventArgs
{
	private Tutorial.TutorialState state;

	public StartTutorialStateEventArgs(Tutorial.TutorialState state)
	{
		this.state = state;
	}

	public Tutorial.TutorialState State
	{
		get 
		{
			return state;
		}
	}
}
