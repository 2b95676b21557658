/// <summary>
/// Category of the players' cars.
/// </summary>
public enum GameCategory
{
}
