/*
 * Plays the steal result on a borrowed steal displayer, then hides and returns it. The command
 * stays retained until the display finishes. It fails at once when the stored response is missing,
 * lacks a skin index or king index, or when no displayer can be borrowed.
 */
using BoardKings.Game.DisplayManager;
using BoardKings.GUI.Steal;
using BoardKings.Steal.Context;
using strange.extensions.command.impl;

namespace BoardKings.Steal.Commands
{
    public class ShowStealResultCommand : Command, IDisplayBorrower
    {
        [Inject]
        public IDisplayManager DisplayManager { get; private set; }

        [Inject]
        public StealContext StealContext { get; private set; }

        private IStealDisplayer _stealDisplay;

        public override void Execute()
        {
            Retain();
            var serverResponseSteal = StealContext.ServerResponseSteal;
            // Both nullable indexes must be present because their .Value is read below.
            var invalidServerResponse = serverResponseSteal == null || serverResponseSteal.SelectedSkinIndex == null ||
                                        !serverResponseSteal.KingPlayerIndex.HasValue;
            if (invalidServerResponse)
            {
                Fail();
                return;
            }

            _stealDisplay = DisplayManager.BorrowDisplayer<IStealDisplayer>(this);
            if (_stealDisplay == null)
            {
                Fail();
                return;
            }

            var showingCompletePromise = _stealDisplay.ShowResult(serverResponseSteal.VictimsPlayers,
                serverResponseSteal.SelectedSkinIndex.Value, serverResponseSteal.KingPlayerIndex.Value,
                serverResponseSteal.GainedResources);
            // Only completion is handled here; the displayer goes back either in OnFinishedShowing
            // or in Fail.
            showingCompletePromise.Then(OnFinishedShowing);
        }

        private void OnFinishedShowing()
        {
            _stealDisplay.Hide();
            DisplayManager.ReturnDisplayer<IStealDisplayer>(_stealDisplay, this);
            Release();
        }

        /// <summary>
        /// Returns a borrowed displayer before failing; on the early validation failure nothing has
        /// been borrowed yet.
        /// </summary>
        public override void Fail()
        {
            if (_stealDisplay != null)
            {
                DisplayManager.ReturnDisplayer<IStealDisplayer>(_stealDisplay, this);
            }
            base.Fail();
        }
    }
}
