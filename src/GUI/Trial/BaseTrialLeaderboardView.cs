/*
 * Base view for a trial leaderboard screen with three parts: an end-of-event timer, a scrollable
 * list of tier and player rows, and an info section listing scoring actions. Initialize applies
 * the visual bundle's texts and colours and snapshots the existing children of the action list.
 * SetInfo then rebuilds the action groups and may override the description texts, so it has to
 * follow Initialize. SetLeaderboard records the current player's row index and the row count,
 * which SetLeaderboardOnCurrentPlayer uses to scroll. Enable, disable and show requests are raised
 * as events for the mediator, which answers with calls such as SetLoadingIndicator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BoardKings.GUI.Trial.Tournament;
using BoardKings.Player.Profile;
using BoardKings.PlayerTrial;
using BoardKings.Scriptables;
using BoardKings.Tournament.Data;
using BoardKings.Utils;
using BoardKings.Utils.Extensions;
using MideRel.Extensions;
using MideRel.Logs;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;
using Utils.GUI;

namespace BoardKings.GUI.Trial
{
    public abstract class BaseTrialLeaderboardView : View, IScreenUIAdjustable
    {

        [SerializeField]
        protected Text _eventEndText;
        
        [SerializeField]
        protected Text _eventEndDescriptionText;

        [SerializeField]
        protected Image[] _timerImages;

        [SerializeField]
        protected Image[] _divs;

        [SerializeField]
        protected GameObject _leaderboardItemPrefab;

        [SerializeField]
        protected TournamentLeaderboardDynamicList _leaderboardList;

        [SerializeField]
        protected HorizontalLayoutGroup _timerLayoutGroup;

        [SerializeField]
        protected GameObject _loadingIndicator;

        /// <summary>
        /// Row height handed to the list provider in SetLeaderboard.
        /// </summary>
        [SerializeField]
        protected float _itemHeight;

        /// <summary>
        /// These four sizes are copied into a TournamentActionInfoVisualConfiguration in SetInfo
        /// and passed to every action group created there.
        /// </summary>
        [SerializeField]
        protected int _infoItemHeight = 83;
        
        [SerializeField]
        protected int _infoItemDescriptionTextFontSize = 60;
        
        [SerializeField]
        protected int _infoItemNumberTextFontSize = 75;
        
        [SerializeField]
        protected int _infoItemDashHeight = 13;


        [SerializeField, Header("InfoView")]
        protected TournamentActionInfoItem _actionInfoItemPrefab;

        [SerializeField]
        protected TournamentActionInfoItemGroup _actionInfoItemGroupPrefab;

        [SerializeField]
        protected RectTransform _tournamentActionsList;
        
        [SerializeField]
        protected Text _InfoText;

        [SerializeField]
        protected Text _footNoteText;

        [SerializeField]
        protected Image _footNoteImage;
        
        [SerializeField]
        protected GameObject _footNoteImageContainer;

        /// <summary>
        /// Cached so that AlignTimerText reuses one wait object on every run.
        /// </summary>
        protected readonly WaitForSeconds _oneSecondWait = new WaitForSeconds(1);

        /// <summary>
        /// Row count and current-player index from the last SetLeaderboard call; both count tier
        /// header rows as well as player rows.
        /// </summary>
        protected int _leaderboardListCount;
        
        protected int _currentPlayerIndex;

        /// <summary>
        /// Objects that were under the actions list when Initialize ran, before any action groups
        /// existed; SetInfo passes them to ClearChildren.
        /// </summary>
        protected RectTransform[] _tournamentActionsListLockedChildren;

        protected BaseTrialLeaderboardView()
        {

        }

        public event Action OnLeaderboardShowRequest;
        public event Action OnViewEnabled;
        public event Action OnViewDisabled;

        public virtual void Initialize(ScriptableTournamentBundle visualConfiguration)
        {
            _InfoText.text = visualConfiguration.TopDescriptionText2;
            _InfoText.color = visualConfiguration.TopDescriptionTextColor;
            _footNoteText.text = visualConfiguration.BottomDescriptionText;
            _footNoteText.color = visualConfiguration.BottomDescriptionTextColor;
            // The footnote image container is hidden when the bundle has no sprite, and sprite and
            // colour are assigned only when it has one.
            var isImageEnabled = visualConfiguration.BottomDescriptionSprite != null;
            _footNoteImageContainer.SafeSetActive(isImageEnabled);
            if (isImageEnabled)
            {
                _footNoteImage.sprite = visualConfiguration.BottomDescriptionSprite;
                _footNoteImage.color = visualConfiguration.BottomDescriptionSpriteColor;
            }
            
            _eventEndText.color = visualConfiguration.UITimerTextColor;
            _eventEndDescriptionText.color = visualConfiguration.UITimerEndsInTextColor;

            // Timer images take the ends-in text colour, not a separate image colour.
            foreach (var image in _timerImages)
            {
                image.color = visualConfiguration.UITimerEndsInTextColor;
            }

            foreach (var div in _divs)
            {
                div.color = visualConfiguration.DivColor;
            }

            // Because no includeInactive argument is given, only active objects are captured, and
            // the list's own RectTransform is included.
            _tournamentActionsListLockedChildren = _tournamentActionsList.GetComponentsInChildren<RectTransform>();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Raised on every enable, so the mediator resets its fetched flag and registers back
            // handling each time the view reappears.
            OnViewEnabled.SafeInvoke();
        }

        protected override void OnDisable()
        {
            OnViewDisabled.SafeInvoke();
            base.OnDisable();
        }

        protected IEnumerator AlignTimerText()
        {
            // The timer layout group is on for one second to arrange the timer texts and then
            // turned off, so the arranged positions stay fixed until the next ShowLeaderboard.
            _timerLayoutGroup.enabled = true;

            yield return _oneSecondWait;

            _timerLayoutGroup.enabled = false;
        }

        /// <summary>
        /// Groups the trial's actions by visual configuration. Each configuration that has names
        /// collects, in action-list order, the actions whose ActionName it lists, and adds one
        /// entry only if at least one matched. Example: a configuration naming Roll and Steal, with
        /// actions Roll, Build and Steal, gives one entry holding Roll and Steal. Build appears
        /// only if another configuration names it, and an action named by two configurations
        /// appears in both entries.
        /// </summary>
        protected List<TournamentActionInfoVisualData> GetTournamentActiveActionVisualSettingList(List<TournamentActionInfo> actionInfoList, List<TournamentActionInfoConfiguraration> bundleSettingsList)
        {
            var settingsList = new List<TournamentActionInfoVisualData>();
            
            // With no configurations, the result is empty and no action groups are built.
            if (bundleSettingsList.IsNullOrEmpty()){
                return settingsList;
            }

            foreach (var configuration in bundleSettingsList)
            {

                if (configuration.ActionNames.IsNullOrEmpty())
                {
                    continue;
                }

                TournamentActionInfoVisualData tournamentActiveActionData = null;

                foreach (var actionData in actionInfoList)
                {

                    if (!configuration.ActionNames.Contains(actionData.ActionName))
                    {
                        continue;
                    }

                    // Created on the first match, so configurations that match nothing add no
                    // entry.
                    if (tournamentActiveActionData == null)
                    {
                        tournamentActiveActionData = new TournamentActionInfoVisualData
                        {
                            Icon = configuration.Icon,
                            IconColor = configuration.IconColor,
                            TextColor = configuration.TextColor,
                            BackgroundColor = configuration.BackgroundColor,
                            DottedLineColor = configuration.DottedLineColor,
                            TournamentActionsInfo = new List<TournamentActionInfo>()
                        };
                    }

                    tournamentActiveActionData.TournamentActionsInfo.Add(actionData);
                }

                if (tournamentActiveActionData != null)
                {
                    settingsList.Add(tournamentActiveActionData);
                }
            }

            return settingsList;
        }
    
        public virtual void SetLeaderboard(List<TournamentLeaderboardItemData> itemsData,
            IProfilePictureProvider profilePictureProvider, IPlayerTrialService trialService,
            IPlayerTrialData trialData)
        {
            // FindIndex returns -1 when no row belongs to the current player;
            // SetLeaderboardOnCurrentPlayer clamps that value to 0.
            _currentPlayerIndex =
                itemsData.FindIndex(data => data.IsCurrentPlayer);
            _leaderboardListCount = itemsData.Count;

            // Each call builds a new provider over the given rows and sets the dynamic list up
            // with it.
            var playerListProvider = new TournamentLeaderboardPlayerListProvider(_leaderboardItemPrefab,
                itemsData, profilePictureProvider, _itemHeight, trialService, trialData.TrialVisualConfiguration);
            _leaderboardList.Setup(playerListProvider);
        }

        public virtual void SetInfo(IPlayerTrialData trialData)
        {
            // Without action info the method returns before touching texts or the actions list, so
            // the Initialize defaults and any earlier action groups remain.
            if (trialData.TrialActionInfo.IsNullOrEmpty())
            {
                return;
            }
            var trialInfo = trialData.TrialDescriptionData;
            var actionInfoList = trialData.TrialActionInfo;
            var trialVisualConfiguration = trialData.TrialVisualConfiguration;
            
            // Description texts are replaced only by non-null values, so missing fields keep the
            // bundle's defaults.
            if (trialInfo != null)
            {
                if (trialInfo.TournamentDescription2 != null)
                {
                    _InfoText.text = trialInfo.TournamentDescription2;
                }

                if (trialInfo.TournamentDescription3 != null)
                {
                    _footNoteText.text = trialInfo.TournamentDescription3;
                }
            }

            _tournamentActionsList.ClearChildren(_tournamentActionsListLockedChildren);

            var bundleSettingsList = trialVisualConfiguration.ActionsInfoConfiguraration.ToList();

            var tournamentActiveActionsVisualData = GetTournamentActiveActionVisualSettingList(actionInfoList, bundleSettingsList);

            var tournamentActionInfoVisualConfiguration = new TournamentActionInfoVisualConfiguration
            {
                InfoItemHeight = _infoItemHeight,
                InfoItemDescriptionTextFontSize = _infoItemDescriptionTextFontSize,
                InfoItemDashHeight = _infoItemDashHeight,
                InfoItemNumberTextFontSize = _infoItemNumberTextFontSize
            };
            foreach (var itemInfo in tournamentActiveActionsVisualData)
            {
                // Passing false keeps each group's local position, rotation and scale relative to
                // the list rather than its world placement. A failed cast is logged and that group
                // is skipped.
                var newActionItemGroup =
                    Instantiate(_actionInfoItemGroupPrefab, _tournamentActionsList, false) as
                        TournamentActionInfoItemGroup;
                if (newActionItemGroup == null)
                {
                    JalsaVio.Log("Error creating ActionInfoItemGroup", LogLevelType.Error);
                    continue;
                }

                newActionItemGroup.SetData(_actionInfoItemPrefab, itemInfo, trialVisualConfiguration.CollectibleSprite,
                    tournamentActionInfoVisualConfiguration);
            }
        }

        public void SetEndEventTimer(TimeSpan timeUntilEventEnd)
        {
            _eventEndText.text =
                StringFormattingUtils.ToTimerDisplayFormat(timeUntilEventEnd, true);
        }

        public void SetLeaderboardOnCurrentPlayer()
        {
            // InverseLerp maps the index to a 0 to 1 position, so index 10 of 40 rows gives 0.25.
            // A missing player (-1) becomes 0, and with zero rows InverseLerp returns 0.
            var leaderboardFocusPosition = Mathf.InverseLerp(0, _leaderboardListCount, Mathf.Max(0, _currentPlayerIndex));
            _leaderboardList.ScrollTo(leaderboardFocusPosition);
        }

        public virtual void ShowLeaderboard()
        {
            // The mediator answers this event by setting the loading indicator before the timer
            // alignment starts.
            OnLeaderboardShowRequest.SafeInvoke();
            StartCoroutine(AlignTimerText());
        }

        public virtual void SetLoadingIndicator(bool isEnabled)
        {
            _loadingIndicator.SetActive(isEnabled);
        }

        public virtual void ClearLeaderboard()
        {
            _leaderboardList.Clear();
        }

        public virtual void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager)
        {
            // Screen adjustment is forwarded only to the leaderboard list.
            _leaderboardList.AdjustUIToScreenSize(canvasScreenManager);
        }
    }
}
