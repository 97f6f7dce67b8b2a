/*
 * Handles the two ways out of jail: paying the fine to stay on the current tile, or going home.
 * Both send a jail action choice through the game server mediator and only change local state
 * after the server answers: they clear the jail flag, update resources, dispatch player data and
 * unjail signals, and report analytics. Going home also waits on the delayed dispatcher between
 * the server answer and applying the new position, quests and board. Analytics are sent only while
 * the analytics manager reports a travel in progress.
 */
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Board;
using BoardKings.Building;
using BoardKings.Economy;
using BoardKings.Game;
using BoardKings.Game.Communication;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.ResourceChangeIndicator.Signals;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Police;
using BoardKings.Quests;
using BoardKings.ResourcesIndication;
using BoardKings.Utils.DelayDispatch;
using UnityEngine;
using strange.extensions.injector.api;
using BoardKings.Layouts;
using strange.extensions.signal.impl;
using RSG;
using BoardKings.Game.Configuration;
using BoardKings.Game.Session;
using System;
using System.Linq;
using BoardKings.Logs;
using MideRel.Logs;
using Police.Communication;

namespace BoardKings.Jail
{
	public class JailService : IJailService
	{
		/// <summary>
		/// Scale of the floating fine indicator that PayFine shows at the player's tile.
		/// </summary>
		private const float JAIL_FINE_INDICATOR_SCALE = 2f;
		/// <summary>
		/// Delay passed to DelayedPromise in GoHome before the server response is applied to the
		/// models.
		/// </summary>
		private const float JAIL_FINE_INDICATOR_DELAY = 1f;

		#region Dependencies

		[Inject] public IQuestModel QuestModel { get; private set; }
		[Inject] public IGameServerMediatorService GameServerMediatorService { get; private set; }
		[Inject] public IBoardModel BoardModel { get; private set; }
		[Inject] public IBKAnalyticsManager BKAnalyticsManager { get; private set; }
		[Inject] public IPlayerModel PlayerModel { get; private set; }
		[Inject] public IResourcesModel ResourcesModel { get; set; }
		[Inject] public IResourcesIndicationServiceUpdator ResourcesIndicationService { get; private set; }
		[Inject] public IDelayedDispatcher DelayedDispatcher { get; private set; }
		[Inject] public PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }
		[Inject] public UnJailPlayerToHomeSignal UnJailPlayerToHomeSignal { get; private set; }
		[Inject] public IBKLoggingService BKLoggingService { get; private set; }
		[Inject] public ISessionModel SessionModel { get; private set; }
		[Inject] public ILayoutQuestServiceUpdator LayoutQuestServiceUpdator { get; private set; }
		[Inject] public ShowPopupSignal ShowPopupSignal { get; private set; }
		[Inject] public UnJailPlayerAndStaySignal UnJailPlayerAndStaySignal { get; private set; }
		[Inject] public ChooseJailActionResponseReceivedSignal ChooseJailActionResponseReceivedSignal { get; private set; }
		#endregion

		#region IJailService

