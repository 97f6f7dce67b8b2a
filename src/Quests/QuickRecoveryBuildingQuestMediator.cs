/*
 * Mediates the quick-recovery quest view by linking its signals to server requests, a ticker timer
 * and rebuild requests. On view setup it reads the building's upgrade data and formula. If a
 * recovery timestamp already exists it resumes the countdown; otherwise it shows the full wait
 * with zero progress. Starting asks the server for a timestamp, starts the ticker and arms a flag
 * so the view's next ReadyForCrane call dispatches QuickRecoveryActivatedSignal once. Each tick
 * recomputes the gem price, affordability, time left and progress until time runs out. Ending for
 * free or buying with gems sends a single building-upgrade request.
 */
using strange.extensions.mediation.impl;
using System;
using UnityEngine;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.Scriptables;
using BoardKings.Building;
using BoardKings.Building.Communication;
using BoardKings.Building.Signals;
using BoardKings.Timing.Timer;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Game.Communication;
using BoardKings.Game.Signals;

namespace BoardKings.Quests
{
    public class QuickRecoveryBuildingQuestMediator : BaseBuildingQuestMediator
    {
        private const int DEFAULT_NORMALIZED_PERCENTAGE_VALUE = 0;

        [Inject]
        public QuickRecoveryBuildingQuestView MediatedQuickRecoveryBuildingQuestView { get; private set; }

        [Inject]
        public ITimerRunner TimerRunner { get; private set; }

        [Inject]
        public IGameServerMediatorService GameServerMediatorService { get; private set; }

        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        [Inject]
        public ShowPopupSignal ShowPopupSignal { get; private set; }

        [Inject]
        public QuickRecoveryActivatedSignal QuickRecoverSignal { get; private set; }

        protected override BaseBuildingQuestView MediatedBaseBuildingQuestView
        {
            get
            {
                return MediatedQuickRecoveryBuildingQuestView;
            }
        }

        /// <summary>
        /// Holds the running ticker, or null when none runs. StopTickerTimer is the only place that
        /// clears it.
        /// </summary>
        private BoardKings.Timing.Timer.Timer _tickerTimer;

        private BuildingUpgradeData _buildingUpgradeData;

        private BuildingFormula _quickRecoveryFormula;

        /// <summary>
        /// The price passed to the view and to the upgrade request. Each tick overwrites its
        /// premium currency, and a free end resets it to Zero.
        /// </summary>
        private Economy.BKResource _currentPrice;

        /// <summary>
        /// _startTime comes from the server timestamp and _endTime from the formula, with
        /// _totalWaitTime = _endTime - _startTime. For example, a start of 1000 and an end of 4600
        /// give 3600.
        /// </summary>
        private long _startTime;
        private long _endTime;
        private long _totalWaitTime;

        /// <summary>
        /// Set after the first rebuild dispatch and never cleared in this class, so any later end
        /// or purchase clicks from this mediator are ignored.
        /// </summary>
        private bool _requestingRebuild;
        /// <summary>
        /// True only between a fresh server-confirmed start and the next ReadyForCrane call.
        /// </summary>
        private bool _anticipatingCrane;

        public override void OnRegister()
        {
            base.OnRegister();
            MediatedQuickRecoveryBuildingQuestView.StartQuestClickedSignal.AddListener(RequestRecoveryStart);
            MediatedQuickRecoveryBuildingQuestView.EndQuestClickedSignal.AddListener(RecoveryQuestEnd);
            MediatedQuickRecoveryBuildingQuestView.TryPurchaseWithGems.AddListener(AttemptToPurchaseWithGems);
            MediatedQuickRecoveryBuildingQuestView.ReadyForCraneSignal.AddListener(ReadyForCrane);
        }

        public override void OnRemove()
        {
            base.OnRemove();
            MediatedQuickRecoveryBuildingQuestView.StartQuestClickedSignal.RemoveListener(RequestRecoveryStart);
            MediatedQuickRecoveryBuildingQuestView.EndQuestClickedSignal.RemoveListener(RecoveryQuestEnd);
            MediatedQuickRecoveryBuildingQuestView.TryPurchaseWithGems.RemoveListener(AttemptToPurchaseWithGems);
            MediatedQuickRecoveryBuildingQuestView.ReadyForCraneSignal.RemoveListener(ReadyForCrane);
            // Stops the ticker so its callback no longer updates a view that has been removed.
            StopTickerTimer();
        }

