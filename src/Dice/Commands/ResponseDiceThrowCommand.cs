/*
 * Applies a regular dice-throw response from the server to the client models, then starts the
 * animated dice flow. Execute reads the injected ServerResponseDiceThrow and adjusts energy and
 * its refill timer. It then pushes each optional section of the response into the model or service
 * that owns it: news, vending machine boxes, king data, friend prizes and invites, bunnies, income
 * and the cop offer price. StartDiceFlowSignal is dispatched only after that. The energy read
 * before any change is handed to ReportAnalytics, which compares it with the energy the server
 * reports.
 */
using System;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Analytics.Events.Data;
using BoardKings.Board.Signals;
using BoardKings.Building.Signals;
using BoardKings.Cards.Context;
using BoardKings.Dice.Communication;
using BoardKings.Dice.Signals;
using BoardKings.Economy;
using BoardKings.Game.Communication;
using BoardKings.Game.Signals;
using BoardKings.Gatcha;
using BoardKings.GUI;
using BoardKings.GUI.News.Signals;
using BoardKings.Inventory.Signals;
using BoardKings.LoginSettings;
using BoardKings.Mingleboard.Signals;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Police;
using BoardKings.Population;
using BoardKings.Quests;
using BoardKings.Quests.Signals;
using BoardKings.Scripts.Utils;
using BoardKings.Steal;
using BoardKings.Steal.Signals;
using BK.FriendConnector;
using MideRel.Extensions;
using strange.extensions.command.impl;
using UnityEngine;

namespace BoardKings.Dice.Commands
{
    public class ResponseDiceThrowCommand : Command
    {
        #region Injected

        [Inject]
        public ILoginSettingsModel LoginSettingsModel { get; private set; }

        [Inject]
        public IPlayerModel PlayerModel { get; set;}

        [Inject]
        public IResourcesModel ResourcesModel { get; set; }
        
        [Inject]
        public IKingStealModel KingStealModel { get; private set; }
        
        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }
        
        [Inject]
        public IVendingMachineModel VendingMachineModel { get; private set; }

        [Inject]
        public IPopulationService PopulationService { get; private set; }

        [Inject]
        public IFriendshipPrizeService FriendshipPrizeService { get; private set; }

        [Inject]
        public IFriendsManagementService FriendsManagementService { get; private set; }
        
        [Inject]
        public CardContext CardContext { get; private set; }

        /// <summary>
        /// INJECTED in <see cref="BKContext.mapInjections"/>
        /// </summary>
        [Inject]
        public StartDiceFlowSignal StartDiceFlowSignal { get; private set; }

        /// <summary>
        /// INJECTED in <see cref="BKContext.mapInjections"/> from <see cref="PlayerTurnController"/>
        /// </summary>
        [Inject]
        public ServerResponseDiceThrow ParamServerResponseDiceThrow { get; set; }

        [Inject]
        public LoadNewsSignal LoadNewsSignal { get; set; }
				[Inject]
				public FixPiggySignal FixPiggySignal {get; set;}
        
        [Inject]
        public ILocalPlayerPoliceModel PoliceModel { get; private set; }
        
        [Inject]
        public Services.IMultiplierService MultiplierService { get; private set; }
        
        #endregion

