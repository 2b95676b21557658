/// <summary>
/// Identifies a scenery theme of the race.
/// </summary>
public enum ThemeId
{
}
