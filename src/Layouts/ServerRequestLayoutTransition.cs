/*
 * Server request that adds no fields to BaseServerRequest.
 */
using BoardKings.Game.Communication;

namespace BoardKings.Layouts
{
    public class ServerRequestLayoutTransition : BaseServerRequest
    {

    }
}
