/*
 * String helpers: a null-safe emptiness test, Base64 of the UTF-8 bytes with null encoded as
 * empty, and extension removal handed to PathUtil.
 */
using System;
using System.Text;

namespace MideRel.Extensions
{
	public static class StringExtensions
	{
		public static bool IsNullOrEmpty(this string value)
		{
			return string.IsNullOrEmpty(value);
		}

		public static string EncodeTo64(this string value)
		{
			return Convert.ToBase64String(Encoding.UTF8.GetBytes(value ?? string.Empty));
		}

		public static string RemoveExtension(this string path)
		{
			return MideRel.Utils.PathUtil.RemoveExtension(path);
		}
	}
}
