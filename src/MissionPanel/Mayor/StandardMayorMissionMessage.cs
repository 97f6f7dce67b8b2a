/*
 * Turns the mayor mission into a MayorMissionState, then sets the message text from that state and
 * hands the state and a label to the button controller. The state checks run in a fixed order:
 * unmet progress gives Disabled, a NewLayout quest gives Done or BuyWithCoins, and other quests
 * give the gem filler or a plain gem purchase.
 */
using BoardKings.Building;
using BoardKings.Scriptables;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.MissionPanel.Mayor
{
    public class StandardMayorMissionMessage : BaseMayorMessage
    {
        private const string DISABLED_BUTTON_TEXT = "COMPLETE ALL QUESTS";
        private const string LEVEL_UP_BUY_BUTTON = "NEXT LEVEL";
        private const string LAYOUT_QUEST_DONE_BUTTON = "MOVE TO NEW BOARD";

        private const string MAYOR_QUEST_IN_PROGRESS = "UPGRADE TO GET\nSPECIAL BONUSES";
        private const string MAYOR_QUEST_DONE = "WELL DONE!\nLET'S MOVE ON!";

        [SerializeField]
        private Text _mayorMessage;
        [SerializeField]
        private MayorButtonController _buttonController;

        public override void Initialize(MayorData mayorData)
        {
            if (mayorData == null)
            {
                return;
            }

            BasicMissionData mayorMission = mayorData.MayorMission;
            MayorMissionState missionState = GetMissionState(mayorMission);

            SetUpText(missionState);
            SetUpButton(mayorMission, missionState);
        }

        private void SetUpText(MayorMissionState state)
        {
            _mayorMessage.text = state == MayorMissionState.Done
                ? MAYOR_QUEST_DONE
                : MAYOR_QUEST_IN_PROGRESS;
        }

        private void SetUpButton(BasicMissionData mayorMission, MayorMissionState state)
        {
            _buttonController.SetUp(mayorMission, state, GetButtonText(mayorMission, state));
        }

        private MayorMissionState GetMissionState(BasicMissionData mayorMission)
        {
            BuildingUpgradeData upgradeData = mayorMission.UpgradeData;

            // The progress check comes first, so an incomplete target gives Disabled whatever the
            // quest type.
            bool isDisabled = upgradeData.TargetProgress > upgradeData.CurrentProgress;
            if (isDisabled)
            {
                return MayorMissionState.Disabled;
            }

            if (upgradeData.QuestType == QuestType.NewLayout)
            {
                // NewLayout quests count as done once enough bricks are collected; until then they
                // are bought with coins.
                bool isDone = upgradeData.QuestItemsBalance >= upgradeData.QuestItemsRequired;
                return isDone ? MayorMissionState.Done : MayorMissionState.BuyWithCoins;
            }

            // The quest model decides filler eligibility from the upgrade data and the player's
            // resources.
            bool shouldTryFindingGemFiller = mayorMission.QuestModel.IsEligibleForGemFiller(upgradeData, mayorMission.PlayerResources);

            return shouldTryFindingGemFiller ? MayorMissionState.BuyWithGemFiller : MayorMissionState.BuyWithGems;
        }

        private string GetButtonText(BasicMissionData mayorMission, MayorMissionState state)
        {
            if (state == MayorMissionState.Disabled)
            {
                return DISABLED_BUTTON_TEXT;
            }

            QuestType questType = mayorMission.UpgradeData.QuestType;

            // Labels are set only for these listed cases; every other enabled state gets an empty
            // label.
            if (questType == QuestType.CityUpgrade && state == MayorMissionState.BuyWithCoins)
            {
                return LEVEL_UP_BUY_BUTTON;
            }

            if (questType == QuestType.NewLayout && state == MayorMissionState.Done)
            {
                return LAYOUT_QUEST_DONE_BUTTON;
            }

            return string.Empty;
        }
    }
}