        /// <summary>
        /// Left empty because the ticker refreshes affordability through UpdateGemsPrice instead.
        /// </summary>
        protected override void UpdateViewAffordability()
        {
        }

        protected override void OnViewSetup()
        {
            base.OnViewSetup();
            SetupRecoveryData();
            // The start button is always shown first; the view swaps in the gem button once the
            // timer starts.
            MediatedQuickRecoveryBuildingQuestView.ApplyStartQuestButton();
            // A stored timestamp means recovery is already running, so it resumes with inProgress
            // true, which skips the start animation and the analytics event.
            if (_buildingUpgradeData.QuickRecoveryStartedTimeStamp.HasValue)
            {
                StartRecoveryQuest(true);
            }
            else
            {
                // The zero constant goes in the start-time position, and the result is used
                // directly as a tick count for the whole wait.
                long totalWaitTime = QuestModel.CalculateQuickRecoveryEndTime(_quickRecoveryFormula, _buildingUpgradeData, DEFAULT_NORMALIZED_PERCENTAGE_VALUE);
                TimeSpan totalTime = TimeSpan.FromTicks(totalWaitTime);
                MediatedQuickRecoveryBuildingQuestView.UpdateTimer(totalTime, DEFAULT_NORMALIZED_PERCENTAGE_VALUE);
            }
        }

        private void SetupRecoveryData()
        {
            _buildingUpgradeData = MediatedQuickRecoveryBuildingQuestView.QuestData.UpgradeData;
            _quickRecoveryFormula = LoginSettingsModel.LoginSettings.BuildingFormula;
        }

        private void RequestRecoveryStart()
        {
            // The timestamp is stored and the quest started only in the server's success callback.
            GameServerMediatorService.RequestStartQuickRecoveryQuest(_buildingUpgradeData.BuildingIndexToUpgrade).Then((ServerResponseStartQuickRecovery response) => {
                _buildingUpgradeData.QuickRecoveryStartedTimeStamp = response.QuickRecoveryStartedTimeStamp;
                StartRecoveryQuest(false);
                // Armed after StartRecoveryQuest so that the crane signal fires when the view next
                // closes its bubble.
                _anticipatingCrane = true;
            });
        }

        private void RecoveryQuestEnd()
        {
            // The timer has finished, so the rebuild is requested with a zero visual price.
            _currentPrice = Economy.BKResource.Zero;
            RequestRebuild();
        }

