/*
 * Runs when the player is out of rolls. If the shop has a one-click rolls offer, it shows that
 * popup and, after it closes, a follow-up step: a multiplier change, nothing if the player now has
 * rolls, the invite popup, or for unconverted tutorial players a Twitter share or Facebook connect
 * popup. Each popup's promise comes from its context. EndOutOfRollsSignal is dispatched in a
 * Finally, so it fires whether the chain resolves or rejects. When there is no offer, it is
 * dispatched at once.
 */
using System.Linq;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Economy;
using BoardKings.Game.Session;
using BoardKings.GUI.Popup.Signals;
using BoardKings.Multipliers;
using BoardKings.Multipliers.Signals;
using BoardKings.Progression;
using BoardKings.Services;
using BoardKings.Shop;
using BoardKings.Tutorial;
using BoardKings.Twitter;
using BoardKings.Twitter.Popup;
using RSG;
using strange.extensions.command.impl;

namespace BoardKings.GUI.Popup.Commands
{
	public class NotEnoughRollsCommand : Command
	{
		[Inject]
		public ITutorialModel TutorialModel { get; private set; }

		[Inject]
		public ITwitterShareFlowManager TwitterShareFlowManager { get; set; }
		
		[Inject]
		public IBKAnalyticsManager BkAnalyticsManager { get; private set; }
		
		[Inject]
		public ShowPopupSignal ShowPopupSignal { get; set; }

		[Inject]
		public EndOutOfRollsSignal EndOutOfRollsSignal { get; set; }
		
		[Inject]
		public IResourcesModel ResourcesModel { get; private set; }
		
		[Inject]
		public IShopModel ShopModel { get; set; }

		[Inject]
		public ISessionModel SessionModel { get; private set; }
		
		[Inject]
		public IMultiplierService MultiplierService { get; private set; }
		[Inject]
		public IProgressionService ProgressionService { get; private set; }
		
		[Inject] 
		public ChangeMultiplierPanelVisibility ChangeMultiplierPanelVisibility { get; private set; }

		public override void Execute()
		{
			// No offer means no popups at all, but the end signal still fires.
			ItemsBundle rollsBundle = ShopModel.OneClickBuyRollsOffer;
			if (rollsBundle == null)
			{
				OutOfRollsEnded();
				return;
			}

			StartOutOfRollsBuyWithIAPFlow(rollsBundle);
		}

		private void StartOutOfRollsBuyWithIAPFlow(ItemsBundle bundle)
		{
			// Promise.Sequence starts the follow-up only after the one-click popup's promise
			// resolves.
			IPromise popupPromise = Promise.Sequence(
				() => ShowPopupWithBundle(PopupType.OneClickBuyRolls, bundle),
				ShowPostOutOfRollsFlow);

			popupPromise.Finally(OutOfRollsEnded);
		}

		/// <summary>
		/// The multiplier strategy is tried first, and it returns false when energy is zero;
		/// together with the RealEnergy check this means the popups below appear only when
		/// RealEnergy is zero or less.
		/// </summary>
		private IPromise ShowPostOutOfRollsFlow()
		{
			// Handle multiplier out of rolls strategy
			if (ApplyMultiplierOutOfRollsStrategy() || ResourcesModel.RealEnergy > 0)
			{
				return Promise.Resolved();
			}

			bool isUnconvertedTutorialUser = TutorialModel.IsUnconvertedTutorialPlayer;

			// Players not flagged as unconverted tutorial players get the invite popup.
			if (!isUnconvertedTutorialUser)
			{
				return ShowInviteFriendPopup();
			}

			bool shouldShowTwitterShare = TwitterShareFlowManager.ShouldShowPopupOnEvent(TwitterPopupModeType.OnOutOfRolls);
			if (shouldShowTwitterShare)
			{
				return ShowTwitterSharePopupFlow();
			}
			else
			{
				// Only the Facebook path sends the first-out-of-rolls event and clears the
				// unconverted state; the Twitter path leaves that state set, so a later
				// out-of-rolls can reach this branch again.
				ReportFirstTimeOutOfRolls();
				TutorialModel.ClearUnconvertedTutorialState();
				return ShowFacebookConnectPopup();
			}
		}

		private void ReportFirstTimeOutOfRolls()
		{
			var analyticsEvent = new BKAnalyticsFirstOutOfRolls();
			BkAnalyticsManager.SendAnonymousEvent(analyticsEvent);
		}

