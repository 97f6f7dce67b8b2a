/*
 * Connects the train service's signals to the train view, turning each request into a timed train
 * move and managing the looping train sound. A trip away starts with a move from the station at
 * mid-track to one end, and then the view loops. When the loop-end signal arrives, the train comes
 * in from the opposite end and stops at mid-track; the sound then fades and the arrival signal
 * fires. The departure direction is kept in a field so the arrival knows which end to enter from.
 * Every frame the view animates is stored in the service and rebroadcast through it.
 */
namespace BoardKings.TrainSystem
{
    using strange.extensions.mediation.impl;
    using System;
    using UnityEngine;
    using BoardKings.Board;
    using BoardKings.Utils.StrangeIOC;
    using BoardKings.Dice.Signals;
    using RSG;
    using BoardKings.Audio.SFX;
    using BoardKings.Board.Signals;
    using BoardKings.Building;
    using BoardKings.Themes;
    using BoardKings.Themes.Data;
    using BoardKings.Themes.Signals;
    using BoardKings.Logs;
    using MideRel.Logs;
    using BoardKings.Audio.PlaybackToken;
    using global::Utils.GUI;
    using MideRel.Extensions;

    public class TrainSystemMediator : BaseMediator<TrainSystemView>
    {
        private const string LOGGER_PREFIX = "TrainSystem";
        /// <summary>
        /// Multipliers on the view's base train speed, chosen by GetSpeed. With a base speed of 5,
        /// Slow moves at 3.75 and Fast at 12.5 units per second.
        /// </summary>
        private const float SLOW_TRAIN_SPEED_FACTOR = 0.75f;
        private const float FAST_TRAIN_SPEED_FACTOR = 2.5f;
        /// <summary>
        /// Track positions are fractions from the rear end (0) to the front end (1). The station
        /// sits at 0.5, and departures and arrivals run between it and the quarter points or, for
        /// short rides, 0.4 and 0.6.
        /// </summary>
        private const float MID_TRACK = 0.5f;
        private const float FRONT_TRACK_HALF = 0.75f;
        private const float REAR_TRACK_HALF = 0.25f;
        private const float REAR_TRACK_SHORT_LENGTH = 0.4f;
        private const float FRONT_TRACK_SHORT_LENGTH = 0.6f;
        private const float TRAIN_SOUND_FADE_OUT_DURATION = 0.4f;
        private const float TRAIN_SOUND_FADE_IN_DURATION = 0.4f;

        /// <summary>
        /// Created in Initialize after injection, so it is usable only once PostConstruct has run.
        /// </summary>
        private MideRel.Logs.IJellyLogger _logger;

        /// <summary>
        /// Set by DepartFromStation and read when the loop ends, so the train re-enters from the
        /// end opposite the one it left toward.
        /// </summary>
        private TrainDirectionType _currentSequenceDirection;

        /// <summary>
        /// Token of the looping train sound. Null means no loop is playing, which
        /// FadeInTrainLoopSound relies on to refuse a second loop.
        /// </summary>
        private IAudioPlaybackToken _trainLoop;

        [Inject]
        public IBoardModel BoardModel { get; private set; }

        [Inject]
        public ISFXManager SFXManager { get; set; }

        [Inject]
        public BoardCreationFinishedSignal BoardCreationFinishedSignal { get; private set; }
        [Inject]
        public ITrainSystemService TrainSystemService { get; private set; }

        [Inject]
        public DiceHideSignal DiceHideSignal { get; private set; }

        [Inject]
        public ApplyNewThemeSignal ApplyNewThemeSignal { get; private set; }

        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }

        [Inject]
        public IThemeAssetsLoader ThemeAssetsLoader { get; private set; }

        [Inject]
        public ICanvasScreenManager CanvasScreenManager { get; private set; }

        [PostConstruct]
        public void Initialize()
        {
            _logger = BKLoggingService.GetLogger(LOGGER_PREFIX);
        }

