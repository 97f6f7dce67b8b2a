/*
 * Mediates a landmark marker that offers both an upgrade quest and a timed cop reward claim. On
 * setup it shows the upgrade part unless that part is not affordable. It then starts a one-second
 * timer counting down to the landmark's next collection time, unless the building is damaged or
 * occupied, or has a cop on its path tiles with the reward ready. When the countdown reaches zero,
 * the claim part stays visible only while no cop is on the building's path tiles. Deploying calls
 * LandmarkService.CollectLandmarkReward, then reloads the landmark data and reruns setup.
 */
using BoardKings.Building;
using BoardKings.Board;
using BoardKings.Economy;
using BoardKings.Landmarks;
using BoardKings.Landmarks.Data;
using BoardKings.Timing;
using BoardKings.Timing.Timer;
using System;
using System.Linq;
using UnityEngine;

namespace BoardKings.Quests {
	public class LandmarkClaimRewardQuestMediator : BaseCanAlmostAffordBuildingQuestMediator {
		[Inject]
		public LandmarkClaimRewardQuestView LandmarkClaimRewardQuestView { get; private set; }

		[Inject]
		public IServerTimeTranslator ServerTimeTranslator { get; private set; }

		[Inject]
		public ITimerRunner TimerRunner { get; private set; }

		[Inject]
		public ILandmarkService LandmarkService { get; private set; }

		[Inject]
		public IBoardModel BoardModel { get; private set; }


		protected override BaseBuildingQuestView MediatedBaseBuildingQuestView { get { return LandmarkClaimRewardQuestView; } }
		protected override CanAlmostAffordBuildingQuestView CanAlmostAffordBuildingQuestView { get { return LandmarkClaimRewardQuestView; } }

		public override void OnRegister()
		{
			base.OnRegister();
			this.LandmarkClaimRewardQuestView.DeployRewardClickedSignal.AddListener(OnDeployRewardClicked);
			this.LandmarkClaimRewardQuestView.CloseBubbleRequestedSignal.AddListener(CloseRequested);
		}

		public override void OnRemove()
		{
			base.OnRemove();

			this.LandmarkClaimRewardQuestView.DeployRewardClickedSignal.RemoveListener(OnDeployRewardClicked);
			this.LandmarkClaimRewardQuestView.CloseBubbleRequestedSignal.RemoveListener(CloseRequested);

			// Stops the repeating timer so it no longer calls UpdateTimer after removal.
			StopTimer();
		}

		private void CloseRequested()
		{
			// Passed on as the claim part's visibility when the upgrade animator is active:
			// visible when no cop is on the path tiles.
			bool shouldHideClaimQuest = !IsPoliceAlreadyOnTile();
			LandmarkClaimRewardQuestView.CloseBubble(shouldHideClaimQuest);
		}

		private void CheckUpgradeQuestAfforability()
		{
			// Hidden when the quest model is missing, there is no upgrade data, or it is not
			// affordable; almost affordable still shows.
			bool isVisible = QuestModel != null && LandmarkClaimRewardQuestView.QuestData.UpgradeData != null
				&& QuestModel.GetUpgradeAffordability(LandmarkClaimRewardQuestView.QuestData.UpgradeData) != BuildingAffordableType.NotAffordable;

			LandmarkClaimRewardQuestView.ShowHideUpgradeQuest(isVisible);
		}
		private int _landmarkId;
		private Timing.Timer.Timer _timer;

		protected override void OnViewSetup() {
			base.OnViewSetup();
			CheckUpgradeQuestAfforability();
			// Cached for OnDeployRewardClicked and RefreshViewAfterDeployment, which look the
			// landmark up by id.
			_landmarkId = LandmarkClaimRewardQuestView.QuestData.LandmarkData.Id;
			LandmarkClaimRewardQuestView.ShowHideClaimQuest(true);

			bool isPermittedToClaimReward = IsPermittedToClaimReward();
			bool isCopAlreadyOnTile = IsPoliceAlreadyOnTile();
			bool isRewardReadyToClaim = IsRewardReadyToClaim();
			// E.g. a cop on the tile with the time passed hides the claim with no timer; a cop on
			// the tile with time remaining runs the timer.
			bool canPlayerClaimReward = isCopAlreadyOnTile && isRewardReadyToClaim;

			if (canPlayerClaimReward || !isPermittedToClaimReward)
			{
				LandmarkClaimRewardQuestView.ShowHideClaimQuest(false);
				return;
			}

			// Draws the countdown now instead of waiting for a timer tick.
			StartTimer();
			UpdateTimer();
		}

