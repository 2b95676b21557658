/// <summary>
/// Direction of a lane change, from the player's input or a hit.
/// </summary>
public enum InputAction
{
	Left,
	Right
}
