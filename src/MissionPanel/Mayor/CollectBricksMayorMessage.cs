/*
 * Shows progress toward collecting bricks for the mayor mission: a balance/required counter, a
 * slider and its fill. It also sets up the button, which stays disabled until the mission's
 * progress target is reached and otherwise offers buying bricks with gems. Null mayor data leaves
 * the view unchanged.
 */
using BoardKings.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.MissionPanel.Mayor
{
    public class CollectBricksMayorMessage : BaseMayorMessage
    {
        private const string ITEMS_COUNTER_FORMAT = "{0}/{1}";
        private const string BUY_BRICKS_TEXT = "BUY BRICKS";
        private const string DISABLED_BUTTON_TEXT = "COMPLETE ALL QUESTS";

        [SerializeField]
        private Text _itemsCounter;
        [SerializeField]
        private Slider _bricksCollectedSlider;
        [SerializeField]
        private MayorButtonController _buttonController;
        [SerializeField]
        private GameObject _sliderFill;

        public override void Initialize(MayorData mayorData)
        {
            if (mayorData == null)
            {
                return;
            }

            BasicMissionData mayorMission = mayorData.MayorMission;
            SetUpProgressBar(mayorMission);
            SetUpButton(mayorMission);
        }

        private void SetUpProgressBar(BasicMissionData mayorMission)
        {
            var upgradeData = mayorMission.UpgradeData;

            _itemsCounter.text = string.Format(ITEMS_COUNTER_FORMAT, upgradeData.QuestItemsBalance, upgradeData.QuestItemsRequired);
            // The cast makes this float division; for example, 3 of 10 gives 0.3 instead of
            // integer 0.
            _bricksCollectedSlider.value = (float)upgradeData.QuestItemsBalance / upgradeData.QuestItemsRequired;

            // The fill graphic is hidden when the value is effectively zero, such as a balance of
            // 0.
            if (_bricksCollectedSlider.value.ApproximatelyEquals(0f, float.Epsilon))
            {
                _sliderFill.SafeSetActive(false);
            }
            else
            {
                _sliderFill.SafeSetActive(true);
            }
        }

        private void SetUpButton(BasicMissionData mayorMission)
        {
            var upgradeData = mayorMission.UpgradeData;
            if (upgradeData.CurrentProgress < upgradeData.TargetProgress)
            {
                _buttonController.SetUp(mayorMission, MayorMissionState.Disabled, DISABLED_BUTTON_TEXT);
            }
            else
            {
                _buttonController.SetUp(mayorMission, MayorMissionState.BuyWithGems, BUY_BRICKS_TEXT);
            }
        }
    }
}
