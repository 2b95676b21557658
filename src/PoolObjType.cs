/// <summary>
/// Kind of pooled object asked for with AskForFreeObj.
/// </summary>
public enum PoolObjType
{
}