		private IPromise ShowTwitterSharePopupFlow()
		{
			// Resolves only after the optional Facebook connect popup closes. If DisplayPopup
			// rejects, this promise rejects too.
			var twitterPromise = new Promise();
			
			TwitterShareFlowManager.DisplayPopup().Then((closeType) =>
			{
				// Only a Dismiss close leads to the Facebook connect popup; any other close type
				// resolves at once.
				if (closeType == TwitterPopupCloseType.Dismiss)
				{
					// Different from the Invite Popup, since we are impressing on the player to connect.
					ShowFacebookConnectPopup().Then(() => twitterPromise.Resolve()).Catch(ex => twitterPromise.Reject(ex));
				}
				else
				{
					twitterPromise.Resolve();
				}
			}).Catch(ex => twitterPromise.Reject(ex));

			return twitterPromise;
		}

		private IPromise ShowFacebookConnectPopup()
		{
			return ShowPopup(PopupType.FacebookConnect);
		}

		private IPromise ShowInviteFriendPopup()
		{
			return ShowPopup(PopupType.InviteABuddy);
		}

		private IPromise ShowPopupWithBundle(PopupType type, ItemsBundle bundle)
		{
			OutOfRollsPopupContext context = new OutOfRollsPopupContext(bundle);
			// The out-of-rolls popup is queued at Regular priority, while the follow-up popups use
			// Critical.
			ShowPopupSignal.Dispatch(new ShowPopupData(type, context, PopupPriorityType.Regular));
			return context.ClosedPromise;
		}

		private IPromise ShowPopup(PopupType popupType)
		{
			ClosePopupContext context = new ClosePopupContext();
			ShowPopupSignal.Dispatch(new ShowPopupData(popupType, context, PopupPriorityType.Critical));
			return context.ClosedPromise;
		}

		private void OutOfRollsEnded()
		{
			EndOutOfRollsSignal.Dispatch();
		}

		private bool ApplyMultiplierOutOfRollsStrategy()
		{
			if (!MultiplierService.MultipliersAvailable || ResourcesModel.RealEnergy <= 0)
			{
				return false;
			}

			// The lowest multiplier value counts as the default; if it is already current, nothing
			// changes. Example: with settings 1, 2 and 5 and current 1, this returns false.
			MultiplierSetting defaultSetting = MultiplierService.MultiplierSettings.OrderBy(setting => setting.Multiplier).FirstOrDefault();
			if (defaultSetting != null && MultiplierService.CurrentMultiplierId == defaultSetting.MultiplierId)
			{
				return false;
			}

			switch (MultiplierService.OutOfRollsStrategy)
			{
				case MultiplierOutOfRollsStrategy.ChangeToX1:
					// Change to the lowest multiplier
					if (defaultSetting != null)
					{
						MultiplierService.SetCurrentMultiplier(defaultSetting.MultiplierId);
						SendMultiplierChangedAnalytics(defaultSetting.Multiplier);
						return true;
					}

					break;
				// Example: with energy 4 and multipliers 1, 2 and 5 all unlocked, the descending
				// order 5, 2, 1 picks 2, the largest multiplier not above the rolls left and
				// already unlocked.
				case MultiplierOutOfRollsStrategy.ChangeToHighestAvailable:
					// Change to the highest multiplier available with the available rolls
					MultiplierSetting highestMultiplierSetting = MultiplierService.MultiplierSettings
						.OrderByDescending(setting => setting.Multiplier).FirstOrDefault(setting =>
							setting.Multiplier <= ResourcesModel.RealEnergy &&
							!(setting.UnlockLevel > ProgressionService.GetProgressionLevel()));

					if (highestMultiplierSetting != null)
					{
						MultiplierService.SetCurrentMultiplier(highestMultiplierSetting.MultiplierId);
						SendMultiplierChangedAnalytics(highestMultiplierSetting.Multiplier);
						return true;
					}

					break;
				// Opening the panel counts as handled, so no popup follows, although no multiplier
				// was changed.
				case MultiplierOutOfRollsStrategy.OpenMultiplierPanel:
					// Open multiplier panel
					ChangeMultiplierPanelVisibility.Dispatch(true);
					return true;
				case MultiplierOutOfRollsStrategy.DontChange:
					break;
			}

			return false;
		}

		private void SendMultiplierChangedAnalytics(int multiplier)
		{
			var multiplierChangedEvent = new BKAnalyticsMultiplierChangedEvent(multiplier, true);
			BkAnalyticsManager.SendSessionEvent(multiplierChangedEvent);
		}
	}
}
