/*
 * Base for reward video sequence commands. Before retaining, it creates a logger named after the
 * concrete command type. Unless a subclass turns AutoShowOverlay off, it also shows an invisible
 * overlay and keeps the overlay's token. The overlay is hidden when the command releases or fails,
 * but only while a token is held, and HideOverlay clears the token so Hide is not called twice.
 */
using BoardKings.Utils.StrangeIOC;
using strange.extensions.context.api;
using BoardKings.Logs;
using BoardKings.GUI.Overlay;
using MideRel.Logs;

namespace BoardKings.VideoReward.Commands
{
    public abstract class BaseRewardVideoSequenceCommand : ParameterSendingCommand
    {
        protected string _overlayToken;

        public abstract override void RetainedExecute();

        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }

        [Inject]
        public IOverlayManager OverlayManager { get; private set; }

        protected IJellyLogger Logger{ get; private set; }

        protected virtual bool AutoShowOverlay
        {
            get { return true; }
        }

        protected override void PreRetain()
        {
            base.PreRetain();
            Logger = BKLoggingService.GetLogger("RewardVideoSequence: " + GetType());
            if (AutoShowOverlay)
            {
                ShowOverlay();
            }
        }

        protected virtual void ShowOverlay()
        {
            OverlayManager.Show(OverlayType.Invisible, out _overlayToken, OnOverlayClick, true);
        }

        /// <summary>
        /// Does nothing by default; subclasses override it to react to clicks on the overlay.
        /// </summary>
        protected virtual void OnOverlayClick()
        {
        }

        protected virtual void HideOverlay()
        {
            OverlayManager.Hide(_overlayToken);
            _overlayToken = null;
        }

        protected override void PreRelease()
        {
            if (_overlayToken != null) HideOverlay();
        }

        protected override void PreFail()
        {
            if (_overlayToken != null) HideOverlay();
        }
    }
}
