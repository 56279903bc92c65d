using System;

/// <summary>
/// Thrown by BlockTransform when the output array is too short.
/// </summary>
internal class ho : Exception
{
	public ho(string message)
		: base(message)
	{
	}
}
