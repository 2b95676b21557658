using System;

/// <summary>
/// AskForFreeBlock - Data class to AskForFreeBlock game event
/// </summary>
public class AskForFreeBlockEventArgs : EventArgs
{
	private ThemeId themeID;
	private Block obj;

	public AskForFreeBlockEventArgs(ThemeId themeID)
	{
		this.themeID = themeID;
		this.obj = null;
	}

	public ThemeId ThemeID
	{
		get 
		{
			return themeID;
		}
	}
	
	/// <summary>
	/// Starts null. A handler sets it to hand back a block, so the raiser reads it after the event
	/// and must treat null as none.
	/// </summary>
	public Block Obj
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
