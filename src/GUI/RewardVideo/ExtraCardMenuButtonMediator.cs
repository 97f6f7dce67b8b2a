/*
 * Keeps the extra card menu button's badge and enabled state in step with video reward
 * availability and the board being shown. The badge shows 1 whenever at least one video is
 * available and is hidden otherwise. The current count is applied as soon as the mediator
 * registers. The button is enabled after a board is created only if it is the player's own board,
 * and it is disabled when the train starts departing to a remote board.
 */
using strange.extensions.signal.impl;
using BoardKings.Board;
using BoardKings.Board.Signals;
using BoardKings.GUI.Base;
using BoardKings.TrainSystem;
using BoardKings.VideoReward;

namespace BoardKings.GUI.RewardVideo
{
    public class ExtraCardMenuButtonMediator : BaseBadgeMediator
    {

        [Inject]
        public IBoardModel BoardModel { get; private set; }

        [Inject]
        public IBKVideoRewardAdapter BKVideoRewardAdapter { get; private set; }

        [Inject]
        public BoardCreationFinishedSignal BoardCreationFinishedSignal { get; private set; }

        [Inject]
        public ExtraCardMenuButtonView MediatedView { get; private set; }

        [Inject]
        public ITrainSystemService TrainSystemService { get; private set; }

        /// <summary>
        /// The base badge mediator reaches the view through this, so its badge calls act on
        /// MediatedView.
        /// </summary>
        protected override BaseBadgeView BaseBadgeView
        {
            get { return MediatedView; }
        }

        public override void OnRegister()
        {
            base.OnRegister();
            BoardCreationFinishedSignal.AddListener(OnBoardCreationFinished);
            BKVideoRewardAdapter.AvailableVideoCountUpdated += OnAvailableVideoCountUpdated;
            TrainSystemService.StartSequenceDepartToRemoteBoard.AddListener(OnDepartToRemoteBoard);

            // A direct call with the current count makes the badge correct before any update event
            // arrives.
            OnAvailableVideoCountUpdated(BKVideoRewardAdapter.AvailableVideoCount);
        }

        private void OnDepartToRemoteBoard()
        {
            MediatedView.SetEnabled(false);
        }

        public override void OnRemove()
        {
            base.OnRemove();
            // Undoes all three subscriptions from OnRegister.
            BKVideoRewardAdapter.AvailableVideoCountUpdated -= OnAvailableVideoCountUpdated;
            TrainSystemService.StartSequenceDepartToRemoteBoard.RemoveListener(OnDepartToRemoteBoard);
            BoardCreationFinishedSignal.RemoveListener(OnBoardCreationFinished);
        }

        private void OnBoardCreationFinished()
        {
            MediatedView.SetEnabled(BoardModel.IsOwnBoard);
        }

        private void OnAvailableVideoCountUpdated(int availableVideoCount)
        {
            // Any positive count shows 1, e.g. three available videos still show 1.
            if (availableVideoCount > 0)
            {
                SetBadgeValue(1);
                ToggleBadge(true);
            }
            else
            {
                ToggleBadge(false);
            }
        }
    }
}
