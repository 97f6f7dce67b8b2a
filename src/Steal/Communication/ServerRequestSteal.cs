/*
 * Request body carrying the chosen steal index, which may be left null.
 */
using BoardKings.Game.Communication;

namespace BoardKings.Steal.Communication
{
    public class ServerRequestSteal : BaseServerRequest
    {
        public ServerRequestSteal()
        {
        }

        public byte? StealIndex { get; set; }
    }
}
