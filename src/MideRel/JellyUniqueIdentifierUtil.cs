using System;
using UnityEngine;

namespace MideRel
{
	/// <summary>
	/// Identity of this device: a GUID made on first use and kept in PlayerPrefs.
	/// </summary>
	public static class JellyUniqueIdentifierUtil
	{
		private const string UNIQUE_IDENTIFIER_KEY = "JellyUniqueIdentifier";

		private static string _uniqueIdentifier;

		public static string GetUniqueIdentifier()
		{
			if (string.IsNullOrEmpty(_uniqueIdentifier))
			{
				_uniqueIdentifier = PlayerPrefs.GetString(UNIQUE_IDENTIFIER_KEY, string.Empty);
				if (string.IsNullOrEmpty(_uniqueIdentifier))
				{
					_uniqueIdentifier = Guid.NewGuid().ToString("N");
					PlayerPrefs.SetString(UNIQUE_IDENTIFIER_KEY, _uniqueIdentifier);
					PlayerPrefs.Save();
				}
			}
			return _uniqueIdentifier;
		}
	}
}
