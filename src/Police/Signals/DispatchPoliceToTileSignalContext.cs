/*
 * Payload for DispatchPoliceToTileSignal; CopType chooses a station drive or landmark placement.
 */
namespace BoardKings.Police.Signals
{
    public class DispatchPoliceToTileSignalContext
    {
        public int PathTileIndex;
        public CopType CopType;
    }
}
