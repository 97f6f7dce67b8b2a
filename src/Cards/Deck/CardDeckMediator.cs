/*
 * Mediates the card deck view and registers itself as the deck behind the deck service, so service
 * calls reach this view. Video card availability is recomputed when video availability changes,
 * when board creation finishes and when a party starts or ends. Low-on-rolls is polled every
 * frame. The view is hidden while gatcha is fully shown or an open-box flow runs, and revealed
 * afterward. OnRemove removes each listener added in OnRegister and unregisters from the service.
 */
using BoardKings.Themes.Data;
using MideRel.Configuration.Interfaces;
using RSG;
using UnityEngine;
using BoardKings.Board;
using BoardKings.Board.Signals;
using BoardKings.Economy;
using BoardKings.Game.Session;
using BoardKings.GUI.Signals;
using BoardKings.LayoutTransition;
using BoardKings.PartyMode.Signals;
using BoardKings.Player;
using BoardKings.Services;
using BoardKings.Themes.Signals;
using BoardKings.Tutorial;
using BoardKings.VideoReward;
using BoardKings.Utils.StrangeIOC;
using global::Utils.GUI;

namespace BoardKings.Cards.Deck
{
    public class CardDeckMediator : BaseMediator<CardDeckView>, IBKCardDeck
    {
        [Inject] public IConfigurationManager ConfigurationManager { get; private set; }

        [Inject] public IPlayerModel PlayerModel { get; private set; }

        [Inject] public IResourcesModel ResourcesModel { get; set; }

        [Inject] public IBKCardDeckService BKCardDeckService { get; private set; }

        [Inject] public IBKVideoRewardAdapter VideoRewardAdapter { get; private set; }

        [Inject] public ITutorialModel TutorialModel { get; private set; }

        [Inject] public IBoardModel BoardModel { get; private set; }

        [Inject] public IPlayerEngagementService PlayerEngagementService { get; private set; }

        [Inject] public ITransitionSequenceService TransitionSequenceService { get; private set; }

        [Inject]
        public ICanvasScreenManager CanvasScreenManager { get; private set; }

        [Inject]
        public ISessionModel SessionModel { get; private set; }

        //signals
        [Inject]
        public PartyAboutToStartSignal PartyAboutToStartSignal { get; private set; }

        [Inject]
        public PartyEndedSignal PartyEndedSignal { get; private set; }

        [Inject]
        public BoardCreationFinishedSignal BoardCreationFinishedSignal { get; private set; }

        [Inject]
        public ApplyingNewBoardSignal ApplyingNewBoardSignal { get; private set; }

        [Inject]
        public ApplyNewThemeSignal ApplyNewThemeSignal { get; private set; }

        [Inject]
        public BackPanelWorldObjectClickedSignal BackPanelWorldObjectClickedSignal { get; private set; }

        [Inject]
        public StartRewardVideoCardSequenceSignal StartRewardVideoCardSequenceSignal { get; private set; }

        [Inject]
        public Gatcha.Signals.GatchaFullyShownSignal GatchaFullyShownSignal { get; private set; }

        [Inject]
        public Gatcha.Signals.HideGatchaSignal HideGatchaSignal { get; private set; }

        /// <summary>
        /// Last low-on-rolls value sent to the view; null until the first send, so the first
        /// computed value is always pushed.
        /// </summary>
        private bool? _lastLowOnRolls;
        /// <summary>
        /// While true, the video card is not shown.
        /// </summary>
        private bool _isInPartyMode;

        private BKVideoRewardConfiguration _videoRewardConfiguration;

        public override void OnRegister()
        {
            base.OnRegister();

            // Until this call the service has no deck and cannot forward calls.
            BKCardDeckService.Initialize(this);

            VideoRewardAdapter.VideoAvailabilityChanged += OnVideoAvailabilityChanged;

            MediatedView.Initialize();

            BoardCreationFinishedSignal.AddListener(OnBoardCreationFinished);
            ApplyNewThemeSignal.AddListener(OnNewTheme);
            ApplyingNewBoardSignal.AddListener(RepositionCardDeck);
            BackPanelWorldObjectClickedSignal.AddListener(OnWorldObjectClick);

            _videoRewardConfiguration = ConfigurationManager.GetConfiguration<BKVideoRewardConfiguration>();
            GatchaFullyShownSignal.AddListener(HideMe);
            HideGatchaSignal.AddListener(RevealMe);

            // Gatcha and the open-box flow share the same hide and reveal handlers; overlapping
            // hides are not counted, so the last signal received decides visibility.
            TransitionSequenceService.OpenBoxFlowStartedSignal.AddListener(HideMe);
            TransitionSequenceService.OpenBoxFlowEndedSignal.AddListener(RevealMe);

            PartyAboutToStartSignal.AddListener(OnPartyStarting);
            PartyEndedSignal.AddListener(OnPartyEnded);

            MediatedView.AdjustUIToScreenSize(CanvasScreenManager);
        }

        public override void OnRemove()
        {
            base.OnRemove();

            BoardCreationFinishedSignal.RemoveListener(OnBoardCreationFinished);
            ApplyNewThemeSignal.RemoveListener(OnNewTheme);
            ApplyingNewBoardSignal.RemoveListener(RepositionCardDeck);
            BackPanelWorldObjectClickedSignal.RemoveListener(OnWorldObjectClick);

            VideoRewardAdapter.VideoAvailabilityChanged -= OnVideoAvailabilityChanged;

            BKCardDeckService.Deinitialize();

            GatchaFullyShownSignal.RemoveListener(HideMe);
            HideGatchaSignal.RemoveListener(RevealMe);

            TransitionSequenceService.OpenBoxFlowStartedSignal.RemoveListener(HideMe);
            TransitionSequenceService.OpenBoxFlowEndedSignal.RemoveListener(RevealMe);

            PartyAboutToStartSignal.RemoveListener(OnPartyStarting);
            PartyEndedSignal.RemoveListener(OnPartyEnded);
        }

