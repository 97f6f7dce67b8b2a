/*
 * Runs the dice flow on the player's own board, filling the base command's show, move and landing
 * steps from the server's throw response and then handing off to any card the landing produced.
 * FlowStarted updates the landing quest before any animation. For diceless moves ShowDice resolves
 * the show promise directly, with no dice animation. After the move the new board index and
 * received jail fines go into the player model. FlowEnded releases the command, then starts the
 * card flow, activates a skipped card, or finishes the landing at once when there is no card.
 */
using BoardKings.Analytics;
using BoardKings.Building;
using BoardKings.Cards.Signals;
using BoardKings.Cards;
using BoardKings.Dice.Communication;
using BoardKings.Dice.Signals;
using BoardKings.Economy;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Quests;
using strange.extensions.promise.impl;
using BoardKings.Analytics.Events;
using BoardKings.Services;
using BoardKings.Types;
using BoardKings.Board;

namespace BoardKings.Dice.Commands
{
    /// <summary>
    /// Handles all the dice flow until activating card
    /// </summary>
    public class DiceFlowCommand : BaseDiceFlowCommand
    {
        #region Properties

        [Inject]
        public IBoardModel BoardModel { get; set; }

        [Inject]
        public IPlayerModel PlayerModel { get; private set; }
        
        [Inject]
        public IResourcesModel ResourcesModel { get; set; }

        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        [Inject]
        public ILandingQuestManager LandingQuestManager { get; private set; }

        [Inject]
        public PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }

        [Inject]
        public PlayerHardMovedSignal PlayerHardMovedSignal { get; private set; }

        [Inject]
        public ShowDiceThrowSignal ShowDiceThrowSignal { get; private set; }

        [Inject]
        public ActivateCardSignal ActivateCardSignal { get; private set; }

        [Inject]
        public MovePlayerSignal MovePlayerSignal { get; private set; }

        [Inject]
        public MovePlayerFinishedSignal MovePlayerFinishedSignal { get; private set; }

        [Inject]
        public DiceFlowEndedSignal DiceFlowEndedSignal { get; private set; }

        [Inject]
        public StartCardFlowSignal StartCardFlowSignal { get; set; }

        [Inject]
        public CardDismissedSignal CardDismissedSignal { get; set; }

        [Inject]
        public ServerResponseDiceThrow ParamServerResponseDiceThrow { get; private set; }
        #endregion

        #region Public Methods
        protected override void FlowStarted()
        {
            // Called from the base Execute before the dice are shown.
            LandingQuestManager.UpdateLandingQuest(ParamServerResponseDiceThrow.LandingQuest);
        }

        protected override void ShowDice()
        {
            // The base Execute has already chained MovePlayer to the show promise, so dispatching
            // it here starts the move without waiting for the animation threshold.
            if (ParamServerResponseDiceThrow.PlayerMoveType == PlayerMoveType.Diceless)
            {
                _showDicePromise.Dispatch();
            }
            else
            {
                ShowDiceThrowSignal.Dispatch(ParamServerResponseDiceThrow.DiceResults);
            }
        }

        protected override void MovePlayer()
        {
            MovePlayerSignal.Dispatch(ParamServerResponseDiceThrow, _movePlayerPromise);
        }

        protected override void OnPlayerFinishedMove()
        {
            // The model is updated first, so listeners of the finished signal read the new
            // position.
            ApplyResponseToPlayerModel();
            MovePlayerFinishedSignal.Dispatch(ParamServerResponseDiceThrow);
        }
        #endregion

        #region Private Methods
        private void ApplyResponseToPlayerModel()
        {
            // Set before PlayerHardMovedSignal, so its listeners see the new index.
            PlayerModel.CurrentOnBoardIndex = ParamServerResponseDiceThrow.NewPosition;
            PlayerHardMovedSignal.Dispatch();

            PlayerModel.JailFinesReceived = ParamServerResponseDiceThrow.AvailableJailFine;
            PlayerDataChangedSignal.Dispatch();
        }

        protected override void FlowEnded()
        {
            // The command is released before the card hand-off below.
            base.FlowEnded();
            if (ParamServerResponseDiceThrow.Card != null)
            {
                // Without a throw result the landing finishes when the card is dismissed; the
                // notify flag is true only when the card's gained resources are zero, e.g. a card
                // that grants nothing passes true.
                if (ParamServerResponseDiceThrow.Card.ThrowResult == null)
                {
                    var notifyResourceChange = ParamServerResponseDiceThrow.Card.GainedResources.IsZero;
                    CardDismissedSignal.AddOnce(
                        () =>
                        {
                            FinalLanding(notifyResourceChange);
                        });
                }

                // Skipped cards are activated directly, with no card flow and no analytics event.
                if (ParamServerResponseDiceThrow.Card.SkipCard)
                {
                    ActivateCardSignal.Dispatch(ParamServerResponseDiceThrow.Card);
                }
                else
                {
                    StartCardFlowSignal.Dispatch(ParamServerResponseDiceThrow);
                    ReportAnalyticsForCard();
                }
            }
            else
            {
                // With no card the landing completes at once and notifies the resource change.
                FinalLanding(true);
            }
        }

        private void FinalLanding(bool notify)
        {
            BKEventService.PublishEvent(BKEventType.Landed);
            DiceFlowEndedSignal.Dispatch(ParamServerResponseDiceThrow.DiceResults);
            // Continuous resource updating stops here, passing the notify flag chosen by the
            // caller.
            ResourcesModel.StopUpdatingResourcesContinuously(notify);
        }

        private void ReportAnalyticsForCard()
        {
            var cardLandedEvent = new BKAnalyticsEventCard(ParamServerResponseDiceThrow.Card);
            var tileData = BoardModel.GetAttachedBuilding(ParamServerResponseDiceThrow.NewPosition);
            // Reported as a card-tile landing when the attached building has no landmark id, and
            // as a landmark landing otherwise.
            cardLandedEvent.TriggerdBy = tileData.BuildingData.LandmarkId == null ? BKAnalyticsCardTriggerType.CardTileLand.ToString() : BKAnalyticsCardTriggerType.LandmarkLand.ToString();
            
            BKAnalyticsManager.SendSessionEvent(cardLandedEvent);
        }
        #endregion
    }
}
