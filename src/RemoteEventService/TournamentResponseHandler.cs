/*
 * Turns the tournament actions carried in a server response into score updates on whichever
 * tournament or challenge is running, and reports each action to analytics. Actions whose trigger
 * is Immediate are scored at once; others are deferred by a one-time subscription to that event on
 * BKEventService. At scoring time the running tournament is looked up again and a screen location
 * is picked from the trigger for the score call.
 */
using System;
using System.Collections.Generic;

using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Board;
using BoardKings.Challenge;
using BoardKings.Challenge.Data;
using BoardKings.Game.Communication;
using BoardKings.Services;
using BoardKings.Tournament;
using BoardKings.Tournament.Data;
using BoardKings.Types;

using MideRel.Extensions;

using UnityEngine;

namespace BoardKings.RemoteEventService
{
	public class TournamentResponseHandler : ITournamentResponseHandler
	{
		[Inject]
		public IBKEventService BKEventService { get; private set; }

		[Inject]
		public ITournamentCampaignService TournamentCampaignService { get; private set; }

		[Inject]
		public IChallengeService ChallengeService { get; private set; }
		[Inject]
		public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

		[Inject]
		public IBKLocatorService BKLocatorService { get; private set; }
		[Inject]
		public IBoardModel BoardModel { get; private set; }
		
        /// <summary>
        /// The tournament campaign wins if both are running; null when neither is, which makes
        /// scoring a no-op.
        /// </summary>
        private ITournamentScoreSetter CurrentTournament
		{
			get
			{
				if (TournamentCampaignService.TournamentCampaignState == TournamentCampaignStateType.Running)
				{
					return TournamentCampaignService;
				}
					
				if (ChallengeService.ChallengeState == TournamentCampaignStateType.Running)
				{
					return ChallengeService;
				}

				return null;
			}
		}

		/// <summary>
		/// baseResponse must be non-null; a null or empty TournamentActionData list does nothing.
		/// </summary>
		public void HandleTournamentResponse(Game.Communication.BaseServerResponse baseResponse)
		{
			HandleTournamentActionChanges(baseResponse.TournamentActionData);
		}

		private void HandleTournamentActionChanges(List<TournamentActionData> actionData)
		{
			if (actionData.IsNullOrEmpty())
			{
				return;
			}

			foreach (TournamentActionData tournamentAction in actionData)
			{
				var trigger = GetSupportedEventTrigger(tournamentAction);

				DecideActionHandlingStrategy(tournamentAction, trigger);

				// Analytics go out as each action is received, even when its score is deferred or
				// later dropped.
				SendAnalytics(tournamentAction.TournamentAction);
			}
		}

		private BKEventType GetSupportedEventTrigger(TournamentActionData tournamentAction)
		{
			var result = BKEventType.Immediate;
			int eventTrigger = tournamentAction.TournamentAction.EventTrigger;
			// An EventTrigger number with no BKEventType member falls back to Immediate.
			if (Enum.IsDefined(typeof(BKEventType), eventTrigger))
			{
				result = (BKEventType) eventTrigger;
			}

			return result;
		}

		private void DecideActionHandlingStrategy(TournamentActionData tournamentAction, BKEventType trigger)
		{
			if (trigger == BKEventType.Immediate)
			{
				ActivateTournamentAction(tournamentAction, trigger);
			}
			else
			{
				HandleTournamentActionAtTrigger(tournamentAction, trigger);
			}
		}

		private void HandleTournamentActionAtTrigger(TournamentActionData tournamentAction, BKEventType trigger)
		{
			// The handler is subscribed with once: true and keeps this action and trigger in its
			// closure.
			BKEventService.SubscribeHandler(trigger, () =>
			{
				ActivateTournamentAction(tournamentAction, trigger);
			}, once: true);
		}
		
		private void ActivateTournamentAction(TournamentActionData tournamentaAction, BKEventType trigger)
		{
			// Read at activation, not receipt, so a deferred action scores only if a tournament or
			// challenge is still running when its event fires.
			var currentTournament = CurrentTournament;
			if (currentTournament == null)
			{
				return;
			}
			Vector3 location = GetEventLocation(trigger);
            currentTournament.SetScore(tournamentaAction, location);
		}

		private Vector3 GetEventLocation(BKEventType trigger)
		{
			switch (trigger)
			{
				case BKEventType.BuildingDamaged:
				case BKEventType.BuildingOccupied:
				case BKEventType.BuildingDestroyed:
				case BKEventType.BuildingLiberated:
				case BKEventType.PiggyBroken:
					return BKLocatorService.GetLocation(BKLocationType.CurrentBuilding);
				case BKEventType.Landed:
					return BKLocatorService.GetLocation(BKLocationType.CurrentTile);
				case BKEventType.TrainArrived:
					return BKLocatorService.GetLocation(BKLocationType.Train);

				// Immediate and every trigger not listed above place the score at the avatar.
				default:
					return BKLocatorService.GetLocation(BKLocationType.Avatar);
			}
		}
        
	    private void SendAnalytics(TournamentAction tournamentAction)
	    {
	        var eventData = new BKAnalyticsEventTournamentPointsCollect(tournamentAction.ActionName, tournamentAction.Points, GetCurrentTrialType());
	        BKAnalyticsManager.SendSessionEvent(eventData);

            // Travel statistics get the points only off the player's own board; session statistics
            // always get them.
            if (!BoardModel.IsOwnBoard)
            {
                BKAnalyticsManager.TravelStatistics.AddTournamentPoints(tournamentAction.ActionName, tournamentAction.Points);
            }
            BKAnalyticsManager.SessionStatistics.AddTournamentPoints(tournamentAction.ActionName, tournamentAction.Points);
        }

        /// <summary>
        /// Uses any running challenge type, else Tournament; it checks RunningChallengeType
        /// directly, not CurrentTournament.
        /// </summary>
        private TrialTypes GetCurrentTrialType()
	    {
            if (ChallengeService.RunningChallengeType.HasValue)
	        {
                return ChallengeService.RunningChallengeType.Value;
	        }

	        return TrialTypes.Tournament;
	    }
	}
}