        private void AttemptToPurchaseWithGems()
        {
            // Compares against the price the ticker last computed. If the player can't afford it,
            // an out-of-gems popup opens at critical priority.
            if (ResourcesModel.CanPlayerAffordResource(_currentPrice))
            {
                RequestRebuild(true);
            }
            else
            {
                ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.OutOfGems, null, PopupPriorityType.Critical));
            }
        }
        private void ReadyForCrane()
        {
            // The flag is cleared after dispatching, so the crane fires once for each fresh start.
            if (!_anticipatingCrane)
            {
                return;
            }
            QuickRecoverSignal.Dispatch(_buildingUpgradeData);
            _anticipatingCrane = false;
        }

        private void RequestRebuild(bool usedGems = false)
        {
            // Stops repeated requests from double clicks or from both the free and the paid paths
            // firing.
            if (_requestingRebuild)
            {
                return;
            }
            RequestBuildingUpgradeSignal.Dispatch(new BuildingUpgradeRequestContext
            {
                QuestData = _buildingUpgradeData,
                VisualPrice = _currentPrice,
                IsFromQuestMenu = false
            });
            _requestingRebuild = true;
        }

        private void StartRecoveryQuest(bool inProgress = false)
        {
            if (!_buildingUpgradeData.QuickRecoveryStartedTimeStamp.HasValue)
            {
                return;
            }
            InitializeQuestTime(_buildingUpgradeData.QuickRecoveryStartedTimeStamp.Value);
            // If the end time has already passed, for example when the quest is reopened late, the
            // view goes straight to the ready state and no ticker starts.
            if (!DidTimerEnd())
            {
                MediatedQuickRecoveryBuildingQuestView.OnTimerStart(inProgress);
                StartTickerTimer(inProgress);
            }
            else
            {
                MediatedQuickRecoveryBuildingQuestView.OnTimerEnd();
            }
        }

        private void InitializeQuestTime(long? startTime)
        {
            if (!startTime.HasValue)
            {
                return;
            }
            _startTime = startTime.Value;
            _endTime = QuestModel.CalculateQuickRecoveryEndTime(_quickRecoveryFormula, _buildingUpgradeData, _startTime);
            // Keeps the total wait so that the price and the progress fraction can be derived from
            // it on each tick.
            _totalWaitTime = _endTime - startTime.Value;
        }

        private int CalculateCurrentPrice()
        {
            // QuestModel works out the price from the formula, the upgrade data and the total wait
            // length. The ticker calls this on every tick.
            return QuestModel.CalculateQuickRecoveryQuestCurrentPrice(_quickRecoveryFormula, _buildingUpgradeData, _totalWaitTime);
        }

        private void StartTickerTimer(bool inProgress)
        {
            // Stops any earlier ticker first so that two callbacks never update the view at once.
            StopTickerTimer();
            // Analytics are sent only for a fresh start, not when a running recovery is resumed.
            if(!inProgress) {
                ReportTimerStartToAnalytics(TimeToRecoveryEnd(), CalculateCurrentPrice());
            }
            // Runs with a 1-second interval argument. The callback stops the timer itself once no
            // time remains.
            _tickerTimer = TimerRunner.FireTimer(1f, (BaseTimer timer) =>
            {
                TimeSpan timeLeft = TimeToRecoveryEnd();
                _currentPrice.PremiumCurrency = CalculateCurrentPrice();
                // Affordability is checked on the premium currency alone, using a new resource.
                bool canAfford = ResourcesModel.CanPlayerAffordResource(new Economy.BKResource()
                {
                    PremiumCurrency = _currentPrice.PremiumCurrency
                });
                MediatedQuickRecoveryBuildingQuestView.UpdateGemsPrice(_currentPrice.PremiumCurrency, canAfford);

                // When time reaches zero the view switches to ready-to-rebuild and the ticker
                // stops. Otherwise the countdown and the progress fill are updated.
                if (timeLeft <= TimeSpan.Zero)
                {
                    MediatedQuickRecoveryBuildingQuestView.OnTimerEnd();
                    StopTickerTimer();
                }
                else
                {
                    MediatedQuickRecoveryBuildingQuestView.UpdateTimer(timeLeft, GetProgressNormalizedPercentage());
                }
            }, true, 0f, false);
        }

        private void StopTickerTimer()
        {
            if (_tickerTimer == null)
            {
                return;
            }
            _tickerTimer.Stop();
            _tickerTimer = null;
        }

        private TimeSpan TimeToRecoveryEnd()
        {
            return QuestModel.TimeToRecoveryEnd(_endTime);
        }

        private bool DidTimerEnd()
        {
            return QuestModel.DidRecoveryTimerEnd(_endTime);
        }

        private float GetProgressNormalizedPercentage()
        {
            return QuestModel.GetRecoveryProgressNormalizedPercentage(_startTime, _totalWaitTime);
        }

        private void ReportTimerStartToAnalytics(TimeSpan timeLeft, int gemPrice)
        {
            TimeSpan timeSpan = timeLeft;
            // The cast truncates, so 90.7 seconds are reported as 90.
            int timeInSeconds = (int)timeSpan.TotalSeconds;
            BKAnalyticsEventQuickRecoveryStartTimer timerEvent = new BKAnalyticsEventQuickRecoveryStartTimer(_buildingUpgradeData.BuildingIndexToUpgrade, timeInSeconds, gemPrice);
            BKAnalyticsManager.SendSessionEvent(timerEvent);
        }
    }
}
