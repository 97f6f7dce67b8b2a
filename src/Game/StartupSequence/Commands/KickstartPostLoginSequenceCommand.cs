/*
 * Starts the post-login sequence once the popup manager reports that its queue has emptied, so
 * queued sequence items play only after earlier popups are gone. If no sequence items are pending,
 * nothing is started.
 */
using BoardKings.Game.DisplayManager;
using BoardKings.GUI.Popup;
using RSG;
using strange.extensions.command.impl;

namespace BoardKings.Game.StartupSequence.Commands
{
    public class KickstartPostLoginSequenceCommand : Command, IDisplayBorrower
    {
        #region Members
        /// <summary>
        /// Set inside the displayer callback and then checked right after UseDisplayer returns.
        /// </summary>
        private IPromise _popupPromise;
        #endregion Members

        #region Constructor
        public KickstartPostLoginSequenceCommand()
        {
        }
        #endregion Constructor

        #region Dependencies
        [Inject]
        public IPostLoginSequencer PostLoginSequencer { get; private set; }

        [Inject]
        public IDisplayManager DisplayManager { get; private set; }
        #endregion Dependencies

        #region Command
        public override void Execute()
        {
            if(PostLoginSequencer.PendingSequenceItems == 0)
            {
                return;
            }

            WaitForPopup();
        }

        //-------------------------------------------------------------------------------------------------------------
        private void WaitForPopup()
        {
            // _popupPromise is set only if this callback runs before UseDisplayer returns.
            // Otherwise the null check below skips the sequence entirely.
            DisplayManager.UseDisplayer<IPopupManagerDisplayer>(this, (displayer) =>
            {
                _popupPromise = displayer.PopupQueueEmptied;
            });

            if (_popupPromise != null)
            {
                _popupPromise.Then(PlayPostLoginSequence);
            }
        }

        //-------------------------------------------------------------------------------------------------------------
        private void PlayPostLoginSequence()
        {
            PostLoginSequencer.RunSequence();
        }
        #endregion Command
    }
}
