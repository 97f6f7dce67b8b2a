/*
 * Runs the challenge win-or-lose popup on top of the shared trial prize-collect base. Opening
 * activates the popup, loads the leaderboard, finds the local player's row and the prize for its
 * position, and lets the back button trigger a collect. Collecting asks the challenge service for
 * the prize. A non-null result is reported and shown with prize effects before the popup closes, a
 * null result just closes it, and a failure closes it and raises a critical error popup.
 * _isWinPopup carries the win state from the leaderboard setup to the collect step.
 */
using BoardKings.Challenge;
using BoardKings.Challenge.Data;
using BoardKings.GUI;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.Trial;
using BoardKings.Player;
using MideRel.Extensions;
using RSG;
using BoardKings.Utils;
using BoardKings.Utils.GUI;
using strange.extensions.mediation.impl;
    using JetBrains.Annotations;
    using Utils.GUI;

    namespace BoardKings.GUI.Challenge
{
    public class ChallengePrizeCollectMediator : BaseTrialPrizeCollectMediator
    {
        /// <summary>
        /// Set by SetUpPrizeView; if a collect returns a prize while this is false, the view is
        /// rebuilt as a win before the effects play.
        /// </summary>
        private bool _isWinPopup;

        [UsedImplicitly]
        [Inject] public ChallengePrizeCollectView ChallengePrizeMediatedView { get; private set; }
        [Inject] public IChallengeService ChallengeService { get; private set; }
        [Inject] public ICanvasScreenManager CanvasScreenManager { get; private set; }
        [Inject] public UIPanelOpenedSignal UIPanelOpenedSignal { get; private set; }
        [Inject] public UIPanelClosedSignal UIPanelClosedSignal { get; private set; }

        public override BaseTrialPrizeCollectView PrizeCollectMediatedView
        {
            get { return ChallengePrizeMediatedView; }
        }

        public override void OnRegister()
        {
            // Base registration runs first, before this class adds its listeners and configures
            // the view.
            base.OnRegister();

            ChallengePrizeMediatedView.OnOpenRequestedSignal.AddListener(OnOpenRequested);
            ChallengePrizeMediatedView.OnCloseRequestedSignal.AddListener(OnCloseRequested);
            ChallengePrizeMediatedView.CollectPrizeSignal.AddListener(OnCollectPrizeRequested);

            // Visuals come from the challenge service's trial configuration, and the layout is
            // then fitted to the screen.
            ChallengePrizeMediatedView.Initialize(ChallengeService.TrialVisualConfiguration);
            ChallengePrizeMediatedView.AdjustUIToScreenSize(CanvasScreenManager);
        }

        public override void OnRemove()
        {
            ChallengePrizeMediatedView.OnOpenRequestedSignal.RemoveListener(OnOpenRequested);
            ChallengePrizeMediatedView.OnCloseRequestedSignal.RemoveListener(OnCloseRequested);
            ChallengePrizeMediatedView.CollectPrizeSignal.RemoveListener(OnCollectPrizeRequested);

            base.OnRemove();
        }

        private void OnCollectPrizeRequested()
        {
            SFXManager.Play("TapClick");
            ChallengeService.CollectTrialPrize()
                .Then(result =>
                {
                    if (result != null)
                    {
                        if (!_isWinPopup)
                        {
                            _isWinPopup = true;

                            // The lookup is skipped when the leaderboard is null or empty;
                            // SetUpView then returns early with a null player and leaves the view
                            // as it was.
                            var currentPlayerLeaderboardPlayer = ChallengeService.Leaderboard.IsNullOrEmpty()
                                ? null
                                : ChallengeService.GetLeaderboardPlayerById(PlayerModel.PublicPlayerId);

                            ChallengePrizeMediatedView.SetUpView(currentPlayerLeaderboardPlayer, result, ProfilePictureProvider);
                        }

                        // A challenge with no running type is reported as a tournament.
                        ReportPrizeCollect(ChallengeService, ChallengeService.RunningChallengeType ?? TrialTypes.Tournament);
                        // The popup closes only after the prize effects promise resolves.
                        SpawnMultiplePrizeFX(result).Then(() => ClosePopup());
                    }
                    else
                    {
                        ClosePopup();
                    }
                })
                .Catch(ex =>
                {
                    ClosePopup();
                    // A rejected collect closes the popup and raises a critical error popup in its
                    // place.
                    ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.SomethingWrong, null, PopupPriorityType.Critical));
                });
        }

        private void OnOpenRequested()
        {
            gameObject.SafeSetActive(true);

            SetUpPrizeView();

            // The back button triggers a collect rather than a plain close.
            BackManager.RegisterBack(ChallengePrizeMediatedView, OnCollectPrizeRequested, true);

            UIPanelOpenedSignal.Dispatch(UIPanelType.ChallengeWinLosePopup);
        }

        private void SetUpPrizeView()
        {
            // The indicator stays on until the leaderboard request resolves.
            ChallengePrizeMediatedView.SetLoadingIndicator(true);
            ChallengeService
                .GetLeaderboard(true)
                .Then(() =>
                {
                    ChallengePrizeMediatedView.SetLoadingIndicator(false);

                    var currentPlayerLeaderboardPlayer = ChallengeService.Leaderboard.IsNullOrEmpty()
                        ? null
                        : ChallengeService.GetLeaderboardPlayerById(PlayerModel.PublicPlayerId);

                    // No row for the player means no prize; a row maps its position to a service
                    // prize, which then goes through GetPrizeByPosition.
                    var trialPrize = currentPlayerLeaderboardPlayer != null
                        ? GetPrizeByPosition(ChallengeService.GetPrizeByPosition(currentPlayerLeaderboardPlayer.Position))
                        : null;

                    // The popup is a win exactly when a prize was found for the player's position.
                    _isWinPopup = trialPrize != null;

                    ChallengePrizeMediatedView.SetUpView(currentPlayerLeaderboardPlayer, trialPrize, ProfilePictureProvider);
                });
        }

        private void OnCloseRequested()
        {
            ClosePopup();
        }

        /// <summary>
        /// Shared by close requests, completed collects and failures; it plays the close sound,
        /// deactivates the view and reports the panel closed.
        /// </summary>
        private void ClosePopup()
        {
            SFXManager.Play("ClosePopup");
            ChallengePrizeMediatedView.gameObject.SafeSetActive(false);
            UIPanelClosedSignal.Dispatch(UIPanelType.ChallengeWinLosePopup);
        }
    }
}
