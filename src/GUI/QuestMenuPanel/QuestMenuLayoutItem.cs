/*
 * Sets up a brick-collection quest item from the payload's progress and brick counts. It shows
 * exactly one of the lock, buy and complete buttons and records it as the selected button. It also
 * fills the description, a balance/required counter and a progress slider.
 */
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

// ReSharper disable CheckNamespace
namespace BoardKings.GUI.QuestMenuPanel
{
	public class QuestMenuLayoutItem : BaseQuestMenuItem
	{
		private const string ITEMS_COUNTER_FORMAT = "{0}/{1}";
		private const string BRICKS_MISSING_DESCRIPTION = "COLLECT BRICKS TO MOVE TO THE NEW BOARD";
		private const string BRICKS_COLLECTED_DESCRIPTION = "YAY! ALL BRICKS COLLECTED";
		
        [SerializeField]
		private Image _fadeBack;
		
        [SerializeField]
		private Text _itemsCounter;
		
        [SerializeField]
		private Text _descriptionLabel;

		[SerializeField]
		private Slider _progressSlider;

        [SerializeField]
		private BaseQuestMenuButton _lockButton;
		
        [SerializeField]
		private BaseQuestMenuButton _buyButton;

        [SerializeField]
		private BaseQuestMenuButton _completeButton;

        #region Initialization

        public override void Initialize(QuestItemPayload payload, Signal<BaseQuestMenuItem> questPressedSignal)
		{
		    base.Initialize(payload, questPressedSignal);

		    // The quest is locked while target progress exceeds current progress. Locking takes
		    // priority, so a locked quest with all bricks shows only the lock button.
		    var locked = payload.UpgradeData.TargetProgress > payload.UpgradeData.CurrentProgress;
		    var countCollected = payload.UpgradeData.QuestItemsBalance >= payload.UpgradeData.QuestItemsRequired;

		    // The buy button is initialized even when it ends up hidden.
		    _buyButton.Initialize(payload);
            _buyButton.gameObject.SetActive(!countCollected && !locked);
		    _lockButton.gameObject.SetActive(locked);
		    _completeButton.gameObject.SetActive(!locked && countCollected);

		    // The selected button is always the visible one; locked selects the lock button.
		    _selectedButton = locked ? _lockButton : (countCollected ? _completeButton : _buyButton);
		    // The description depends only on the brick count, not on the lock.
		    _descriptionLabel.text = countCollected ? BRICKS_COLLECTED_DESCRIPTION : BRICKS_MISSING_DESCRIPTION;

		    _itemsCounter.text = string.Format(ITEMS_COUNTER_FORMAT, payload.UpgradeData.QuestItemsBalance, payload.UpgradeData.QuestItemsRequired);

            // The slider gets the collected fraction; for example, 3 of 4 bricks gives 0.75.
            _progressSlider.value = (float)payload.UpgradeData.QuestItemsBalance /
                                    (float)payload.UpgradeData.QuestItemsRequired;
	    }

	    #endregion
	}
}
