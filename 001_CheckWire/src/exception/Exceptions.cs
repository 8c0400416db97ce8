using System;

namespace CheckWire.exception
{
	/// <summary>
	/// Thrown when an action is built with settings it cannot work with.
	/// </summary>
	public class ActionFormatException : Exception
	{
		public ActionFormatException(string message) : base(message) {}
	}

	/// <summary>
	/// Thrown when an exclusion is built with settings it cannot work with.
	/// </summary>
	public class ExlusionFormatException : Exception
	{
		public ExlusionFormatException(string message) : base(message) {}
	}
}
