using System;

/// <summary>
/// AskForFreeObjEventArgs - Data class to AskForFreeObj game event
/// </summary>
public class AskForFreeObjEventArgs : EventArgs
{
	private PoolObjType type;
	private PoolObj obj;

	public AskForFreeObjEventArgs(PoolObjType type)
	{
		this.type = type;
		this.obj = null;
	}

	public PoolObjType Type
	{
		get 
		{
			return type;
		}
	}
	
	/// <summary>
	/// Starts null. A handler sets it to hand back a pooled object, so the raiser reads it after
	/// the event and must treat null as none.
	/// </summary>
	public PoolObj Obj
	{
		get 
		{
			return obj;
		}
		set
		{
			obj = value;
		}
	}
}
