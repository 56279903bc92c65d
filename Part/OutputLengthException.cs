using System;

/// <summary>
/// Thrown by BlockTransform when the output array is too short.
/// </summary>
internal class OutputLengthException : Exception
{
	public OutputLengthException(string message)
		: base(message)
	{
	}
}
