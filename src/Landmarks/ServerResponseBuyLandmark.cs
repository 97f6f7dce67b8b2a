/*
 * Buy response adding no fields to the base player resource response.
 */
using BoardKings.Game.Communication;

namespace BoardKings.Landmarks
{
	public class ServerResponseBuyLandmark : BaseServerPlayerResourceResponse
	{
		
	}
}
