/*
 * Mediates the layout-end quest bubble on the player's own board. UpdateQuest refreshes the view
 * from LayoutQuestService and records the gem price shown when items are missing. The button
 * requests a layout transition when enough items are held, buys the missing items with gems if
 * affordable, or otherwise shows an out-of-gems popup. _gemsShown and _gemsPaid collect what was
 * offered and paid while the bubble is open, and both are reported and cleared when it closes.
 */
using BoardKings.Analytics;
using BoardKings.Analytics.Events.Layouts;
using BoardKings.Board;
using BoardKings.Economy;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.Layouts;
using RSG;
using strange.extensions.mediation.impl;

namespace BoardKings.Quests
{
	public class LayoutEndQuestMediator : BaseBunnyQuestMediator
	{
		[Inject]
		public LayoutEndQuestView MediatedLayoutQuestView { get; private set; }

		[Inject]
		public ILayoutQuestService LayoutQuestService { get; private set; }

		[Inject]
		public IResourcesModel ResourceModel { get; private set; }

		[Inject]
		public IBoardModel BoardModel { get; private set; }

		[Inject]
		public IBKAnalyticsManager AnalyticsManager { get; private set; }

		[Inject]
		public IResourcesModel ResourcesModel { get; private set; }

		[Inject]
		public ShowPopupSignal ShowPopupSignal { get; private set; }

		public override BaseBunnyQuestView MediatedBunnyQuestView
		{
			get
			{
				return MediatedLayoutQuestView;
			}
		}

		public override void OnRegister()
		{
			base.OnRegister();
			MediatedLayoutQuestView.QuestButtonPressedSignal.AddListener(OnQuestButtonPressed);
			MediatedLayoutQuestView.QuestOpenRequestedSignal.AddListener(UpdateQuest);
			MediatedLayoutQuestView.QuestClosedSignal.AddListener(OnQuestClosed);
			LayoutQuestService.LayoutQuestChangedSignal.AddListener(UpdateQuest);
			// Fills the view at registration so it has data before any change signal arrives.
			UpdateQuest();
		}

		public override void OnRemove()
		{
			base.OnRemove();
			MediatedLayoutQuestView.QuestButtonPressedSignal.RemoveListener(OnQuestButtonPressed);
			MediatedLayoutQuestView.QuestOpenRequestedSignal.RemoveListener(UpdateQuest);
			MediatedLayoutQuestView.QuestClosedSignal.RemoveListener(OnQuestClosed);
			LayoutQuestService.LayoutQuestChangedSignal.RemoveListener(UpdateQuest);
		}

		protected override bool CanAffordQuest()
		{
			// Affordability here only mirrors whether the layout quest is enabled.
			return LayoutQuestService.LayoutQuestEnabled;
		}

		protected override void OnRequestQuestBuyClick() { }

		private void UpdateQuest()
		{
			// Other players' boards and a disabled quest leave the view unchanged.
			if (!BoardModel.IsOwnBoard || !LayoutQuestService.LayoutQuestEnabled)
			{
				return;
			}

			var layoutQuest = LayoutQuestService.LayoutQuest;
			// E.g. 3 required with 1 held records the gem price; 3 required with 3 held records
			// null.
			bool showGems = layoutQuest.QuestItemsRequired > layoutQuest.QuestItemsBalance;

			_gemsShown = showGems ? layoutQuest.Price.PremiumCurrency : (int?)null;

			MediatedLayoutQuestView.UpdateQuestData(layoutQuest, ResourceModel.GetPlayerResourcesClone());
		}

		private int? _gemsShown;
		private int? _gemsPaid;
		private void OnQuestClosed()
		{
			AnalyticsManager.SendSessionEvent(new BKAnalyticsEventLayoutQuestPressed(this._gemsShown, this._gemsPaid));
			// Reset so the next opening reports fresh values.
			_gemsShown = _gemsPaid = null;
		}

		private void OnQuestButtonPressed()
		{
			if (LayoutQuestService.LayoutQuest.QuestItemsRequired
				<= LayoutQuestService.LayoutQuest.QuestItemsBalance)
			{
				// Enough items are held: count the completion and request the transition.
				AnalyticsManager.SessionStatistics.IncrementNumberOfCompletedQuests();
				LayoutQuestService
					.RequestLayoutTransition(BKAnalyticsEventLayoutMoved.LayoutMovedSourceType.Mayor_Quest);
				MediatedLayoutQuestView.CloseBubble();
			}
			else if (ResourcesModel.CanPlayerAffordResource(
				LayoutQuestService.LayoutQuest.Price))
			{
				LayoutQuestService.RequestBuyQuestItems()
					.Then((response) =>
					{
						UpdateQuest();
						// Both are set to the price after the refresh, because UpdateQuest may
						// have cleared _gemsShown once the items are held.
						this._gemsPaid = this._gemsShown = LayoutQuestService.LayoutQuest.Price.PremiumCurrency;
						AnalyticsManager.SendSessionEvent(new BKAnalyticsEventLayoutQuestCompleted(false, this._gemsPaid));
						// If the bubble is already closed, OnQuestClosed is called directly to
						// report and reset the values.
						if (!MediatedLayoutQuestView.IsOpen)
						{
							OnQuestClosed();
							return;
						}
						MediatedLayoutQuestView.CloseBubble();
					});
			}
			else
			{
				ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.OutOfGems, PurchaseTriggerType.Board, PopupPriorityType.Critical));
				MediatedLayoutQuestView.CloseBubble();
			}
		}

		protected override void UpdateViewAffordability() { }

	}
}