        private void RevealMe()
        {
            MediatedView.ShowHide(true);
        }

        private void HideMe()
        {
            MediatedView.ShowHide(false);
        }

        public IPromise DrawVideoCard(Vector3 targetPosition, Quaternion targetRotation)
        {
            return MediatedView.DrawVideoCard(targetPosition, targetRotation);
        }

        public IPromise RevealDrawnVideoCard(CardData cardData, Vector3 targetPosition, Quaternion targetRotation)
        {
            return MediatedView.RevealDrawnVideoCard(cardData, targetPosition, targetRotation);
        }

        public void PlayVideoCardFloatingAnimation()
        {
            MediatedView.PlayVideoCardFloatingAnimation();
        }

        public IPromise PlayVideoCardHidingAnimation()
        {
            return MediatedView.PlayVideoCardHidingAnimation();
        }

        public void ResetVideoCard()
        {
            MediatedView.ResetVideoCard();
        }

        private void OnViewClicked()
        {
            // A click starts the reward video card sequence only while the player is not engaged;
            // otherwise it is ignored.
            if (!PlayerEngagementService.IsPlayerEngaged)
            {
                StartRewardVideoCardSequenceSignal.Dispatch(RewardVideoSequenceTriggerType.CardDeckPick);
            }
        }

        private void OnVideoAvailabilityChanged(bool areVideosAvailable)
        {
            // All five conditions must hold: player initialized, videos available, own board, no
            // tutorial running and no party. During a party the card stays hidden even when videos
            // are available.
            var showVideoCard = PlayerModel.IsInitialized && areVideosAvailable && BoardModel.IsOwnBoard && !TutorialModel.IsTutorialInProgress && !_isInPartyMode;
            MediatedView.SetVideosAvailable(showVideoCard);
        }

        private void OnBoardCreationFinished()
        {
            OnVideoAvailabilityChanged(VideoRewardAdapter.IsVideoAvailable);
            // Wild card mode needs the player's own board and a cards income multiplier above 1. A
            // multiplier of 2 shows the wild symbol; 1 shows the regular one.
            ToggleWildCardMode(SessionModel.LastLoginResponse.CardsIncomeMultiplier > 1 && BoardModel.IsOwnBoard);
        }

        private void OnPartyStarting()
        {
            _isInPartyMode = true;
            OnVideoAvailabilityChanged(VideoRewardAdapter.IsVideoAvailable);
        }

        private void OnPartyEnded()
        {
            _isInPartyMode = false;
            OnVideoAvailabilityChanged(VideoRewardAdapter.IsVideoAvailable);
        }

        private void RepositionCardDeck(SO_LayoutConnections layoutConfig)
        {
            // Any missing link in the layout chain puts the deck at the world origin, turned 180
            // degrees around Y, instead of at the card pile anchor.
            if (layoutConfig == null || layoutConfig.Layout == null || layoutConfig.Layout.Anchors == null || layoutConfig.Layout.Anchors.CardPile == null)
            {
                transform.position = Vector3.zero;
                transform.rotation = Quaternion.Euler(0, 180, 0);

                return;
            }

            var anchorLocation = layoutConfig.Layout.Anchors.CardPile;
            transform.position = anchorLocation.position;
            transform.rotation = anchorLocation.rotation;
        }

        private void OnNewTheme(IPromise<IBoardSkinData> newThemePromise)
        {
            // The bunny is reskinned only once the theme promise resolves.
            newThemePromise.Then(MediatedView.SkinBunny);
        }

        private void OnWorldObjectClick(RaycastHit hit)
        {
            // Only hits on this mediator's own view count; hits on objects without a CardDeckView,
            // or on another deck view, are ignored.
            var view = hit.transform.GetComponent<CardDeckView>();

            if (view == MediatedView)
            {
                OnViewClicked();
            }
        }

        private void UpdateRecalculateLowOnRolls()
        {
            // Nothing is sent to the view until the resource model is initialized.
            if (!ResourcesModel.IsInitialized)
            {
                return;
            }

            // Energy at or below the configured threshold counts as low. With a threshold of 3,
            // energy 3 is low and 4 is not.
            var lowOnRolls = ResourcesModel.Energy <= _videoRewardConfiguration.ExtraNudgeRollThreshold;
            // The view is told only when the value changes, so the per-frame poll does not call it
            // every frame.
            var lowOnRollsChanged = !_lastLowOnRolls.HasValue || _lastLowOnRolls.Value != lowOnRolls;
            if (lowOnRollsChanged)
            {
                MediatedView.SetLowOnRolls(lowOnRolls);
                _lastLowOnRolls = lowOnRolls;
            }
        }

        /// <summary>
        /// Unity calls this each frame while the component is enabled, which drives the
        /// low-on-rolls poll.
        /// </summary>
        private void Update()
        {
            UpdateRecalculateLowOnRolls();
        }

        private void ToggleWildCardMode(bool freeCardsAvailable)
        {
            MediatedView.ToggleWildCardMode(freeCardsAvailable);
        }
    }
}
