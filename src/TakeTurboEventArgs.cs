using System;

/// <summary>
/// TakeTurboEventArgs - Data class to TakeTurbo game event
/// </summary>
public class TakeTurboEventArgs : EventArgs
{
}
