/*
 * Collect request adding the id of the landmark to collect from.
 */
using BoardKings.Game.Communication;

namespace BoardKings.Landmarks
{
	public class ServerRequestCollectLandmarkReward : BaseServerResourceRequest
	{
		public int LandmarkIdToCollectFrom { get; set; }
	}
}
