using System;

internal static class bg
{
	/// <summary>
	/// The current time as a count of ticks.
	/// </summary>
	public static long zb()
	{
		return DateTime.Now.Ticks;
	}
}
