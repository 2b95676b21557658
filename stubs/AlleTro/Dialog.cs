// Stand-in for the maker's native dialog: prints its question; the host answers it.
using System;

namespace AlleTro
{
	public sealed class Dialog
	{
		internal static Dialog open;

		public event Action<bool> OnComplete;

		public static Dialog Create(string title, string message, string yes, string no)
		{
			Console.WriteLine("[Dialog] " + title + ": " + message + " (" + yes + "/" + no + ")");
			open = new Dialog();
			return open;
		}

		/// <summary>Host side: the player answers the open dialog.</summary>
		public static void Answer(bool yes)
		{
			Dialog dialog = open;
			open = null;
			dialog?.OnComplete?.Invoke(yes);
		}
	}
}
