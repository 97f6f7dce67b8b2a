/*
 * Mediator shared by quest bubbles. After injection, it initializes the view with the main UI
 * canvas. While registered, it forwards buy clicks to OnRequestQuestBuyClick and closes its bubble
 * when another bubble opens, the back panel is clicked, or something big opens. It also re-syncs
 * the bubble's canvas position when the camera moves. Subclasses supply the view through
 * MediatedBaseQuestView, plus the buy action. Pooled instances register on OnFastInstantiate, and
 * unregister and reset the view on OnFastDestroy.
 */
namespace BoardKings.Quests
{
    using BoardKings.Audio.SFX;
    using BoardKings.GameCamera;
    using BoardKings.GUI.Signals;
    using BoardKings.GUI.UICanvas;
    using BoardKings.Quests.Signals;
    using BoardKings.Services;
    using strange.extensions.mediation.impl;
    using UnityEngine;

    public class BaseQuestViewMediator : Mediator, IFastPoolItem
    {
        #region Injectors   
        [Inject]
        public IMainUICanvas MainUiCanvas { get; private set; }
        [Inject]
        public ISFXManager SFXManager { get; set; }
        [Inject]
        public IGameCameraService GameCameraService { get; private set; }

        [Inject]
        public ISomethingBigHappenedService SomethingBigHappenedService { get; private set; }
        [Inject]
        public QuestViewOpenedSignal QuestViewOpenedSignal { get; set; }
        [Inject]
        public BackPanelViewClickSignal BackPanelViewClickSignal { get; set; }
        #endregion

        #region Members
        /// <summary>
        /// Returns null here; every subclass must override it, because each method below
        /// dereferences it.
        /// </summary>
        protected virtual BaseQuestView MediatedBaseQuestView
        {
            get { return null; }
        }

        /// <summary>
        /// Token from the latest RegisterToAllEvents call, used to drop that registration again.
        /// </summary>
        private string _somethingBigHappenedToken = string.Empty;
        #endregion

        #region Mediator Methods

        /// <summary>
        /// PostConstruct runs after injection, so MainUiCanvas is already set when the view is
        /// initialized.
        /// </summary>
        [PostConstruct]
        public void Initalize()
        {
            MediatedBaseQuestView.Initialize(MainUiCanvas);
            InternalInitialize();
        }

        public override void OnRegister()
        {
            MediatedBaseQuestView.QuestBuyClickSignal.AddListener(OnRequestQuestBuyClick);
            MediatedBaseQuestView.OnQuestViewOpen.AddListener(OnViewOpened);
            QuestViewOpenedSignal.AddListener(CloseViewOnOtherViewOpened);
            BackPanelViewClickSignal.AddListener(OnClickedOutside);
            // Something big opening on screen closes this bubble. A pooled bubble's first take
            // registers it twice (once on register, once on instantiate), so the earlier
            // registration is dropped first.
            SomethingBigHappenedService.UnregisterToAllEventsByToken(_somethingBigHappenedToken);
            _somethingBigHappenedToken = SomethingBigHappenedService.RegisterToAllEvents(SomethingBigHappenedActionType.Opened, OnSomethingIntervened);
            GameCameraService.CameraPositionUpdated.AddListener(SyncViewPosition);
        }

        private void SyncViewPosition()
        {
            MediatedBaseQuestView.SyncQuestCanvasPosition();
        }

        private void OnViewOpened()
        {
            // Broadcasting the opened view lets every other bubble's mediator close its own
            // bubble, keeping one bubble open at a time.
            QuestViewOpenedSignal.Dispatch(MediatedBaseQuestView);
            SFXManager.Play("OpenQuest");
        }

        private void CloseViewOnOtherViewOpened(BaseQuestView openedView)
        {
            // The bubble that opened also receives its own broadcast, so it is skipped here.
            if (openedView != MediatedBaseQuestView)
            {
                MediatedBaseQuestView.CloseBubble();
            }
        }

        private void OnSomethingIntervened(
            SomethingBigHappenedActionType unused1,
            SomethingBigHappenedType unused2)
        {
            CloseView();
        }

        private void OnClickedOutside(Vector2 position)
        {
            CloseView();
        }

        private void CloseView()
        {
            // The close sound plays only when a bubble is actually closed.
            if (MediatedBaseQuestView.IsOpen)
            {
                SFXManager.Play("CloseQuest");
                MediatedBaseQuestView.CloseBubble();
            }
        }

        protected virtual void InternalInitialize()
        {
        }

        protected virtual void OnRequestQuestBuyClick()
        {
        }

        /// <summary>
        /// Removes every subscription OnRegister added, so a pooled mediator can register again
        /// without doubled handlers.
        /// </summary>
        public override void OnRemove()
        {
            MediatedBaseQuestView.QuestBuyClickSignal.RemoveListener(OnRequestQuestBuyClick);
            MediatedBaseQuestView.OnQuestViewOpen.RemoveListener(OnViewOpened);
            QuestViewOpenedSignal.RemoveListener(CloseViewOnOtherViewOpened);
            BackPanelViewClickSignal.RemoveListener(OnClickedOutside);
            GameCameraService.CameraPositionUpdated.RemoveListener(SyncViewPosition);
            SomethingBigHappenedService.UnregisterToAllEventsByToken(_somethingBigHappenedToken);
        }

        #endregion

        #region FastPool methods
        public virtual void OnFastInstantiate()
        {
            // A pooled mediator taken from the pool re-subscribes through the same path as first
            // registration.
            OnRegister();
        }

        public virtual void OnFastDestroy()
        {
            OnRemove();
            // Resetting after unsubscribing leaves the view closed and unpositioned for its next
            // use.
            MediatedBaseQuestView.Reset();
        }
        #endregion
    }
}