		private bool IsPermittedToClaimReward()
		{
			if (LandmarkClaimRewardQuestView.QuestData == null) 
				return false;
			// Damaged or occupied buildings are not permitted to claim.
			if (LandmarkClaimRewardQuestView.QuestData.BuildingTileData.BuildingData.IsDamaged == true)
				return false;
			if (LandmarkClaimRewardQuestView.QuestData.BuildingTileData.BuildingData.OccupiedBy != null)
				return false;
			return true;
		}

		private bool IsRewardReadyToClaim()
		{
			TimeSpan timeSpanToReward = TimeToClaimReward();
			return timeSpanToReward <= TimeSpan.Zero;
		}

		private bool IsPoliceAlreadyOnTile()
		{
			var pathTiles = BoardModel.GetAllPathTilesByBuildingId(LandmarkClaimRewardQuestView.QuestData.BuildingTileData.BuildingIndex);
			// Any path tile of the building that has a cop counts.
			var isCopOnTile = pathTiles.Any(path => path.PathTile.HasCop);
			return isCopOnTile;
		}

		private void OnDeployRewardClicked()
		{
			// Disabled during the request to block repeated clicks; Finally re-enables it whether
			// collection succeeded or failed.
			LandmarkClaimRewardQuestView.SetDeployButtonInteractivity(false);

			LandmarkService.CollectLandmarkReward(_landmarkId)
				.Then(() => 
				{
					RefreshViewAfterDeployment();
				})
				.Finally(() =>
				{
					LandmarkClaimRewardQuestView.SetDeployButtonInteractivity(true);
				});
		}

		private void RefreshViewAfterDeployment()
		{
			LandmarkClaimRewardQuestView.CloseBubble();
			Landmark updatedLandmark = LandmarkService.GetLandmarkData(_landmarkId);

			//when pressing deploy cop on dead landmark it is revert to build landmark opening again new viw with build landmark, since there is a landmark data lost, it should do nothing
			if (updatedLandmark == null)
			{
				return;
			}

			LandmarkClaimRewardQuestView.QuestData.LandmarkData = updatedLandmark.Data;
			// Rerunning setup restarts the timer against the new next collection time.
			OnViewSetup();
			RecalculatePrice();
		}

		private void UpdateTimer()
		{
			// Skips updates while the marker is inactive; the timer itself keeps running.
			if (gameObject == null || !gameObject.activeSelf) {
				return;
			}

			TimeSpan timeSpanToReward = TimeToClaimReward();
			LandmarkData landmarkData = LandmarkClaimRewardQuestView.QuestData.LandmarkData;
			// The fill bar's total length is the landmark's collection interval.
			LandmarkClaimRewardQuestView.UpdateTimer(timeSpanToReward, TimeSpan.FromSeconds((double) landmarkData.CollectionIntervalInSeconds));

			// Once the reward is due the timer stops, and the claim part is shown only while no
			// cop is on the path tiles.
			if (timeSpanToReward <= TimeSpan.Zero)
			{
				StopTimer();
				bool isCopOnTile = IsPoliceAlreadyOnTile();
				bool shouldHideClaimQuest = !isCopOnTile;
				LandmarkClaimRewardQuestView.ShowHideClaimQuest(shouldHideClaimQuest);
			}
		}

		private TimeSpan TimeToClaimReward()
		{
			LandmarkData landmarkData = LandmarkClaimRewardQuestView.QuestData.LandmarkData;
			// A landmark with no scheduled collection counts as ready now.
			if( landmarkData.NextCollectionUnixTimestamp == null )
				return TimeSpan.Zero;
			long nextUnixTimestamp = landmarkData.NextCollectionUnixTimestamp.Value;
			DateTime currentTime = ServerTimeTranslator.CurrentUtcServerTime;
			long currentUnixTimestamp = TimestampUtil.GetUnixTimestampInTicksFromUtcDateTime(currentTime);
			// Both values are treated as unix time in ticks, so the difference is the remaining
			// time, negative once past due; e.g. 600,000,000 ticks left is one minute.
			return TimeSpan.FromTicks(nextUnixTimestamp - currentUnixTimestamp);
		}

		private void StartTimer()
		{
			// Any previous timer is stopped first, so rerunning setup leaves only one timer.
			StopTimer();
			_timer = TimerRunner.FireTimer(1f, (timer) =>
			{
				UpdateTimer();
			}, true, 0f, false);
		}

		private void StopTimer()
		{
			if (_timer == null)
			{
				return;
			}
			_timer.Stop();
			_timer = null;
		}
	}
}
