using System;

namespace MideRel.DownloadableContent.Data
{
	/// <summary>
	/// Marks a package property that is filled with the bundle's asset of this name.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class BundleMemberAttribute : Attribute
	{
		public BundleMemberAttribute(string assetName)
		{
			AssetName = assetName;
		}

		public string AssetName { get; private set; }
	}
}