        public override void OnRegister()
        {
            base.OnRegister();

            BoardCreationFinishedSignal.AddListener(OnBoardCreationFinished);
            TrainSystemService.EndTrainLoopSignal.AddListener(EndTrainLoop);
            TrainSystemService.FinallyDepartTrainFromLocalBoard.AddListener(FinallyDepartFromLocalBoard);
            TrainSystemService.TrainEnterLocalBoardStation.AddListener(InitiallyEnterLocalBoard);
            TrainSystemService.StartSequenceDepartToRemoteBoard.AddListener(LeaveFromLocalToRemoteBoard);
            TrainSystemService.StartSequenceDepartToLocalBoard.AddListener(LeaveFromRemoteToLocalBoard);
            // The service receives the view's sign and train transform so other code can reach
            // them through it; the sign starts hidden.
            TrainSystemService.TrainStationMinglePlayerSign = MediatedView.TrainStationMinglePlayerSign;
            TrainSystemService.TrainStationMinglePlayerSign.ShowHidePanel(false);
            TrainSystemService.CameraMovedToDefaultAfterPlayerUnloadSignal.AddListener(OnCameraMovedToDefaultAfterPlayerUnload);
            TrainSystemService.TrainTransform = MediatedView.TrainTransform;

            ApplyNewThemeSignal.AddListener(OnBoardSkinChanged);

            // Every frame the view animates is forwarded to OnTrainSystemAnimated.
            MediatedView.TrainSystemAnimating += OnTrainSystemAnimated;
            MediatedView.AdjustUIToScreenSize(CanvasScreenManager);
        }

        public override void OnRemove()
        {
            base.OnRemove();

            BoardCreationFinishedSignal.RemoveListener(OnBoardCreationFinished);
            TrainSystemService.EndTrainLoopSignal.RemoveListener(EndTrainLoop);
            TrainSystemService.FinallyDepartTrainFromLocalBoard.RemoveListener(FinallyDepartFromLocalBoard);
            TrainSystemService.TrainEnterLocalBoardStation.RemoveListener(InitiallyEnterLocalBoard);
            TrainSystemService.StartSequenceDepartToRemoteBoard.RemoveListener(LeaveFromLocalToRemoteBoard);
            TrainSystemService.StartSequenceDepartToLocalBoard.RemoveListener(LeaveFromRemoteToLocalBoard);
            TrainSystemService.CameraMovedToDefaultAfterPlayerUnloadSignal.RemoveListener(OnCameraMovedToDefaultAfterPlayerUnload);
            // The train transform is dropped from the service once this mediator is removed, so
            // readers of it must expect null afterwards.
            TrainSystemService.TrainTransform = null;

            ApplyNewThemeSignal.RemoveListener(OnBoardSkinChanged);

            MediatedView.TrainSystemAnimating -= OnTrainSystemAnimated;
        }

        private void OnCameraMovedToDefaultAfterPlayerUnload()
        {
            MediatedView.HideScenary();
        }

        private void OnTrainSystemAnimated(TrainMovementData movementData)
        {
            // The latest frame is kept on the service so later readers get the current camera and
            // train positions without waiting for the next dispatch.
            TrainSystemService.LastMovementData = movementData;
            TrainSystemService.TrainSystemAnimatingSignal.Dispatch(movementData);
        }

        private void OnBoardSkinChanged(IPromise<IBoardSkinData> skinDataPromise)
        {
            // The view is reskinned only once the skin data promise resolves.
            skinDataPromise.Then(skinData =>
            {
                MediatedView.ChangeTheme(skinData);
            });
        }

        private void LeaveFromLocalToRemoteBoard()
        {
            // The sound starts before the move so it fades in while the train pulls away.
            FadeInTrainLoopSound();
            _logger.Log("Departing from local to remote board", LogLevelType.Log);
            DepartFromStationToLoop(TrainDirectionType.Back);
        }

        private void LeaveFromRemoteToLocalBoard()
        {
            SFXManager.Play("StepOnTrainStation");
            FadeInTrainLoopSound();
            _logger.Log("Departing from remote to local board", LogLevelType.Log);
            DepartFromStationToLoop(TrainDirectionType.Front);
        }

        public void FadeInTrainLoopSound()
        {
            // A second start while a loop is playing is logged as an error and ignored, leaving
            // the existing token in place.
            if (_trainLoop != null)
            {
                _logger.Log("Already playing train loop", LogLevelType.Error);
                return;
            }

            _trainLoop = SFXManager.Play("TrainLoop", true);
            _trainLoop.VolumeControl.FadeIn(TRAIN_SOUND_FADE_IN_DURATION, 1);
        }
        
