/*
 * Applies the effect of a drawn card, passed in as CardData. RetainedExecute routes by card type.
 * Resource cards update the resource model and show the gain on screen. Cop cards move a regular
 * cop to a path tile. Movement cards send the card's dice result back into the throw flow. It
 * writes CardContext so later steps can tell a card-driven move from a roll, and Release is called
 * before any delayed indication fires.
 */
using System;
using BoardKings.Board;
using BoardKings.Cards.Context;
using BoardKings.Dice.Communication;
using BoardKings.Dice.Signals;
using BoardKings.Economy;
using BoardKings.GUI.ResourceChangeIndicator.Signals;
using BoardKings.GUI.Signals;
using BoardKings.Logs;
using BoardKings.Player;
using BoardKings.Police;
using BoardKings.Police.Signals;
using BoardKings.ResourcesIndication;
using BoardKings.Utils.DelayDispatch;
using BoardKings.Utils.StrangeIOC;
using UnityEngine;

namespace BoardKings.Cards.Commands
{
    public class ActivateCardCommand : ParameterSendingCommand
    {
        private const string LOGGER_PREFIX = "ActivateCardCommand";

        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }

        [Inject]
        public IPlayerModel PlayerModel { get; private set; }

        [Inject]
        public IResourcesModel ResourcesModel { get; set; }

        [Inject]
        public IBoardModel BoardModel { get; private set; }

        [Inject]
        public IResourcesIndicationServiceUpdator ResourcesIndicationService { get; private set; }

        [Inject]
        public GameCamera.IGameCameraService GameCameraService { get; set; }

        [Inject]
        public IDelayedDispatcher DelayedDispatcher { get; private set; }

        [Inject]
        public CardContext CardContext { get; private set; }

        [Inject]
        public ResponseDiceThrowSignal ResponseDiceThrowSignal { get; private set; }
        
        [Inject]
        public DispatchPoliceToTileSignal DispatchPoliceToTileSignal { get; private set; }

        [Inject]
        public CardData ParamCardData { get; private set; }
        
        /// <summary>
        /// Timing of the two-step bundle indication. The first indication comes 0.75 after
        /// activation, the second 1.5 later (2.25), and the visual resource change 2.25 after that
        /// (4.5).
        /// </summary>
        private const float A_TO_B_INTER_TIME = 1.5f;
        private const float A_TO_B_DELAY_TIME = 0.75f;
        private const float A_TO_B_END_DELAY_TIME = 2.25f;
        
        // ------------------------------------------------------------
        public override void RetainedExecute()
        {
            var logger = BKLoggingService.GetLogger(LOGGER_PREFIX);
            
            var cardType = ParamCardData.Type;
            // Every branch, including an unknown type, reaches Release below straight away; it
            // does not wait for delays scheduled by the resource branch.
            switch (cardType)
            {
                case CardType.Keys:
                case CardType.Energy:
                case CardType.Premium:
                case CardType.JackpotBundle:
                case CardType.UniqueBundle:
                    HandleResourceCard();
                    break;

                case CardType.Cop:
                    // Cop cards only move a regular cop to the path tile index the card carries;
                    // no resources or dice result are used.
                    DispatchPoliceToTileSignal.Dispatch(new DispatchPoliceToTileSignalContext { PathTileIndex = ParamCardData.NewCopPosition, CopType = CopType.RegularCop});
                    break;

                case CardType.ThrowDice:
                case CardType.Gatcha:
                case CardType.MoveToGo:
                case CardType.MoveToAirPort:
                case CardType.MoveToPolice:
                case CardType.MoveToSteal:
                case CardType.MoveToOccupied:
                case CardType.RainingDice:
                case CardType.MoveToPiggy:
                    HandleMovementCard(cardType);
                    break;

                // An unknown type has no effect beyond the error log.
                default:
                    logger.Log("Unknown card type, cannot activate: " + cardType, MideRel.Logs.LogLevelType.Error);
                    break;
            }

            Release();
        }
        
        
        // ------------------------------------------------------------
        private void HandleMovementCard(CardType cardType)
        {
            // Reuses the throw result stored on the card and dispatches it as the dice throw
            // response, so the normal movement flow runs with it.
            var throwResult = ParamCardData.ThrowResult;

            // ThrowDice and RainingDice keep a Regular move; every other movement card is Diceless
            // and becomes ActiveGoToCard. For example, MoveToAirPort gives Diceless, while
            // ThrowDice gives Regular and leaves ActiveGoToCard as it was.
            var moveAccordingToCard = cardType != CardType.ThrowDice &&
                                      cardType != CardType.RainingDice;

            throwResult.PlayerMoveType = moveAccordingToCard
                ? PlayerMoveType.Diceless
                : PlayerMoveType.Regular;

            // Set before the dispatch so listeners of the throw response already see the move as
            // card-driven.
            CardContext.IsCurrentMoveFromCard = true;
            if (moveAccordingToCard)
                CardContext.ActiveGoToCard = ParamCardData;

            GameCameraService.SetUserInteractionEnabled.Dispatch(true);
                
            BKLoggingService.Log("Dispatch new throw /movetype=" + throwResult.PlayerMoveType);
            ResponseDiceThrowSignal.Dispatch(throwResult);
        }
        
