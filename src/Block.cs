/// <summary>
/// A block of road scenery handed out with AskForFreeBlock.
/// </summary>
public class Block
{
}
