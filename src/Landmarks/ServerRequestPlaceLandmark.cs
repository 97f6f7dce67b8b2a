/*
 * Place request naming the landmark and target building index, built on the plain base request.
 */
using BoardKings.Game.Communication;

namespace BoardKings.Landmarks
{
	public class ServerRequestPlaceLandmark : BaseServerRequest
	{
		public int LandmarkId { get; set; }
		public byte BuildingIndex { get; set; }
	}
}
