/*
 * Request body to start quick recovery, naming the building by a short index.
 */
using BoardKings.Game.Communication;

namespace BoardKings.Building.Communication
{
    public class ServerRequestStartQuickRecovery : BaseServerRequest
    {
        public short BuildingIndexToUpgrade { get; set; }
    }
}
