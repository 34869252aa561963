/*
 * Exception type with the three standard constructors and no members of its own.
 */
using System;

public class PedometerException : Exception
{
	public PedometerException()
	{
	}

	public PedometerException(string message)
		: base(message)
	{
	}

	public PedometerException(string message, Exception inner)
		: base(message, inner)
	{
	}
}
