/*
 * View for the combined landmark marker, where an upgrade quest and a cop-claim quest share one
 * bubble. Whichever animator is assigned to _questAnimator decides which part opens and closes.
 * Close requests go out through CloseBubbleRequestedSignal, so the mediator picks the claim part's
 * visibility and calls the bool overload back. The view also renders the reward countdown text and
 * fill and forwards deploy clicks.
 */
using BoardKings.Building;
using BoardKings.Economy;
using BoardKings.Utils.DelayDispatch;
using System;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.signal.impl;

namespace BoardKings.Quests {
	public class LandmarkClaimRewardQuestView : CanAlmostAffordBuildingQuestView {
		/// <summary>
		/// Hours, minutes and seconds, each padded to two digits.
		/// </summary>
		private const string TICKER_TEXT_FORMAT = "{0:00}:{1:00}:{2:00}";

		[SerializeField] private GameObject _upgradeQuestContainer;
		[SerializeField] private GameObject _claimCopQuestContainer;
		[SerializeField] private Animator _copQuestAnimator;
		[SerializeField] private Animator _upgradeQuestAnimator;
		[SerializeField] private GameObject _timerDisaply;
		[SerializeField] private GameObject _copClaimDisplay;
		[SerializeField] private Image _timerFillImg;
		[SerializeField] private Text _timerText;
		[SerializeField] private GameObject _timerContentContainer;
		[SerializeField] private GameObject _collectContentContainer;
		[SerializeField] private Button _deployRewardButton;
		

		public readonly Signal DeployRewardClickedSignal = new Signal();
		public readonly Signal CloseBubbleRequestedSignal = new Signal();

		public override void OpenBubble()
		{
			// Opening the upgrade quest hides the claim part.
			if (_questAnimator == _upgradeQuestAnimator)
			{
				ShowHideClaimQuest(false);
			}
			base.OpenBubble();
		}

		public override void CloseBubble()
		{
			// Overrides the base close so the mediator decides; the mediator answers with
			// CloseBubble(bool).
			CloseBubbleRequestedSignal.Dispatch();
		}

		public void CloseBubble(bool shouldHideClaimQuest)
		{
			// Close requests on an already closed bubble do nothing.
			if (!IsOpen) {
				return;
			}

			base.CloseBubble();
			if (_questAnimator == _upgradeQuestAnimator)
			{
				ShowHideClaimQuest(shouldHideClaimQuest);
			}
		}

		public override void Setup(BKResource availableFunds, int currentScore, BuildingQuestData questData, Vector3 buildingWorldPosition) {
			base.Setup(availableFunds, currentScore, questData, buildingWorldPosition);
			if (questData.UpgradeData == null) {
				ShowHideUpgradeQuest(false);
			}
		}

		public void ShowHideClaimQuest(bool isVisible) {
			this._claimCopQuestContainer.SetActive(isVisible);
		}

		public void UpdateTimer(TimeSpan timeSpanToReward, TimeSpan totalTime) {
			bool isRewardReadyToBeClaimed = timeSpanToReward.TotalSeconds <= 0;
			if (!isRewardReadyToBeClaimed)
			{
				// The fill runs from 0 at the full interval to 1 when due, e.g. 3600 s total with
				// 900 s left gives 0.75.
				float reversedFillVal = (float)Mathf.InverseLerp((float)totalTime.TotalSeconds, 0f, (float)timeSpanToReward.TotalSeconds);
				// Clamped to at least 0.05 so a countdown that has just started still shows a
				// sliver.
				_timerFillImg.fillAmount = Mathf.Clamp(reversedFillVal, 0.05f, 1f);
				// Days fold into hours, e.g. 1 day 2 h 5 min 9 s shows 26:05:09.
				_timerText.text = string.Format(TICKER_TEXT_FORMAT, timeSpanToReward.Hours + timeSpanToReward.Days * 24, timeSpanToReward.Minutes, timeSpanToReward.Seconds);
			}

			// The timer elements and the collect elements swap as a pair based on readiness.
			_timerDisaply.SetActive(!isRewardReadyToBeClaimed);
			_timerContentContainer.SetActive(!isRewardReadyToBeClaimed);
			_copClaimDisplay.SetActive(isRewardReadyToBeClaimed);
			_collectContentContainer.SetActive(isRewardReadyToBeClaimed);
		}

		public void SetDeployButtonInteractivity(bool isInteractive)
		{
			_deployRewardButton.interactable = isInteractive;
		}

		public void OnDeployButtonClick() {
			DeployRewardClickedSignal.Dispatch();
		}

		public void OpenClaimCopQuest() {
			// Later opens and closes use the cop animator until OpenUpgradeQuest changes it.
			_questAnimator = _copQuestAnimator;
			OpenBubble();
		}

		public void OpenUpgradeQuest() {
			bool isCopQuestboxOpen = _questAnimator == _copQuestAnimator && IsOpen;
			// Keeps the cop animator when the cop bubble is already open.
			if (isCopQuestboxOpen) {
				// Do not use upgrade animator, so the graying out will not happen
			} else {
				_questAnimator = _upgradeQuestAnimator;
			}

			OpenBubble();
		}

		public void ShowHideUpgradeQuest(bool isVisible) {
			_upgradeQuestContainer.SetActive(isVisible);
		}

	}
}