        // ------------------------------------------------------------
        private void HandleResourceCard()
        {
            // The resource model changes at once, while on-screen totals change separately through
            // ModifyResourcesVisualy, either at once or after the two-step delay.
            ResourcesModel.UpdateResourceModel(ParamCardData.GainedResources);
            var playerWorldPosition = BoardModel.GetPathTile(PlayerModel.CurrentOnBoardIndex).Position;

            var hasAll = ParamCardData.GainedResources.HasAllResources;
            var newResources = ParamCardData.GainedResources;
            // Gains holding every resource type use the delayed two-step indication, starting at
            // the tile the player stands on.
            if (hasAll)
            {
                DelayedDispatcher.Dispatch(() => { IndicateCardResourcesTwoStep(newResources, playerWorldPosition); }, A_TO_B_DELAY_TIME);
            }
            else
            {
                // Only gains without keys animate to the UI. An Energy card with zero keys
                // animates; a Keys card with a positive amount does not.
                var shouldAnimate = ParamCardData.GainedResources.Keys == 0;
                IndicateCardResourcesImmediate(newResources, playerWorldPosition, shouldAnimate);
            }
        }


        // ------------------------------------------------------------
        private void IndicateCardResourcesTwoStep(global::BoardKings.Economy.BKResource resource, Vector3 position)
        {
            // The IndicateResources call after this dispatch runs synchronously, so the gain first
            // shows without animating to the UI. Later it indicates again with ShowIndication
            // false, and last the visual totals update.
            DelayedDispatcher.Dispatch(() =>
            {
                DelayedDispatcher.Dispatch(() =>
                {
                    ResourcesModel.ModifyResourcesVisualy(resource);
                }, A_TO_B_END_DELAY_TIME);
                ResourcesIndicationService.IndicateResources(resource, new ResourceIndicationContext {WorldPosition = position, ShowIndication = false});
            }, A_TO_B_INTER_TIME);
            ResourcesIndicationService.IndicateResources(resource, new ResourceIndicationContext{WorldPosition = position, AnimateToUI = false});
        }


        // ------------------------------------------------------------
        private void IndicateCardResourcesImmediate(global::BoardKings.Economy.BKResource resource, Vector3 position, bool shouldAnimate)
        {
            // Visual totals change in the same call as the indication, with no delay.
            ResourcesModel.ModifyResourcesVisualy(resource);
            ResourcesIndicationService.IndicateResources(resource, new ResourceIndicationContext {WorldPosition = position, AnimateToUI = shouldAnimate});
        }
    }
}
