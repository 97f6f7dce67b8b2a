/*
 * Static string helpers: an MD5 digest of a string's ASCII bytes, read back as ASCII text through
 * one shared MD5 instance, and a Base64 round trip through the platform default encoding.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace BoardKings.Game.Communication
{
	public static class HashingUtils
	{
		public static readonly MD5 Hasher = MD5.Create();

		public static string HashString(string source)
		{
			return Encoding.ASCII.GetString(Hasher.ComputeHash(Encoding.ASCII.GetBytes(source)));
		}

		public static string BaseHash(string source)
		{
			byte[] bytes = Encoding.Default.GetBytes(source);
			string base64String = Convert.ToBase64String(bytes);
			return base64String;
		}

		/// <summary>
		/// Reverses BaseHash; Convert.FromBase64String throws FormatException on malformed input.
		/// </summary>
		public static string BaseUnhash(string source)
		{
			byte[] bytes = Convert.FromBase64String(source);
			string str = Encoding.Default.GetString(bytes);
			return str;
		}
	}
}
