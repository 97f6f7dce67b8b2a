/*
 * Runs a mini-game round as a chain of coroutines. Init must come first: it wires the exported
 * connections and values into the camera, UI, enemy, optional collectable and timer. StartMiniGame
 * raises the difficulty iteration and runs Process, which plays the configured scenarios in a
 * fixed order around the UI's input step, hit evaluation and target check, then raises the reward
 * signals and calls the completion callback. PlayScenarioSequence runs each scenario item, mapping
 * function names to local methods. isResultHigh is set once per round and read by the later steps
 * of that round.
 */
using System.Collections;
using System.Collections.Generic;
using BoardKings;
using UnityEngine;
using BoardKings.GameCamera;
using System;
using strange.extensions.signal.impl;
using BoardKings.LayoutGame;


namespace MiniGames
{
    public class MiniGameManager : MonoBehaviour
    {   
        public MiniGameDataConnections Connections;
        public MiniGameDataValues Values;
        public LayoutGameCameraDriver Cam;
        public MiniGameEnemy Enemy;
        public MiniGameChooseOneManager ChooseManager;
        
        /// <summary>
        /// OnPrepareForReward is raised with RewardCameraPoint before the camera outro.
        /// OnGameFinishedReward is raised with Reward_AtoB_Point only when HasReward is true.
        /// </summary>
        public Signal<Transform> OnPrepareForReward = new Signal<Transform>();
        public Signal<Transform> OnGameFinishedReward = new Signal<Transform>();
        public float _inputResult;
        /// <summary>
        /// Set only by IsGameTargetReached under ReachProgression, and cleared by the replay
        /// branch. StartMiniGameProcess uses it to choose between a fresh round and a replay.
        /// </summary>
        public bool IsTargetReached;
        ILayoutGameUIDispalyer _ui;
       
        Action _onGameTargetReached;
        UiTimerData _timerData;
        CollectableObject _collectable;
        /// <summary>
        /// The high/low result of the latest UI activation. It drives the choice of scenario, the
        /// OnHighResult target check, ApplyDamage and SwitchLowHighObject.
        /// </summary>
        bool isResultHigh;

        static Dictionary<string, int> blo;

        /// <summary>
        /// Stores the data and initialises the camera and UI, then attaches a CollectableObject to
        /// the reward object if there is one. It then either sets up or hides the progress display,
        /// passes _ui.ShowDamage to the enemy as a callback and arms the timer.
        /// Values.TargetData.EnemyData and its UiData are read without null checks.
        /// </summary>
        public void Init(MiniGameExportData data, ILayoutGameUIDispalyer ui, ICameraTransitioner cameraTransitioner, Action onGameTargetReached = null, bool showUi = true)
        {
            Connections = data.Connections;
            Values = data.Values;
            _ui = ui;
            _onGameTargetReached = onGameTargetReached;
            
            Cam.Init(Connections.Camera, cameraTransitioner);
            _ui.Init(Connections, Values, ChooseManager);

            
            if (Connections.CollectableReward != null) 
            {
                // The later _collectable calls are guarded by the same CollectableReward check, so
                // they only run when the component was added here.
                _collectable = Connections.CollectableReward.AddComponent<CollectableObject>();
                _collectable.Init(null);
            }

           
            if (showUi && Values.TargetData.EnemyData.UiData.ProgressData.HaveProgress && Connections.UiPointProgress != null)
            {
                _ui.InitProgress(Values.TargetData.EnemyData);
            }
            else
            {
                _ui.HideProgress();
            }
            
            Enemy.Init(Values.TargetData.EnemyData, _ui.ShowDamage); 
            
            // UiTimerData is a class, so this is the same object as Values...TimerData. When
            // TimerCompleteSequence refills SecondsTillRefresh, SetupTimer reads the new value
            // through Values.
            _timerData = Values.TargetData.EnemyData.UiData.TimerData;
            
            SetupTimer();
        }
        public void StartMiniGame(Action onComplete = null)
        {
            StartCoroutine(StartMiniGameProcess(onComplete));
        }