        public void FadeOutAndStopTrainLoopSound()
        {
            if (_trainLoop == null)
                return;

            // The field is cleared at once while the old token keeps fading and stops itself when
            // the fade ends, so a new loop may start during that fade.
            _trainLoop.VolumeControl.FadeOut(TRAIN_SOUND_FADE_OUT_DURATION, _trainLoop.Stop);
            _trainLoop = null;
        }
        #region Leave and Enter local board | Board and Train initialization

        private void OnBoardCreationFinished()
        {
            // The station is aligned on every board, but the train is parked only when the player
            // is not on it and the board is not the player's own. The dice are hidden in both
            // cases.
            AlignStationToCurrentBoard();
            if (TrainSystemService.IsOnTrain == false && BoardModel.IsOwnBoard == false)
            {
                // Setup builds the full track without animation. The train is then parked at the
                // station and an Idle frame is sent so listeners get its position.
                MediatedView.Setup();
                MediatedView.PlaceTrainInstantlyAt(MID_TRACK);
                MediatedView.FireTrainSystemAnimatedEvent(TrainModeType.Idle);
                MediatedView.SetTrainVisible(true);
            }
            DiceHideSignal.Dispatch();
        }

        private void AlignStationToCurrentBoard()
        {
            // Boards whose layout has no train anchor keep the current station placement.
            if (BoardModel.DefinitionLayout.Anchors == null || BoardModel.DefinitionLayout.Anchors.TrainWarp == null)
                return;

            Transform anchor = BoardModel.DefinitionLayout.Anchors.TrainWarp;
            // The sign is placed from the track position after SetTrackOrientation moves the
            // track, so it stands at this board's station.
            MediatedView.SetTrackOrientation(anchor);
            MediatedView.TrainStationMinglePlayerSign.PlaceForTrainStation(MediatedView.TrackPosition);
        }

        private Vector3 GetTrainStationBuildingWorldPosition()
        {
            BuildingTileData trainStationData = BoardModel.GetFirstBuildingByType(BuildingType.Airport);
            return trainStationData.Position;
        }

        private void InitiallyEnterLocalBoard(TrainDirectionType direction, TrainSpeedType speedType)
        {
            SFXManager.Play("StepOnTrainStation");
            _logger.Log("Entring local board for travel", LogLevelType.Log);
            // The track is laid out segment by segment first; only once that animation resolves
            // does the train pull in.
            AnimateTrackApperanceIn().Then(() =>
            {
                AnimateTrainEntranceToStation(direction, speedType);
            });
        }
        
        private strange.extensions.promise.api.IPromise AnimateTrackApperanceIn()
        {
            return MediatedView.SetupAnimated();
        }

        private void AnimateTrainEntranceToStation(TrainDirectionType direction = TrainDirectionType.Back, TrainSpeedType speedType = TrainSpeedType.Normal)
        {
            float speed = GetSpeed(speedType);
            // Enters as a short, decelerating ride without scenery. For example, direction Back
            // with Fast runs from 0.6 to 0.5 at 2.5 times the base speed.
            TrainArriveToStation(direction, TrainMoveType.Deccelerate, speed, true, false);
        }

        /// <summary>
        /// Any speed type other than Slow, Normal or Fast falls through to the base factor of 1.
        /// </summary>
        private float GetSpeed(TrainSpeedType speedType)
        {
            switch(speedType)
            {
                case TrainSpeedType.Slow : return SLOW_TRAIN_SPEED_FACTOR;
                case TrainSpeedType.Normal : return 1;
                case TrainSpeedType.Fast : return FAST_TRAIN_SPEED_FACTOR;
            }

            return 1;
        }

        private void FinallyDepartFromLocalBoard()
        {
            _logger.Log("Finally leaving local board", LogLevelType.Log);
            // Leaves toward the front end (0.5 to 0.75) and, when that move resolves, animates the
            // track away.
            DepartFromStation(TrainDirectionType.Front, TrainMoveType.Accelerate, OnTrainFinalExit);
        }

        private void OnTrainFinalExit()
        {
            _logger.Log("Train cleanup", LogLevelType.Log);
            MediatedView.CleanUpAnimated();
        }
        #endregion

