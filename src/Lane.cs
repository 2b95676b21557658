/// <summary>
/// Five shared lane instances at fixed x positions, created only through the private constructors;
/// lanes are compared by reference, and Free is mutable state seen by every holder.
/// </summary>
public class Lane
{
	private bool free;

	private float pos;

	private Lane()
	{
	}

	private Lane(float pos)
	{
		this.pos = pos;
		this.free = true;
	}

	/// <summary>
	/// Lanes sit 3.5 units apart, symmetric about x = 0.
	/// </summary>
	private static readonly Lane left = new Lane(-7f);

	public static Lane Left
	{
		get
		{
			return Lane.left;
		}
	}

	private static readonly Lane middleLeft = new Lane(-3.5f);

	public static Lane MiddleLeft
	{
		get
		{
			return Lane.middleLeft;
		}
	}

	private static readonly Lane middle = new Lane(0f);

	public static Lane Middle
	{
		get
		{
			return Lane.middle;
		}
	}

	private static readonly Lane middleRight = new Lane(3.5f);

	public static Lane MiddleRight
	{
		get
		{
			return Lane.middleRight;
		}
	}

	private static readonly Lane right = new Lane(7f);

	public static Lane Right
	{
		get
		{
			return Lane.right;
		}
	}

	public bool Free
	{
		get
		{
			return this.free;
		}
		set
		{
			this.free = value;
		}
	}

	public float Pos
	{
		get
		{
			return this.pos;
		}
	}
}
