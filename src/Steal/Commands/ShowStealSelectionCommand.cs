/*
 * Borrows the steal displayer and lets the player pick among the injected theme selections. It
 * stores the picked index in StealContext, then returns the displayer and releases the retained
 * command. It fails if no displayer is available.
 */
using BoardKings.Game.DisplayManager;
using BoardKings.GUI.Steal;
using BoardKings.Player;
using BoardKings.Steal.Context;
using strange.extensions.command.impl;

namespace BoardKings.Steal.Commands
{
    public class ShowStealSelectionCommand : Command, IDisplayBorrower
    {
        private IStealDisplayer _stealDisplay;

        [Inject]
        public IPlayerModel PlayerModel { get; private set; }

        [Inject]
        public byte[] ParamThemeSelections { get; private set; }

        [Inject]
        public StealContext StealContext { get; private set; }

        [Inject]
        public IDisplayManager DisplayManager { get; private set; }

        public override void Execute()
        {
            Retain();
            _stealDisplay = DisplayManager.BorrowDisplayer<IStealDisplayer>(this);

            if (_stealDisplay == null)
            {
                Fail();
                return;
            }

            _stealDisplay.StartSelection(ParamThemeSelections).Then(OnSelected);
        }

        private void OnSelected(int selectedIndex)
        {
            // Stored as a byte, the width that SelectedIndex and the steal request's StealIndex
            // use.
            StealContext.SelectedIndex = (byte)selectedIndex;
            DisplayManager.ReturnDisplayer<IStealDisplayer>(_stealDisplay, this);
            Release();
        }

        /// <summary>
        /// Gives back the displayer only if one was borrowed, then fails as usual.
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