        /// <summary>
        /// The iteration counter rises on every call, including replays. If the target was reached
        /// and replay is off, no round runs and onComplete is not called.
        /// </summary>
        IEnumerator StartMiniGameProcess(Action onComplete)
        {
            Values.UiData.DifficultyData.CurrentIteration++;
            
            if (Connections.CollectableReward != null)
            {
                _collectable.ResetTrigger();
            }

            if (!IsTargetReached)
            {
                // Process is started without being awaited, so this coroutine ends at once in the
                // fresh-round case.
                StartCoroutine(Process(onComplete));
            }
            else
            {
                if (Values.TargetData.EnemyData.RePlayData.IsRePlayable)
                {
                    // A replay resets the flag, the enemy and the progress UI, plays the
                    // next-iteration scenario to the end, and only then starts a normal round.
                    IsTargetReached = false;
					Enemy.Reset();
                    _ui.ResetProgress();
					
                    yield return StartCoroutine(PlayScenarioSequence(Connections.ScenarioOnStartNextIterationInReplayableGame));
                    StartCoroutine(Process(onComplete));
                }
            }
        }

        IEnumerator Process(Action onComplete = null)
        {
            // The raycaster is enabled only after the camera intro has finished, before any
            // scenario or UI input runs.
            yield return Cam.Intro();
            Cam.Raycaster.enabled = true;
            
            yield return StartCoroutine(PlayScenarioSequence(Connections.ScenarioOnStart));
            yield return StartCoroutine(_ui.Activate());
            // Read once, right after Activate ends, so every later step of this round sees the
            // same result.
            isResultHigh = _ui.IsResultHigh();
            yield return StartCoroutine(PlayScenarioSequence(Connections.ScenarioOnInputResulRecived));
           
            Scenario choosenScenario = ChooseScenarioBySesionResult(isResultHigh);
            yield return StartCoroutine(PlayScenarioSequence(choosenScenario));
            
            // Checked after the high/low scenario, so any ApplyDamage or DecreaseProgression items
            // in that scenario have already changed the enemy progression that ReachProgression
            // tests.
            if (IsGameTargetReached())
            {
                yield return StartCoroutine(PlayScenarioSequence(Connections.ScenarioOnFatalHit));
                yield return StartCoroutine(PlayScenarioSequence(Connections.ScenarioOnGameTargetReached));
                
                if (Connections.CollectableReward != null)
                {
                    // Waits until the collectable reports that it was collected, and only then
                    // plays the collect scenario.
                    yield return  StartCoroutine(_collectable.WaitToCollect());
                    yield return StartCoroutine(PlayScenarioSequence(Connections.ScenarioOnCollect));
                }
            }
            else
            {
                yield return StartCoroutine(PlayScenarioSequence(Connections.ScenarioOnNonFatalHit));
            }

           

            OnPrepareForReward.Dispatch(Connections.RewardCameraPoint);
            
            
            yield return Cam.Outro();
            
            
            if (HasReward())
            {
                OnGameFinishedReward.Dispatch(Connections.Reward_AtoB_Point);
                yield return StartCoroutine(PlayScenarioSequence(Connections.ScenarioOnFinalReward));
            }
            ActivateCallBack(onComplete);
        }

        /// <summary>
        /// PointerDistance succeeds when the offset's magnitude is below SuccessPrecision: an
        /// offset of -0.15 with precision 0.2 passes, while 0.25 fails. ChooseOne succeeds only
        /// when the result is exactly 1. Any other processing type returns false.
        /// </summary>
        private bool ProcessInputResult(float inputResult)
        {
            switch (Values.UiData.ProcessingType)
            {
                case MiniGameUiProcessingType.PointerDistance:
                    if (Mathf.Abs(inputResult) < Values.UiData.IndicatorData.SuccessPrecision)
                    {
                        return true;
                    }
                    break;
                case MiniGameUiProcessingType.ChooseOne:
                    if (inputResult == 1)
                    {
                        return true;
                    }
                    break;
                
            }

            return false;
        }

        
        Scenario ChooseScenarioBySesionResult(bool isSesionResultIsHigh)
        {
            if (isSesionResultIsHigh)
            {
                 return  Connections.ScenarioOnHighResalt;
            }
            return  Connections.ScenarioOnLowResalt;
        }

        bool HasReward()
         {
             return Values.Reward.IsZero == false;
         }

        /// <summary>
        /// OnHighResultGameTargetReached returns the round's high result but leaves IsTargetReached
        /// false, so those games never take the replay branch. ReachProgression asks the enemy and
        /// latches IsTargetReached when progression is reached.
        /// </summary>
        bool IsGameTargetReached()
        {
            switch (Values.TargetData.TargetType)
            {
                case MiniGameTargetType.OnHighResultGameTargetReached:
                    if (isResultHigh)
                    {
                        return true;
                    }

                    break;
                case MiniGameTargetType.ReachProgression:
                    if (Enemy.ProgressionReached)
                    {
                        IsTargetReached = true;
                        return true;
                    }

                    break;
            }

            return false;
        }

