/*
 * Server request that also carries optional resources to collect and a bunny-collection type.
 */
using BoardKings.Economy;

namespace BoardKings.Game.Communication
{
	public class BaseServerResourceRequest : BaseServerRequest
	{
		public BKResource? ResourcesToCollect { get; set; }
		public CollectBunniesResourcesType CollectBunniesResourcesType { get; set; }
	}
}
