/*
 * Base mediator that connects a trial leaderboard view to trial data and services. On registration
 * it subscribes to the view's show, enable and disable events, initializes the view from the
 * trial's visual configuration and fills the info section. Enabling the view registers a back
 * handler and marks the leaderboard as not fetched. A show request therefore displays the loading
 * indicator until a subclass calls TryShowLeaderboard. CreateLeaderboardItemsData turns the
 * service's prize tiers and leaderboard into a flat list of tier rows, each followed by its
 * players, and SetLeaderboardView hands that list to the view. Subclasses filter the list through
 * the two validity hooks.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Utils.GUI;
using BoardKings.Audio.SFX;
using BoardKings.Back;
using BoardKings.GUI.Trial.Tournament;
using BoardKings.Inventory;
using BoardKings.Player;
using BoardKings.Player.Profile;
using BoardKings.PlayerTrial;
using BoardKings.PlayerTrial.Data;
using BoardKings.Scriptables;
using BoardKings.Tournament.Data;
using BoardKings.Utils.Extensions;
using BoardKings.Utils.GUI;
using BoardKings.Utils.StrangeIOC;
using DG.Tweening;
using MideRel.Extensions;
using MideRel.Logs;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace BoardKings.GUI.Trial
{
    public abstract class BaseTrialLeaderboardMediator<TUIView> : BaseMediator<TUIView>
        where TUIView : BaseTrialLeaderboardView
    {
        [Inject]
        public IProfilePictureProvider ProfilePictureProvider { get; private set; }

        [Inject]
        public IInventoryModel InventoryModel { get; set; }

        [Inject]
        public IPlayerModel PlayerModel { get; private set; }

        [Inject]
        public ISFXManager SFXManager { get; private set; }

        [Inject]
        public CloseUIPanelSignal CloseUIPanelSignal { get; private set; }

        [Inject]
        public IBackManager BackManager { get; private set; }

        /// <summary>
        /// Reset to false on every enable and set to true only by TryShowLeaderboard;
        /// OnLeaderboardShowRequest reads it to choose the loading indicator state.
        /// </summary>
        protected bool _fetchedLeaderboard;

        public abstract IPlayerTrialService TrialService { get; }

        public abstract IPlayerTrialData TrialData { get; }
        protected abstract void SetLeaderboardData();
        protected abstract void OnBackPressed();

        public override void OnRegister()
        {
            base.OnRegister();

            MediatedView.OnLeaderboardShowRequest += OnLeaderboardShowRequest;

            MediatedView.OnViewEnabled += OnViewEnabled;
            MediatedView.OnViewDisabled += OnViewDisabled;

            // Must run before SetLeaderboardInfo. The view's Initialize writes the default info
            // and footnote texts that SetInfo may override, and it takes the snapshot of locked
            // action-list children that SetInfo uses.
            MediatedView.Initialize(TrialData.TrialVisualConfiguration);
            
            SetLeaderboardInfo();
        }

        public override void OnRemove()
        {
            // Removes exactly the handlers added in OnRegister, before the base removal.
            MediatedView.OnLeaderboardShowRequest -= OnLeaderboardShowRequest;

            MediatedView.OnViewEnabled -= OnViewEnabled;
            MediatedView.OnViewDisabled -= OnViewDisabled;

            base.OnRemove();
        }

        protected virtual void OnViewEnabled()
        {
            // While the view is enabled, back presses go to the subclass's OnBackPressed;
            // OnViewDisabled removes the registration.
            BackManager.RegisterBack(MediatedView, OnBackPressed, false);
            _fetchedLeaderboard = false;
        }

        protected virtual void OnViewDisabled()
        {
            BackManager.UnregisterBack(MediatedView);
        }

        protected virtual void OnLeaderboardShowRequest()
        {
            // On the first show after enabling, _fetchedLeaderboard is false, so the indicator
            // turns on; after TryShowLeaderboard it is true, and later shows keep the indicator
            // off.
            var showIndicator = !_fetchedLeaderboard;
            MediatedView.SetLoadingIndicator(showIndicator);
        }
        
        protected virtual void SetLeaderboardInfo()
        {
            MediatedView.SetInfo(TrialData);
        }

        protected virtual List<TournamentLeaderboardItemData> CreateLeaderboardItemsData()
        {
            var itemsData = new List<TournamentLeaderboardItemData>();

            // Counts only tiers that pass IsLeaderboardTierValidForAddition, because skipped tiers
            // never reach the increment. With tiers A, B and C where B is rejected, A gets 0 and C
            // gets 1.
            var tierIndex = 0;

            foreach (var leaderboardTierData in TrialService.Prizes)
            {
                if (!IsLeaderboardTierValidForAddition(leaderboardTierData))
                {
                    continue;
                }

                var tierItem = new TournamentLeaderboardItemData()
                {
                    ItemType = TournamentLeaderboardItemType.Tier, TierData = leaderboardTierData,
                    TierIndex = tierIndex
                };

                SetThemeData(tierItem);

                itemsData.Add(tierItem);

                // Players come from the full leaderboard filtered per tier, so a player whose
                // position the service matches to several tiers is listed under each of them.
                var playersInTier = GetPlayersInTier(leaderboardTierData);

                foreach (var leaderboardPlayer in playersInTier)
                {
                    // IsCurrentPlayer compares public IDs, and the view scrolls to the first row
                    // that has it set.
                    var leaderboardItem = new TournamentLeaderboardItemData()
                    {
                        ItemType = TournamentLeaderboardItemType.Player, PlayerData = leaderboardPlayer,
                        IsCurrentPlayer = PlayerModel.PublicPlayerId == leaderboardPlayer.PublicPlayerId
                    };

                    // Rows are built for every player but added only when the subclass hook
                    // accepts them. A tier whose players are all rejected still shows its header
                    // row.
                    if (IsLeaderboardItemValidForAddition(leaderboardPlayer, leaderboardTierData))
                    {
                        itemsData.Add(leaderboardItem);
                    }
                }

                tierIndex++;
            }

            return itemsData;
        }

        protected virtual bool IsLeaderboardTierValidForAddition(
            LeaderboardPositionPrize<GiftingValuablesType> tierData)
        {
            return true;
        }

        protected virtual bool IsLeaderboardItemValidForAddition(LeaderboardPlayer leaderboardPlayer,
            LeaderboardPositionPrize<GiftingValuablesType> tierData)
        {
            return true;
        }

        protected virtual void DisplayView()
        {
            SetLeaderboardData();
        }

        protected virtual void TryShowLeaderboard()
        {
            _fetchedLeaderboard = true;
            MediatedView.SetLoadingIndicator(false);
            MediatedView.SetLeaderboardOnCurrentPlayer();
        }

        protected virtual void SetLeaderboardView(List<TournamentLeaderboardItemData> itemsData = null)
        {
            // A null or empty list is replaced with a freshly built one, so passing an empty list
            // never clears the leaderboard through this method.
            if (itemsData.IsNullOrEmpty())
            {
                itemsData = CreateLeaderboardItemsData();
            }

            MediatedView.SetLeaderboard(itemsData, ProfilePictureProvider, TrialService, TrialData);
        }


        protected List<LeaderboardPlayer> GetPlayersInTier(LeaderboardPositionPrize<GiftingValuablesType> tierData)
        {
            // Scans the whole leaderboard once for each tier and keeps the leaderboard's order.
            return TrialService.Leaderboard.Where(player => (TrialService.IsPlayerInTier(player.Position, tierData)))
                .ToList();
        }

        protected void SetThemeData(TournamentLeaderboardItemData tierItem)
        {
            // ThemeName gets a value only when the service has a prize theme ID and the tier's
            // gift list is non-null and holds a Theme gift. An empty gift list makes All return
            // true, so that tier also gets null.
            var containsTheme = TrialService.PrizeThemeId.HasValue;

            var valuableAmount = tierItem.TierData.GiftValuablesAmount;

            if (!containsTheme)
            {
                tierItem.ThemeName = null;
                return;
            }

            if (valuableAmount == null)
            {
                tierItem.ThemeName = null;
                return;
            }

            if (valuableAmount.All(gift => gift.Valuable != GiftingValuablesType.Theme))
            {
                tierItem.ThemeName = null;
                return;
            }

            // All qualifying tiers use the service's single prize theme ID, so they all get the
            // same theme name.
            var themeId = TrialService.PrizeThemeId.Value;

            var themeData = InventoryModel.InventoryData.GetThemeData(themeId);

            tierItem.ThemeName = themeData.ThemeName;
        }

        protected void UpdateActiveTournamentTimer()
        {
            // Pushes the service's remaining time to the view once, so the label changes only when
            // a caller invokes this again.
            MediatedView.SetEndEventTimer(TrialService.TimeToEnd);
        }
    }
}
