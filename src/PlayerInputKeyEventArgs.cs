using System;

/// <summary>
/// PlayerInputKeyEventArgs - Data class to PlayerInputKey game event
/// </summary>
public class PlayerInputKeyEventArgs : EventArgs
{
	private InputAction inputAction;

	public PlayerInputKeyEventArgs(InputAction inputAction)
	{
		this.inputAction = inputAction;
	}

	public InputAction InputAction
	{
		get 
		{
			return inputAction;
		}
	}
}
