/*
 * The delegate arrives as a parameter, so the null check and the call use the same value. Clearing
 * the event in between cannot cause a NullReferenceException. Overloads cover zero to four
 * arguments.
 */
using System;

namespace MideRel.Extensions
{
	/// <summary>
	/// Invokes a delegate only when it is not null (an event with no subscribers).
	/// </summary>
	public static class ActionExtentions
	{
		public static void SafeInvoke(this Action action)
		{
			if (action != null) action();
		}

		public static void SafeInvoke<T>(this Action<T> action, T arg)
		{
			if (action != null) action(arg);
		}

		public static void SafeInvoke<T1, T2>(this Action<T1, T2> action, T1 arg1, T2 arg2)
		{
			if (action != null) action(arg1, arg2);
		}

		public static void SafeInvoke<T1, T2, T3>(this Action<T1, T2, T3> action, T1 arg1, T2 arg2, T3 arg3)
		{
			if (action != null) action(arg1, arg2, arg3);
		}

		public static void SafeInvoke<T1, T2, T3, T4>(this Action<T1, T2, T3, T4> action, T1 arg1, T2 arg2, T3 arg3, T4 arg4)
		{
			if (action != null) action(arg1, arg2, arg3, arg4);
		}
	}
}
