/// <summary>
/// Animation set of the players' cars.
/// </summary>
public enum GameAnimation
{
}
