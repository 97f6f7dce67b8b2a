/*
 * Buy request adding the landmark id to the base resource request.
 */
using BoardKings.Game.Communication;

namespace BoardKings.Landmarks
{
	public class ServerRequestBuyLandmark : BaseServerResourceRequest
	{
		public int LandmarkId { get; set; }
	}
}
