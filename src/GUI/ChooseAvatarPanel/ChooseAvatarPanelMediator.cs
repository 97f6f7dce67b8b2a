/*
 * Serves avatar-choice requests. It registers itself with the display manager as the avatar panel
 * displayer, builds the list of selectable avatars from the tutorial state's available ids, and
 * hands that list to the view. The returned promise is dispatched with the avatar id the player
 * finally selects.
 */
using System.Collections.Generic;
using BoardKings.Avatars;
using BoardKings.Game.DisplayManager;
using BoardKings.Inventory;
using BoardKings.Logs;
using BoardKings.Tutorial;
using MideRel.Extensions;
using MideRel.Logs;
using strange.extensions.mediation.impl;
using strange.extensions.promise.api;
using strange.extensions.promise.impl;
using Utils.GUI;

namespace BoardKings.GUI.ChooseAvatarPanel {
    public class ChooseAvatarPanelMediator : Mediator, IChooseAvatarPanelDisplayer {
        private const string LOGGER_PREFIX = "ChooseAvatarPanel";

        /// <summary>
        /// Filled once and then reused, so later calls get the same list even if the tutorial state
        /// has changed.
        /// </summary>
        private readonly List<AvatarSelectionData> _availableAvatars = new List<AvatarSelectionData>();

        [Inject] public IDisplayManager DisplayManager { get; private set; }
        [Inject] public IInventoryModel InventoryModel { get; private set; }
        [Inject] public ChooseAvatarPanelView MediatedChooseAvatarPanelView { get; private set; }
        [Inject] public IAvatarsResourceProvider AvatarsResourceProvider { get; set; }
        [Inject] public IBKLoggingService BKLoggingService { get; private set; }
        [Inject] public ITutorialModel TutorialModel { get; private set; }
        [Inject] public ICanvasScreenManager CanvasScreenManager { get; private set; }

        [PostConstruct]
        public void Initialize() {
            // Registration and view setup happen right after injection, before any DisplayChoice
            // call.
            DisplayManager.RegisterDisplayer<IChooseAvatarPanelDisplayer>(this);
            MediatedChooseAvatarPanelView.Initialize(BKLoggingService.GetLogger(LOGGER_PREFIX), CanvasScreenManager);
        }

        public IPromise<int> DisplayChoice() {
            CacheInventoryAvatars();

            IPromise<int> result = new Promise<int>();
            // The view keeps this callback and fires it when the player presses select.
            MediatedChooseAvatarPanelView.DisplaySelection(_availableAvatars, selection => {
                result.Dispatch(selection);
            });

            return result;
        }

        private void CacheInventoryAvatars() {
            // A non-empty list returns at once, so sprites are looked up only on the first
            // request.
            if (!_availableAvatars.IsNullOrEmpty()) {
                return;
            }

            foreach (var id in TutorialModel.TutorialState.AvailableAvatarIds) {
                // The sprite may be null; the view logs a warning for such an id when it is
                // displayed.
                var sprite = AvatarsResourceProvider.GetAvatarSprite(id);
                var selectionData = new AvatarSelectionData() {
                    AvatarId = id,
                    Image = sprite
                };
                _availableAvatars.Add(selectionData);
            }
        }
    }
}
