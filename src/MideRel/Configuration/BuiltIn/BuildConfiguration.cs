using MideRel.Configuration.Interfaces;

namespace MideRel.Configuration.BuiltIn
{
	/// <summary>
	/// Identity of the build: version sent to the server and used in static file paths.
	/// </summary>
	public class BuildConfiguration : IConfigurable
	{
		public string BundleVersion { get; set; }
		public string BundleId { get; set; }
		public string AppleId { get; set; }
		public string ProductName { get; set; }
	}
}
