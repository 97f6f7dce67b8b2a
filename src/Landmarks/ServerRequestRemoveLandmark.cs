/*
 * Remove request naming the landmark and the building it leaves.
 */
using BoardKings.Game.Communication;

namespace BoardKings.Landmarks
{
	public class ServerRequestRemoveLandmark : BaseServerResourceRequest
	{
		public int LandmarkId { get; set; }
		public byte BuildingIndex { get; set; }
	}
}