        /// <summary>
        /// Runs items in list order. Animation items and Wait are awaited, while the other
        /// functions run at once within the same frame, and unknown function names are skipped. The
        /// final yield means even an empty scenario takes one frame.
        /// </summary>
        IEnumerator PlayScenarioSequence(Scenario scenario)
        {
            foreach (var item in scenario.Items)
            {

                switch (item.Type)
                {
                    case ActionItemType.Animation:
                        yield return StartCoroutine(MiniGameHelper.ActivateTrigger(item.Anim, item.Name, item.PlayParalel, item.Value));
                        break;
                    case ActionItemType.Function:
                        // These literals must equal the functionName strings saved by the tool,
                        // because matching is by exact string.
                        switch (item.Name)
                        {
                            case "ApplyDamage":
                                ApplyDamage(item);
                                break;
                            case "Reset":
                                Reset(item);
                                break;
                            case "UpdateProgress":
                                UpdateProgress(item);
                                break;
                            case "UpdateTimer":
                                UpdateTimer(item);
                                break;
                            case "DecreaseProgression":
                                DecreaseProgression(item);
                                break;
                            case "Wait":
                                yield return StartCoroutine(Wait(item));
                                break;
                            case "SwitchLowHighObject":
                                SwitchLowHighObject(isResultHigh, Connections.SwitchableObjectData);
                                break;
                            case "HideUi":
                                HideUi();
                                break;
                            case "ShowUi":
                                ShowUi();
                                break;
                        }

                        break;
                }
            }
            yield return null;
        }

        public void OnInputSucces( float uiResult)
        {
          _inputResult = uiResult;
        }

        void ActivateCallBack(Action action)
        {
            action?.Invoke();
        }

        void OnTimerComplete()
        {
            StartCoroutine(TimerCompleteSequence());
        }
        /// <summary>
        /// Plays the timer-complete scenario, refills SecondsTillRefresh from SecondsRefreshTotal
        /// and re-arms the timer. This repeats the countdown until the enemy progression ends or
        /// HaveTimer is off.
        /// </summary>
        IEnumerator TimerCompleteSequence()
        {
            yield return StartCoroutine(PlayScenarioSequence(Connections.ScenarioOnTimerComplete));
            _timerData.SecondsTillRefresh = _timerData.SecondsRefreshTotal;
            SetupTimer();
        }

        void SetupTimer()
        {
            // Clears the timer instead of arming it when progression is reached, when the enemy
            // has no progression, or when no timer is configured.
            if (Enemy.ProgressionReached || Enemy.ProgressionNone || !_timerData.HaveTimer)
            {
                _ui.ResetTimer();    
                return;
            } 
            _ui.SetupTimer(Values.TargetData.EnemyData.UiData.TimerData.SecondsTillRefresh, OnTimerComplete);
        }

        void HideUi()
        {
            _ui.Hide();
        }

        void ShowUi()
        {
            _ui.Show();
        }


        void Reset(ActionItem item)
        {

        }
        
        void UpdateTimer(ActionItem item)
        {
            
        }

        void UpdateProgress(ActionItem item)
        {
          
           _ui.SetProgress( Enemy.Data.ProgressionData );
        }

        void DecreaseProgression(ActionItem item)
        {
          Enemy.DecreaseProgression();
        }

        void ApplyDamage(ActionItem item)
        {
            // The damage depends on this round's high/low result. The timer is checked again
            // afterwards, so it is cleared once this hit completes the progression.
            Enemy.ApplyDamage(isResultHigh);
            SetupTimer();
        }
        
        IEnumerator Wait(ActionItem item)
        {
            // WaitForSeconds counts scaled game time, so item.Value seconds stretch or shrink with
            // Time.timeScale.
            yield return new WaitForSeconds(item.Value);
        }

        void SwitchLowHighObject(bool isHighResult, MiniGameSwitchableObjectData switchable)
        {
            if (switchable != null)
            {
                switchable.Switch(isHighResult);
            }
        }

        public void Dispose()
        {
            // Cleans up only the choose-one manager.
            ChooseManager.Clean();
        }

    }
}
