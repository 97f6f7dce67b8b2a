// Stand-in for the Unity engine (UnityEngine.Assertions, UnityEngine.Assertions.Must): the assertions called.
using System;

namespace UnityEngine.Assertions
{
	public class AssertionException : Exception
	{
		public AssertionException(string message, string userMessage) : base(userMessage == null ? message : message + "\n" + userMessage) { }
	}

	public static class Assert
	{
		public static bool raiseExceptions = false;
		static void Fail(string message, string user)
		{
			var e = new AssertionException(message, user);
			if (raiseExceptions) throw e;
			Application.Emit(LogType.Assert, e.Message, StackTraceUtility.ExtractStackTrace());
		}
		public static void IsNotNull(object value) => IsNotNull(value, null);
		public static void IsNotNull(object value, string message)
		{
			if (value == null || (value is Object o && o == null)) Fail("Value was Null", message);
		}
	}
}

namespace UnityEngine.Assertions.Must
{
	/// <summary>
	/// Empty here; Unity's class holds Must extension methods such as MustBeTrue.
	/// </summary>
	public static class MustExtensions { }
}
