/*
 * Holds the Facebook application id; applying another configuration to it changes nothing.
 */
using MideRel.Configuration.Interfaces;
namespace MideRel.FacebookAdvanced.Configuration
{
	public class FacebookConfiguration : IConfigurable, IConfigurableApplier
	{
		public string AppId { get; set; }
		
		public void ApplyConfiguration(IConfigurable configurable)
		{
		}
	}
}
