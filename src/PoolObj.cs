/// <summary>
/// An object handed out by the object pool.
/// </summary>
public class PoolObj
{
}