        private void DepartFromStationToLoop(TrainDirectionType direction)
        {
            // The loop starts only after the departure move resolves, so the track never scrolls
            // while the train is still leaving the station.
            DepartFromStation(direction, TrainMoveType.AccelerateDecellerate, EnterTrainLoop);
        }

        private void DepartFromStationToStation(TrainDirectionType direction)
        {
            Action onTrainArrivedToMidTravert = () =>
            {
                TrainSystemService.TrainReachedMidWayBackToLocalBoard.Dispatch();
                TrainArriveToStation(direction, TrainMoveType.Deccelerate, 1f, false, true);
            };

            DepartFromStation(direction, TrainMoveType.Accelerate, onTrainArrivedToMidTravert);
        }

        /// <summary>
        /// Always starts at the station (0.5) and runs to the quarter point on the chosen side,
        /// with scenery shown and kept at the target end: Front goes to 0.75, Back to 0.25. Any
        /// other direction throws, after the departed signal has already gone out and the direction
        /// has been stored.
        /// </summary>
        private void DepartFromStation(TrainDirectionType direction, TrainMoveType trainMoveType, System.Action onEnd)
        {
            _logger.Log("Departing from station in direction " + direction, LogLevelType.Log);

            TrainSystemService.TrainDepartedFromStationSignal.Dispatch();
            _currentSequenceDirection = direction;

            float target = 0f;
            switch(direction)
            {
                case TrainDirectionType.Front : target = FRONT_TRACK_HALF; break;
                case TrainDirectionType.Back : target = REAR_TRACK_HALF; break;
                default : throw new Exception("Unknown direction " + direction);
            }

            MediatedView.MoveTrain(MID_TRACK, target, trainMoveType, true, true).Then(onEnd);
        }

        private void EnterTrainLoop()
        {
            _logger.Log("Entring train loop", LogLevelType.Log);
            // The view keeps looping until the next MoveTrain call stops it.
            MediatedView.LoopTrain(_currentSequenceDirection);
            TrainSystemService.TrainLoopStartedSignal.Dispatch();
        }

        private void EndStationToStationMove()
        {
            _logger.Log("Ending train loop", LogLevelType.Log);
            TrainArriveToStation(_currentSequenceDirection, TrainMoveType.Deccelerate, 1f, false, true);
        }

        private void EndTrainLoop()
        {
            _logger.Log("Ending train loop", LogLevelType.Log);
            // The loop-ended signal goes out before the arrival move starts.
            TrainSystemService.TrainLoopEndedSignal.Dispatch();
            // Uses the stored direction with a full-length ride. For example, after a Back
            // departure the train enters from 0.75 and eases to 0.5.
            TrainArriveToStation(_currentSequenceDirection, TrainMoveType.AccelerateDecellerate, 1f, false, true);
        }

        /// <summary>
        /// Arrivals start at the end opposite the travel direction and finish at the station. Front
        /// runs from 0.25 (0.4 if short) and Back from 0.75 (0.6 if short), so the train keeps
        /// moving the way it left.
        /// </summary>
        private void TrainArriveToStation(TrainDirectionType direction, TrainMoveType trainMoveType, float speedFactor = 1, bool shortRide = false, bool useScenary = true)
        {
            float target = 0f;
            switch(direction)
            {
                case TrainDirectionType.Front : target = shortRide ? REAR_TRACK_SHORT_LENGTH : REAR_TRACK_HALF; break;
                case TrainDirectionType.Back : target = shortRide ? FRONT_TRACK_SHORT_LENGTH : FRONT_TRACK_HALF; break;
                default : throw new Exception("Unknown direction " + _currentSequenceDirection);
            }

            // Scenery stays at the starting end here, and completion fades the sound and signals
            // arrival.
            MediatedView.MoveTrain(target, MID_TRACK, trainMoveType, useScenary, false, speedFactor).Then(OnTrainArrivedToStation);
        }
        private void OnTrainArrivedToStation()
        {
            // Does nothing when no loop is playing, as after the initial entry into the local
            // board.
            FadeOutAndStopTrainLoopSound();
            TrainSystemService.TrainArrivedToStationSignal.Dispatch();
        }
    }
}
