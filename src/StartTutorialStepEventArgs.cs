using System;

/// <summary>
/// StartTutorialStepEventArgs - Data class to StartTutorialStep game event
/// </summary>
public class StartTutorialStepEventArgs : EventArgs
{
	private Tutorial.TutorialStep step;

	public StartTutorialStepEventArgs(Tutorial.TutorialStep step)
	{
		this.step = step;
	}

	public Tutorial.TutorialStep Step
	{
		get 
		{
			return step;
		}
	}
}
