/*
 * Concrete exception that only forwards the three usual constructors to ResourceExceptionBase.
 */
using System;

internal sealed class ResourceException : ResourceExceptionBase
{
	public ResourceException()
	{
	}

	public ResourceException(string message)
		: base(message)
	{
	}

	public ResourceException(string message, Exception innerException)
		: base(message, innerException)
	{
	}
}
