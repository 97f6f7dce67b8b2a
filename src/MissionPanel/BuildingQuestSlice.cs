/*
 * Renders one building's quest card in the mission panel. SetSlice stores the payload and
 * delegate, applies district art and background color, loads the building sprite asynchronously,
 * and shows the level. It then picks a badge from the quest's state and type, activates at most
 * one action button, and switches to the pushed-up layout with buttons only for Available quests.
 * The chosen button is confirmed through the ActionAccepted callback stored on the payload. Once
 * accepted, clicks are ignored until the next SetSlice.
 */
using BoardKings.Building;
using BoardKings.GUI.QuestMenuPanel;
using BoardKings.Path.Data;
using BoardKings.Utils;
using MideRel.Extensions;
using MideRel.Logs;
using RSG;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.MissionPanel
{
    public class BuildingQuestSlice : MonoBehaviour
    {
        /// <summary>
        /// The entry is matched by District in a linear search; the first match wins.
        /// </summary>
        [System.Serializable]
        class DistrictSettings
        {
            public DistrictType District;
            public Color BackColor;
            public Sprite StandSprite;
            public Sprite ArcSprite;
        }

        [System.Serializable]
        class BadgeSettings
        {
            public BadgeType Type;
            public Color BackColor;
            public Sprite Icon;
        }

        /// <summary>
        /// None hides the badge; every other value needs a matching entry in _badgeSettings.
        /// </summary>
        enum BadgeType
        {
            None,
            Locked,
            Upgrade,
            Fix,
            Recover,
            Occupy,
            QuickExpand
        }

        /// <summary>
        /// PushedUp raises the content and level badge and shows the buttons; Full resets them and
        /// hides the buttons.
        /// </summary>
        enum ViewType
        {
            Full,
            PushedUp
        }

        const string NO_DISTRICT_ERROR = "Missing district {0} settings";
        const string MISSING_BADGE_ERROR = "Missing Badge {0} settings";

        const string REGULAR_BUTTON_TITLE = "UPGRADE";
        const string REPAIR_BUTTON_TITLE = "FIX";

        public RectTransform CachedTransform { get; private set; }

        [Header("Configure"), SerializeField]
        DistrictSettings[] _districtSettings;
        [SerializeField]
        BadgeSettings[] _badgeSettings;

        [Header("Connect"), SerializeField]
        Image _back;
        [SerializeField]
        Image _stand;
        [SerializeField]
        Image _arc;
        [SerializeField]
        Image _building;
        [SerializeField]
        GameObject _badge;
        [SerializeField]
        Image _badgeBack;
        [SerializeField]
        Image _badgeIcon;
        [SerializeField]
        Text _lvlBadgeLabel;
        [SerializeField]
        RectTransform _content;
        [SerializeField]
        RectTransform _levelBadge;
        [SerializeField]
        GameObject _buttonsHolder;

        [SerializeField]
        BaseQuestMenuButton _canAlmostAffordButton;
        [SerializeField]
        BaseQuestMenuButton _buyButton;
        [SerializeField]
        BaseQuestMenuButton _fixButton;
        [SerializeField]
        BaseQuestMenuButton _occupiedButton;
        [SerializeField]
        BaseQuestMenuButton _startRebuildButton;
        [SerializeField]
        BaseQuestMenuButton _rebuildTimerButton;
        [SerializeField]
        BaseQuestMenuButton _expandButton;

        /// <summary>
        /// Anchored Y offsets that SetViewState applies for each view type.
        /// </summary>
        [SerializeField]
        float _contentPushUp = 60;
        [SerializeField]
        float _lvlBadgePushUp = 133;
        [SerializeField]
        float _lvlBadgePushDown = 40;

        IMissionPanelDelegate _missionPanelDelegate;
        MissionData _missionData;
        BaseQuestMenuButton _selectedButton;
        /// <summary>
        /// Set in OnActionAccepted and cleared in SetSlice; OnClick does nothing while it is true.
        /// </summary>
        bool _actionAccepted = false;

        void Awake()
        {
            CachedTransform = transform as RectTransform;
        }

        public void SetSlice(MissionData payload, IMissionPanelDelegate missionPanelDelegate)
        {
            // Reset so that a slice reused for a new payload accepts clicks again.
            _actionAccepted = false;
            _missionPanelDelegate = missionPanelDelegate;
            _missionData = payload;

            SetSliceGraphics(payload.UpgradeData.State, payload.DistrictType);
            SetBuildingSprite(payload.BuildingSpritePromise);
            SetBuildingLevel(payload.BuildingData);
            SetBadgeByQuestType(payload.UpgradeData);
            SetButton(payload);
            // Only Available quests show buttons; Locked, Done and other states render Full with
            // the buttons hidden.
            SetViewState(payload.UpgradeData.State == QuestState.Available ? ViewType.PushedUp : ViewType.Full);
        }

        void SetButton(MissionData payload)
        {
            // Everything is hidden first, so a reused slice shows at most the newly chosen button.
            HideAllButtons();
            BaseQuestMenuButton choosedButton = null;
            switch (payload.UpgradeData.QuestType)
            {
                case QuestType.Repair:
                    // If the quest model says gems can cover the shortfall, the almost-afford
                    // button replaces the fix button.
                    var isAlmost = payload.QuestModel.IsEligibleForGemFiller(payload.UpgradeData, payload.PlayerResources);
                    choosedButton = isAlmost
                        ? _canAlmostAffordButton
                        : _fixButton;
                    break;

                case QuestType.Release:
                    choosedButton = _occupiedButton;
                    break;

                case QuestType.QuickRecovery:
                    // The timer button appears once a recovery start timestamp exists; before
                    // that, the button to start the rebuild appears.
                    choosedButton = payload.UpgradeData.QuickRecoveryStartedTimeStamp.HasValue ? _rebuildTimerButton : _startRebuildButton;
                    break;

                case QuestType.QuickExpansion:
                    choosedButton = _expandButton;
                    break;

                case QuestType.Regular:
                    var isAlmostRegular = payload.QuestModel.IsEligibleForGemFiller(payload.UpgradeData, payload.PlayerResources);
                    choosedButton = isAlmostRegular 
                        ? _canAlmostAffordButton
                        : _buyButton;
                    break;
            }

            // For quest types not listed, no button is shown, _selectedButton keeps its earlier
            // value, and ActionAccepted is not set.
            if(choosedButton != null)
            {
                choosedButton.gameObject.SetActive(true);
                choosedButton.Initialize(payload);
                _selectedButton = choosedButton;
                // Whoever holds the payload can confirm the action through this callback, which
                // reaches the selected button.
                _missionData.ActionAccepted = OnActionAccepted;
            }
        }

        void OnActionAccepted()
        {
            _actionAccepted = true;
            // The flag is raised before the button is notified, so later OnClick calls stop
            // reaching the delegate.
            _selectedButton.PressAccepted();
        }

        void HideAllButtons()
        {
            _canAlmostAffordButton.gameObject.SafeSetActive(false);
            _buyButton.gameObject.SafeSetActive(false);
            _fixButton.gameObject.SafeSetActive(false);
            _occupiedButton.gameObject.SafeSetActive(false);
            _startRebuildButton.gameObject.SafeSetActive(false);
            _rebuildTimerButton.gameObject.SafeSetActive(false);
            _expandButton.gameObject.SafeSetActive(false);
        }

        public void OnClick()
        {
            if (_actionAccepted == true)
            {
                return;
            }

            // The delegate receives the whole payload, including the ActionAccepted callback set
            // in SetButton.
            _missionPanelDelegate.OnUpgradeBuyClick(_missionData);
        }

        void SetSliceGraphics(QuestState questState, DistrictType district)
        {
            var districtSettings = GetDistrictSettings(district);

            if (districtSettings == null)
            {
                // With no matching entry, an error is logged and the stand, arc and back keep
                // whatever they showed before.
                JalsaVio.Log(NO_DISTRICT_ERROR, LogLevelType.Error, district);
                return;
            }

            // Stand and arc always come from the quest's own district.
            _stand.sprite = districtSettings.StandSprite;
            _arc.sprite = districtSettings.ArcSprite;

            // Quests that are not Done take their back color from the Empty district entry; for
            // example, an unfinished Train quest shows Train art on Empty's color.
            if (questState != QuestState.Done)
            {
                districtSettings = GetDistrictSettings(DistrictType.Empty);
            }

            _back.color = districtSettings.BackColor;
        }

        void SetBuildingSprite(IPromise<Sprite> spritePromise)
        {
            // The image stays hidden until the promise resolves, so an unresolved promise leaves
            // no building shown.
            _building.enabled = false;
            spritePromise.Then(sprite =>
            {
                _building.enabled = true;
                _building.sprite = sprite;
            });
        }

        void SetBuildingLevel(BuildingData building)
        {
            _lvlBadgeLabel.text = building.Level.ToString();
        }

        void SetBadge(BadgeType type)
        {
            if (type == BadgeType.None)
            {
                _badge.SafeSetActive(false);
                return;
            }

            var badgeSettings = GetBadgeSettings(type);

            // If the config is missing, an error is logged and the badge keeps its previous
            // visibility and look.
            if (badgeSettings == null)
            {
                JalsaVio.Log(MISSING_BADGE_ERROR, LogLevelType.Error, type);
                return;
            }

            _badge.SafeSetActive(true);
            _badgeBack.color = badgeSettings.BackColor;
            _badgeIcon.sprite = badgeSettings.Icon;
        }

        void SetBadgeByQuestType(BaseQuestData baseQuest)
        {
            // The Locked state outranks the quest type, and the Done state shows no badge.
            if (baseQuest.State == QuestState.Locked)
            {
                SetBadge(BadgeType.Locked);
                return;
            }

            if (baseQuest.State == QuestState.Done)
            {
                SetBadge(BadgeType.None);
                return;
            }

            switch (baseQuest.QuestType)
            {
                case QuestType.Regular:
                    SetBadge(BadgeType.Upgrade);
                    break;
                case QuestType.QuickRecovery:
                    SetBadge(BadgeType.Recover);
                    break;
                case QuestType.Repair:
                    SetBadge(BadgeType.Fix);
                    break;
                case QuestType.Release:
                    SetBadge(BadgeType.Occupy);
                    break;
                case QuestType.QuickExpansion:
                    SetBadge(BadgeType.QuickExpand);
                    break;
                default:
                    SetBadge(BadgeType.None);
                    break;
            }
        }

        void SetViewState(ViewType type)
        {
            switch (type)
            {
                case ViewType.Full:
                    // In Full view the content sits at the origin and the level badge at
                    // _lvlBadgePushDown, 40 by default.
                    _content.anchoredPosition = Vector2.zero;
                    _levelBadge.anchoredPosition = Vector2.up * _lvlBadgePushDown;
                    _buttonsHolder.SafeSetActive(false);
                    break;
                case ViewType.PushedUp:
                    _content.anchoredPosition = Vector2.up * _contentPushUp;
                    _levelBadge.anchoredPosition = Vector2.up * _lvlBadgePushUp;
                    _buttonsHolder.SafeSetActive(true);
                    break;
            }
        }

        DistrictSettings GetDistrictSettings(DistrictType district)
        {
            // Linear search returns the first matching entry, or null when none matches.
            for (var i = 0; i < _districtSettings.Length; i++)
            {
                if (_districtSettings[i].District == district)
                {
                    return _districtSettings[i];
                }
            }

            return null;
        }

        BadgeSettings GetBadgeSettings(BadgeType type)
        {
            // Linear search returns the first matching entry, or null when none matches.
            for (var i = 0; i < _badgeSettings.Length; i++)
            {
                if (_badgeSettings[i].Type == type)
                {
                    return _badgeSettings[i];
                }
            }

            return null;
        }
    }
}
