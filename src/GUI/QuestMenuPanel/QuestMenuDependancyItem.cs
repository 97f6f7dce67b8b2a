using BoardKings.Utils;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.QuestMenuPanel
{
    /// <summary>
    /// This is a variant panel component for quest menu cell.
    /// It contains references to the relevant graphics widget as well as a reference to a BaseQuestMenuButton identifier,
    /// So a figure can be added to the quest item presented.
    ///
    /// QuestMenuItems load their data from a given BaseQuestMenuItem.QuestItemPayload
    /// </summary>
    public class QuestMenuDependancyItem : BaseQuestMenuItem
	{
		[SerializeField]
		private Image _fadeBack;
		
		[SerializeField]
		private BaseQuestMenuButton _lockButton;
		
		[SerializeField]
		private BaseQuestMenuButton _buyButton;

		[SerializeField]
		private BaseQuestMenuButton _buyWithGemsButtons;
		
		#region Initialization

		public override void Initialize(QuestItemPayload payload, Signal<BaseQuestMenuItem> questPressedSignal)
		{
		    base.Initialize(payload, questPressedSignal);
		    
		    SetupButtons(payload);
	    }

		private void SetupButtons(QuestItemPayload payload)
		{
			// Locked while the target progress exceeds the current one; the lock button is not
			// initialized with the payload.
			var isLocked = payload.UpgradeData.TargetProgress > payload.UpgradeData.CurrentProgress;

			if (isLocked)
			{
				GameObjectUtils.SafeSetActive(_lockButton.gameObject, true);
				GameObjectUtils.SafeSetActive(_buyButton.gameObject, false);
				GameObjectUtils.SafeSetActive(_buyWithGemsButtons.gameObject, false);

				_selectedButton = _lockButton;
			}
			else
			{
				// Exactly one purchase button is shown, chosen by the model's gem-filler
				// eligibility.
				var shouldUseGems = payload.QuestModel.IsEligibleForGemFiller(payload.UpgradeData, payload.PlayerResources);
				var relevantButton = shouldUseGems ? _buyWithGemsButtons : _buyButton;
				var irrelevantButton = shouldUseGems ? _buyButton : _buyWithGemsButtons;
				InitializeButton(relevantButton, irrelevantButton, payload);
				_selectedButton = relevantButton;
			}
		}

		private void InitializeButton(BaseQuestMenuButton relevantButton, BaseQuestMenuButton irrelevantButton, QuestItemPayload payload)
		{
			relevantButton.Initialize(payload);
			GameObjectUtils.SafeSetActive(relevantButton.gameObject, true);
			GameObjectUtils.SafeSetActive(irrelevantButton.gameObject, false);
		}
        #endregion
    }
}
