using System;

namespace MideRel.Extensions
{
	public static class ObjectExtensions
	{
		public static void AssertNotNull(this object value, string name)
		{
			if (value == null)
			{
				throw new ArgumentNullException(name);
			}
		}
	}
}
