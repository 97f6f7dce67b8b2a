/*
 * Adds to the communicator an Initialize taking the same data and asset as the displayer, an
 * operation starter with a completed-game count, and an IsActive flag.
 */
using MiniGames;

namespace BoardKings.LayoutGame
{
    public interface ILayoutGameService : ILayoutGameCommunicator
    {
        void Initialize(LayoutGameData data, MiniGameExportData layoutGameAsset);
        void StartLayoutGameOperation(LayoutGameOperation operation, int numberOfCompletedGames);
        bool IsActive { get; }
    }
}
