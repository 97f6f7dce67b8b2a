/*
 * Guards that throw ArgumentNullException for null, or ArgumentException for null or empty
 * strings.
 */
using System;

namespace MideRel.Utils
{
	public static class ArgumentValidator
	{
		public static void AssertNotNull(object argument, string argumentName)
		{
			if (argument == null)
			{
				throw new ArgumentNullException(argumentName);
			}
		}

		public static void AssertNotNullOrEmpty(string argument, string argumentName)
		{
			// Whitespace-only strings pass, since only null and zero length are rejected.
			if (string.IsNullOrEmpty(argument))
			{
				throw new ArgumentException("Argument is null or empty", argumentName);
			}
		}
	}
}
