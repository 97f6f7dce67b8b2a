using BoardKings.Dice;
using BoardKings.Game.DisplayManager;
using RSG;

namespace BoardKings.GUI.MainPanel
{
    /// <summary>
    /// The main panel also borrows displayers (the side panel's) from the display manager.
    /// </summary>
    public partial class MainPanelMediator : IDisplayBorrower
    {
        /// <summary>
        /// Any status answers the press (a move, a cancel or the out-of-rolls flow, which the dice
        /// commands start themselves), so the press promise resolves and the roll timeout stops
        /// waiting, whichever board the roll was asked on.
        /// </summary>
        private void ResolveThrowDiceStatusPromise(ThrowDiceStatusType status, Promise pressPromise, bool isOwnBoard, bool isInTransition)
        {
            pressPromise.Resolve();
        }
    }
}
