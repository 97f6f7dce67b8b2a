/*
 * Drives the steal panel for the display manager, which it registers with as IStealDisplayer.
 * StartSelection shows the theme choices and the current king and returns a promise resolved with
 * the index the player picks, with an optional view timeout after six seconds. ShowResult shows
 * the outcome and resolves once the view reports the result displayed, then publishes the exit
 * event and a population success or fail event. ShouldJiggleQuestionMarks and ShouldTimeOut are
 * read by StartSelection, so they must be set before calling it.
 */
using BoardKings.Economy;
using BoardKings.Game.DisplayManager;
using BoardKings.LoginSettings;
using BoardKings.Logs;
using BoardKings.Player;
using BoardKings.Population;
using BoardKings.Population.ObnoNo;
using BoardKings.Player.Profile;
using BoardKings.Services;
using BoardKings.Steal;
using BoardKings.Steal.Signals;
using BoardKings.Themes;
using BoardKings.Types;
using BoardKings.Utils.DelayDispatch;
using BoardKings.Utils.StrangeIOC;
using strange.extensions.promise.api;
using strange.extensions.promise.impl;
using Utils.GUI;
using UnityEngine;

namespace BoardKings.GUI.Steal
{
    public class StealPanelMediator : BaseMediator<StealPanelView>, IStealDisplayer
    {
        private const string LOGGER_PREFIX = "StealPanel";

        /// <summary>
        /// Seconds after the panel opens before the view is told the selection timed out, used only
        /// when ShouldTimeOut is true.
        /// </summary>
        private const float STEAL_DELAY_BEFORE_TIMEOUT = 6f;

        [Inject] public IDisplayManager DisplayManager { get; private set; }
        [Inject] public IKingStealModel KingStealModel { get; private set; }
        [Inject] public IProfilePictureProvider ProfilePictureProvider { get; private set; }

        [Inject] public ILoginSettingsModel LoginSettingsModel { get; private set; }

        [Inject] public IBKLoggingService BKLoggingService { get; private set; }
        
        [Inject] public IThemeAssetsLoader ThemeAssetsLoader { get; private set; }

        [Inject] public IDelayedDispatcher DelayedDispatcher { get; set; }
        [Inject] public IBKEventService BKEventService { get; set; }

        [Inject] public IPopulationService PopulationService { get; private set; }

        [Inject] public ICanvasScreenManager CanvasScreenManager { get; private set; }

        [PostConstruct]
        public void Initialize()
        {
            DisplayManager.RegisterDisplayer<IStealDisplayer>(this);
            MediatedView.AdjustUIToScreenSize(CanvasScreenManager);
        }

        public bool ShouldJiggleQuestionMarks { get; set; }
        public bool ShouldTimeOut { get; set; }

        public IPromise<int> StartSelection(byte[] themeSelection)
        {
            var selectionPromise = new Promise<int>();

            // AddOnce means the first pick resolves the promise and later picks are not forwarded.
            MediatedView.PlayerStealSelected.AddOnce(selectedIndex => { selectionPromise.Dispatch(selectedIndex); });
            var currentKing = KingStealModel.CurrentKing;
            MediatedView.Initialize(themeSelection, currentKing, ProfilePictureProvider,
                BKLoggingService.GetLogger(LOGGER_PREFIX), ThemeAssetsLoader, ShouldJiggleQuestionMarks);
            MediatedView.ShowHidePanel(true, ShouldTimeOut);

            if (ShouldTimeOut)
            {
                // The delay runs alongside the selection and is not tied to whether the player has
                // already picked.
                DelayedDispatcher.DelayedPromise(STEAL_DELAY_BEFORE_TIMEOUT)
                    .Then(() => { MediatedView.StealTimeOut(); });
            }

            return selectionPromise;
        }

        public IPromise ShowResult(MinglePlayer[] victims, byte selectedIndex, byte kingIndex,
            BKResource gainedResources)
        {
            var showPromise = new Promise();

            MediatedView.StealResultDisplayed.AddOnce(() =>
            {
                showPromise.Dispatch();
                BKEventService.PublishEvent(BKEventType.ExitStealPanel);

                // The steal counts as a success only when the picked index equals the king's
                // index.
                if (selectedIndex == kingIndex)
                {
                    PopulationService.EventStarted(PopulationEventType.StealSuccess, null);
                }
                else
                {
                    PopulationService.EventStarted(PopulationEventType.StealFail, null);
                }
            });
            MediatedView.ShowResult(victims, selectedIndex, kingIndex,
                gainedResources);

            return showPromise;
        }

        /// <summary>
        /// Hides the panel with the timeout flag off.
        /// </summary>
        public void Hide()
        {
            MediatedView.ShowHidePanel(false, false);
        }
    }
}
