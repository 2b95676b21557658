/// <summary>
/// Opponent with no behaviour beyond its base class.
/// </summary>
public class OpponentAnimal : Opponent
{
}
