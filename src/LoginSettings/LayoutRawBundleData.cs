/*
 * Serializable pair of a string Id and an integer Version.
 */
#region USINGS

using System;

#endregion USINGS

namespace BoardKings.LoginSettings
{
	#region CLASSES

	[Serializable]
	public class LayoutRawBundleData
	{
		public string Id;
		public int Version;
    }

	#endregion CLASSES
}
