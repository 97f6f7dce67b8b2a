using System;

namespace MideRel.Extensions
{
	public static class DateTimeExtention
	{
		private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		/// <summary>
		/// Whole seconds since 1970-01-01 UTC; a local time is converted to UTC first.
		/// </summary>
		public static long GetPosixTimestamp(this DateTime dateTime)
		{
			return (long)(dateTime.ToUniversalTime() - Epoch).TotalSeconds;
		}
	}
}
