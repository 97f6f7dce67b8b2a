/*
 * Shows the mayor portrait and exactly one of two message views, chosen from the mayor mission
 * fetched through the delegate. Initialize stores the delegate and builds the message, and Refresh
 * rebuilds it from fresh data. The upgrade button forwards the current mayor mission to the
 * delegate.
 */
using BoardKings.Building;
using BoardKings.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.MissionPanel.Mayor
{
    public class MissionPanelMayorController : MonoBehaviour
    {
        [SerializeField]
        private Image _mayorImage;
        [SerializeField]
        private Sprite _defaultMayorSprite;

        [SerializeField]
        private BaseMayorMessage _standardMissionMessage;
        [SerializeField]
        private BaseMayorMessage _collectBricksMessage;

        private IMissionPanelDelegate _missionPanelDelegate;
        private MayorData _mayorData;

        public void Initialize(IMissionPanelDelegate missionPanelDelegate)
        {
            _missionPanelDelegate = missionPanelDelegate;
            SetUpMayorMessage();
        }

        public void SetMayorSprite(Sprite mayorSprite)
        {
            // A null sprite falls back to the default portrait.
            _mayorImage.sprite = mayorSprite != null ? mayorSprite : _defaultMayorSprite;
        }

        public void Refresh()
        {
            SetUpMayorMessage();
        }

        public void OnUpgradeButtonClicked()
        {
            // A click before any mayor data has been fetched is ignored.
            if (_mayorData == null)
            {
                return;
            }

            _missionPanelDelegate.OnUpgradeBuyClick(_mayorData.MayorMission);
        }

        private void SetUpMayorMessage()
        {
            _mayorData = GetMayorData();

            // Both views are hidden first, so only the chosen one ends up active.
            HideAllMessages();
            BaseMayorMessage messageController = GetMessageController();
            messageController.gameObject.SafeSetActive(true);
            messageController.Initialize(_mayorData);
        }

        private void HideAllMessages()
        {
            _standardMissionMessage.gameObject.SafeSetActive(false);
            _collectBricksMessage.gameObject.SafeSetActive(false);
        }

        private MayorData GetMayorData()
        {
            if (_missionPanelDelegate == null)
            {
                return null;
            }

            return _missionPanelDelegate.GetMayorData();
        }

        private BaseMayorMessage GetMessageController()
        {
            // Requires non-null mayor data with a mission, because its upgrade data is read
            // directly here.
            BuildingUpgradeData upgradeData = _mayorData.MayorMission.UpgradeData;
            // The brick view is used only for a NewLayout quest still short of bricks, for example
            // 7 of 10. At 10 of 10 the standard view takes over.
            if (upgradeData.QuestType == QuestType.NewLayout &&
                upgradeData.QuestItemsBalance < upgradeData.QuestItemsRequired)
            {
                return _collectBricksMessage;
            }

            return _standardMissionMessage;
        }
    }
}
