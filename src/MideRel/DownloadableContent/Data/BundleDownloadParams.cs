namespace MideRel.DownloadableContent.Data
{
	/// <summary>
	/// Where a bundle lives (root url, name) and which version; Timeout in seconds (zero or less:
	/// none). IgnoreIfCached skips loading a bundle that is already cached.
	/// </summary>
	public class BundleDownloadParams
	{
		public BundleDownloadParams(string url, string bundleName, int version, float timeout, uint crc, bool ignoreIfCached)
		{
			Url = url;
			BundleName = bundleName;
			Version = version;
			Timeout = timeout;
			Crc = crc;
			IgnoreIfCached = ignoreIfCached;
		}

		public string Url { get; private set; }
		public string BundleName { get; private set; }
		public int Version { get; private set; }
		public float Timeout { get; private set; }
		public uint Crc { get; private set; }
		public bool IgnoreIfCached { get; private set; }
	}
}
