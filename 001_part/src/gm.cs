using System;

/// <summary>
/// Base of ResourceException.
/// </summary>
internal class gm : Exception
{
	public gm()
	{
	}

	public gm(string message)
		: base(message)
	{
	}

	public gm(string message, Exception innerException)
		: base(message, innerException)
	{
	}
}
