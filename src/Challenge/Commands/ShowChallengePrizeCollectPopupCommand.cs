/*
 * Borrows the popup displayer and waits until its popup queue is empty, then handles the prize
 * according to the running challenge type.
 */
using strange.extensions.command.impl;
using BoardKings.Game.DisplayManager;
using BoardKings.GUI.Popup;
using strange.extensions.injector;
using BoardKings.Promotion;
using BoardKings.Analytics;
using BoardKings.Challenge.Data;
using BoardKings.Utils.GUI;

namespace BoardKings.Challenge.Commands
{
	public class ShowChallengePrizeCollectPopupCommand : Command, IDisplayBorrower
	{
		[Inject]
		public IDisplayManager DisplayManager { get; private set; }

		[Inject]
		public IChallengeService ChallengeService { get; private set; }

		[Inject]
		public IPromotionManager PromotionManager { get; private set; }

		[Inject]
		public OpenUIPanelSignal OpenUIPanelSignal { get; private set; }

		public override void Execute()
		{
			DisplayManager.UseDisplayer<IPopupManagerDisplayer>(this, displayer =>
			{
				displayer.PopupQueueEmptied.Then(() =>
				{
					HandlePrizePopup();
				});
			});
		}

		/// <summary>
		/// Does nothing without a challenge type. A Raffle with an end popup shows that promotion
		/// and collects the prize once it is ready; a Raffle without one does nothing; any other
		/// type opens the win/lose popup panel.
		/// </summary>
		private void HandlePrizePopup()
		{
			if (ChallengeService.RunningChallengeType == null)
			{
				return;
			}

			if (ChallengeService.RunningChallengeType == TrialTypes.Raffle && ChallengeService.EndPopupData != null)
			{
				PromotionWrapper promotionWrapper = PromotionManager.InitializeStandalonePopup(ChallengeService.EndPopupData, false);
				PromotionManager.ShowPromotion(ChallengeService.EndPopupData.PromoPopupID, PromotionTriggerByType.ChallengeCounter, false);
				promotionWrapper.PromotionReadyPromise.Then(() =>
				{
					ChallengeService.CollectTrialPrize();
				});
				return;
			}

			if (ChallengeService.RunningChallengeType != TrialTypes.Raffle)
			{
				OpenUIPanelSignal.Dispatch(UIPanelType.ChallengeWinLosePopup, null);
			}
		}
	}
}