		/// <summary>
		/// The affordability check is client-side. When it fails, no server call is made: the
		/// out-of-gems popup is shown at critical priority and a resolved promise is returned, so
		/// callers cannot tell the two outcomes apart by the promise alone.
		/// </summary>
		public IPromise PayFine()
		{
			if (ResourcesModel.CanPlayerAffordResource(PlayerModel.JailFine))
			{
				return GameServerMediatorService
					.RequestChooseJailAction(JailActionType.Continue)
					.Then(response =>
					{
						// The indicator is placed at the tile the player currently stands on;
						// PayFine does not change the position.
						var fineIndicationPosition = BoardModel.GetPathTile(PlayerModel.CurrentOnBoardIndex).Position;
						var context = new ResourceIndicationContext
						{
							WorldPosition = fineIndicationPosition,
							AnimateToUI = false,
							Scale = JAIL_FINE_INDICATOR_SCALE
						};
						// The fine is negated so the indicator shows a loss, and AnimateToUI is
						// false so it stays in world space.
						ResourcesIndicationService.IndicateResources(PlayerModel.JailFine * -1, context);
						// Resources are replaced with the server's totals instead of subtracting
						// the fine locally.
						ResourcesModel.SetPlayerResources(response.CurrentResources);
						// Analytics run while the board index still points at the jail tile, which
						// is where the reported cop type is read from.
						ReportJailAnalytics(finePayed: true);
						PlayerModel.IsInJail = false;
						PlayerDataChangedSignal.Dispatch();
						UnJailPlayerAndStaySignal.Dispatch();
						// The response signal is dispatched last, after the models are updated and
						// the unjail signal has gone out.
						ChooseJailActionResponseReceivedSignal.Dispatch(JailActionType.Continue, response);

						return Promise.Resolved();
					});
			}
			ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.OutOfGems, null, PopupPriorityType.Critical));
			return Promise.Resolved();
		}

		public IPromise GoHome()
		{
			return GameServerMediatorService
				.RequestChooseJailAction(JailActionType.GoHome)
				.Then(response =>
				{
					ReportJailAnalytics(finePayed: false);
					PlayerModel.IsInJail = false;
					// The response is passed through the delay so the next step receives it
					// unchanged.
					var miniMapDelay = DelayedDispatcher.DelayedPromise(JAIL_FINE_INDICATOR_DELAY, response);
					return miniMapDelay;
				})
				.Then((response) =>
				{
					ResourcesModel.SetPlayerResources(response.CurrentResources);

					// A missing position from the server puts the player on tile 0.
					PlayerModel.CurrentOnBoardIndex = response.NewPosition ?? 0;

					// The server's quest list is used when present; otherwise a copy of the
					// current building upgrade data is passed on.
					var quests = response.QuestList ?? QuestModel.CopyBuildingUpgradeData().ToList();

					PlayerModel.IsInJail = false;
					PlayerDataChangedSignal.Dispatch();
					LayoutQuestServiceUpdator.SetQuestItems(response.LocalQuestItemTiles, true);
					UnJailPlayerToHomeSignal.Dispatch(response.PlayerBoardData, quests);

					ChooseJailActionResponseReceivedSignal.Dispatch(JailActionType.GoHome, response);

					return Promise.Resolved();
				})
				.Catch(exception =>
					{
						BKLoggingService.Log("Jail go home faild with exception:" + exception, LogLevelType.Exception);
					}
				);
		}

		private void ReportJailAnalytics(bool finePayed)
		{
			// Outside a travel, nothing is reported for either jail action.
			if (BKAnalyticsManager.IsInTravel)
			{
				// The cop type comes from the tile the player is jailed on, falling back to a
				// regular cop when the tile has none.
				var playerCurrentCopType = BoardModel.PathTiles[PlayerModel.CurrentOnBoardIndex].PathTile.CopType ?? CopType.RegularCop;
				var jailedEvent = new BKAnalyticsEventJailed(SessionModel.TravelNumber, PlayerModel.CurrentOnBoardIndex, finePayed, PlayerModel.JailFine.PremiumCurrency, playerCurrentCopType);
				BKAnalyticsManager.SendSessionEvent(jailedEvent);

				if (finePayed)
				{
					var gemsUsedInJailEvent = new BKAnalyticsEventUseGemsGetOutOfJail();
					BKAnalyticsManager.SendAnonymousEvent(gemsUsedInJailEvent);
				}

				ReportToTravelAnalytics(finePayed);
			}
		}

		private void ReportToTravelAnalytics(bool finePayed)
		{
			// The fine counts toward gems paid only when it was paid; the jailed count goes up
			// either way.
			BKAnalyticsManager.TravelStatistics.GemsPaidInJail += finePayed ? PlayerModel.JailFine : BKResource.Zero;
			BKAnalyticsManager.TravelStatistics.IncrementJailedAmount();
			BKAnalyticsManager.SessionStatistics.AddUsedResources(PlayerModel.JailFine);	
		}
		#endregion
	}
}