        public override void Execute()
        {
            // Read before SetEnergy below, because both the full-energy check and ReportAnalytics
            // need the energy as it was before this throw.
            var oldPlayerEnergy = ResourcesModel.Energy;
            // True only when energy sat at FinalMaxEnergy and the move was Regular. For example,
            // max 50, energy 50 and a regular move means energy is about to drop below max, so the
            // refill timer base is restarted from now.
            bool wasEnergyFullAndMovedBecauseOfIt = (oldPlayerEnergy == PlayerModel.FinalMaxEnergy &&
                                                     ParamServerResponseDiceThrow.PlayerMoveType == PlayerMoveType.Regular);
            if (wasEnergyFullAndMovedBecauseOfIt)
            {
                PlayerModel.EnergyTimer.ResetBase(DateTime.UtcNow);
            }
            
            if (ParamServerResponseDiceThrow.PlayerMoveType == PlayerMoveType.Regular)
            {
                // Energy is spent only on regular moves and is clamped at zero. For example,
                // energy 3 with EnergyUsed 5 gives 0, not -2.
                ResourcesModel.SetEnergy(Mathf.Max(ResourcesModel.Energy - ParamServerResponseDiceThrow.EnergyUsed, 0), false);
            }

            // Optional sections are applied only when the server sent them. A null or empty value
            // is skipped, so the current state of that model stays as it was.
            if (ParamServerResponseDiceThrow.News.IsNullOrEmpty() == false)
            {
                LoadNewsSignal.Dispatch(ParamServerResponseDiceThrow.News, false);
            }

            if (ParamServerResponseDiceThrow.VendingMachineBoxes.IsNullOrEmpty() == false)
            {
                VendingMachineModel.HandleLandedOnMachine(ParamServerResponseDiceThrow.VendingMachineBoxes, ParamServerResponseDiceThrow.TicksToNextVendingMachineRefresh , ParamServerResponseDiceThrow.IsFirstBoxPriceAllowed, ParamServerResponseDiceThrow.FirstBoxPrice, ParamServerResponseDiceThrow.VendingMachineId);
            }

            if (ParamServerResponseDiceThrow.CarrotKingPlayer != null)
            {
                KingStealModel.UpdateKing(ParamServerResponseDiceThrow.CarrotKingPlayer);
            }

            // Applied on every response, even when CarrotKingPlayer is null and the king itself is
            // left unchanged.
            KingStealModel.UpdateRollsToUnlock(ParamServerResponseDiceThrow.RollsToUnlockKing);
    
            // A go-to card is kept only while the current move comes from a card; any other throw
            // clears the leftover one.
            if (CardContext.ActiveGoToCard != null && !CardContext.IsCurrentMoveFromCard)
            {
                CardContext.ActiveGoToCard = null;
            }

            if (ParamServerResponseDiceThrow.ClaimableFriendsPrizes != null)
            {
                FriendshipPrizeService.UpdateClaimablePrizeData(ParamServerResponseDiceThrow.ClaimableFriendsPrizes);
            }
            
            if (ParamServerResponseDiceThrow.FriendRequests != null)
            {
                FriendsManagementService.UpdateInvites(ParamServerResponseDiceThrow.FriendRequests);
            }

            if (ParamServerResponseDiceThrow.NumberOfNewBunnies != null)
            {
                // NumberOfNewBunnies is added to the current count rather than replacing it. For
                // example, 12 bunnies plus 3 new gives 15.
                PopulationService.NumberOfBunnies += ParamServerResponseDiceThrow.NumberOfNewBunnies.Value;
            }

            UpdateBoardIncome(ParamServerResponseDiceThrow);

            // The server's resource snapshot is passed to continuous updating only for moves that
            // did not come from a card.
            if (!CardContext.IsCurrentMoveFromCard)
            {
                ResourcesModel.StartUpdatingResourcesContinuously(ParamServerResponseDiceThrow.CurrentResources);
            }

           
            // Dispatched after every model above has been updated, so the dice flow starts from
            // the state this response describes.
            StartDiceFlowSignal.Dispatch(ParamServerResponseDiceThrow);

            // A null CopOfferPrice leaves the previously stored price in place.
            if(ParamServerResponseDiceThrow.CopOfferPrice != null)
                PoliceModel.PoliceRefreshOfferPrice = ParamServerResponseDiceThrow.CopOfferPrice.Value;
		
            FixPiggySignal.Dispatch();
            
            // Passes the energy read at the top of Execute, not the value after SetEnergy.
            ReportAnalytics(oldPlayerEnergy);
        }

        /// <summary>
        /// Passes the nullable round income and max round income straight to the resources model.
        /// </summary>
        private void UpdateBoardIncome(ServerResponseDiceThrow paramServerResponseDiceThrow)
        {
            ResourcesModel.UpdateIncome(paramServerResponseDiceThrow.RoundIncome, paramServerResponseDiceThrow.MaxRoundIncome);
        }

        /// <summary>
        /// Measures energy against CurrentResources.Energy from the response, not the local value.
        /// For example, previous 1 and current 0 sends an out-of-rolls event (outside the
        /// tutorial), records 1 roll used and one throw. If energy did not drop, nothing is
        /// recorded for rolls or throws.
        /// </summary>
        public void ReportAnalytics(int previousPlayerEnergy)
        {
            if (ParamServerResponseDiceThrow.IsDouble())
            {
                // Double rolls are counted per the multiplier active at the moment of reporting.
                BKAnalyticsManager.SessionStatistics.AddDoubleRollsByMultiplier(MultiplierService.CurrentMultiplier.Multiplier);
            }

            var currentPlayerEnergy = ParamServerResponseDiceThrow.CurrentResources.Energy;
            var emptyEnergyReached = previousPlayerEnergy > 0 && currentPlayerEnergy == 0;

            if (emptyEnergyReached && !PlayerModel.IsOnTutorial)
            {
                var bKAnalyticsEventOutOfRolls = new BKAnalyticsEventOutOfRolls();
                BKAnalyticsManager.SendSessionEvent(bKAnalyticsEventOutOfRolls);
            }

            var energyUsed = previousPlayerEnergy - currentPlayerEnergy;
            if (energyUsed > 0)
            {
                BKAnalyticsManager.SessionStatistics.AddRollsUsed(energyUsed);
                BKAnalyticsManager.SessionStatistics.IncrementThrows();
            }

            var bKAnalyticsComplexPeopleUpdateEvent = new BKAnalyticsComplexPeopleUpdateEvent();
            // TotalRolls goes up by 1 on every response, whether or not any energy was used.
            bKAnalyticsComplexPeopleUpdateEvent.RegisterPersonData(PersonProperty.TotalRolls, 1, MixPanelPeopleActionType.add);
            BKAnalyticsManager.SendPeopleUpdate(bKAnalyticsComplexPeopleUpdateEvent);
        }
    }
}
