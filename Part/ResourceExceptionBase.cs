/*
 * Exception type with three constructors that pass the message and inner exception straight to
 * Exception, adding nothing else.
 */
using System;

/// <summary>
/// Base of ResourceException.
/// </summary>
internal class ResourceExceptionBase : Exception
{
	public ResourceExceptionBase()
	{
	}

	public ResourceExceptionBase(string message)
		: base(message)
	{
	}

	public ResourceExceptionBase(string message, Exception innerException)
		: base(message, innerException)
	{
	}
}
