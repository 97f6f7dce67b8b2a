using MideRel.Configuration.Interfaces;

namespace MideRel.Appsflyer.Configuration
{
	public class AppsflyerConfiguration : IConfigurable
	{
		/// <summary>
		/// When set, the conversion data flow after login is skipped.
		/// </summary>
		public bool Disabled { get; set; }
	}
}
