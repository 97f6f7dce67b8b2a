using System;

namespace MideRel.Extensions
{
	public static class ObjectExtensions
	{
		/// <summary>
		/// Null also for an engine object that was destroyed.
		/// </summary>
		public static bool IsNull(this object value)
		{
			var engineObject = value as UnityEngine.Object;
			return value == null || (engineObject is object && engineObject == null);
		}

		public static void AssertNotNull(this object value, string name)
		{
			if (value == null)
			{
				throw new ArgumentNullException(name);
			}
		}
	}
}
