/*
 * Mediates a landmark quest marker. A click toggles the highlight of its building tile through
 * LandmarkLocationHighlightSignal. Every highlight signal, whether from this marker or another
 * one, rescales this view and pauses or resumes its animation. On setup, the appear animation
 * starts after the quest data's delay. _isShowingTileHighlight is true only while this marker's
 * own tile is highlighted, so the next click clears the highlight; for a revert landmark, that
 * click first selects the location.
 */
using BoardKings.Building;
using BoardKings.Landmarks.Data;
using BoardKings.Landmarks.Signals;
using BoardKings.Utils.DelayDispatch;
using strange.extensions.mediation.impl;

namespace BoardKings.Quests
{
	public class LandmarkBuildingQuestMediator : BaseBuildingQuestMediator
	{
		[Inject]
		public LandmarkBuildingQuestView LandmarkBuildingQuestView { get; private set; }

		[Inject]
		public LandmarkLocationSelectedSignal LandmarkLocationSelectedSignal { get; private set; }
		[Inject]
		public LandmarkLocationHighlightSignal LandmarkLocationHighlightSignal { get; private set; }
		[Inject]
		public IDelayedDispatcher DelayedDispatcher { get; private set; }

		protected override BaseBuildingQuestView MediatedBaseBuildingQuestView { get { return LandmarkBuildingQuestView; } }

		public override void OnRegister()
		{
			base.OnRegister();
			this.LandmarkBuildingQuestView.OnQuestClickedSignal.AddListener(OnQuestClicked);
			LandmarkLocationHighlightSignal.AddListener(OnLandmarkLocationHighlighted);
		}

		public override void OnRemove()
		{
			base.OnRemove();

			this.LandmarkBuildingQuestView.OnQuestClickedSignal.RemoveListener(OnQuestClicked);
			LandmarkLocationHighlightSignal.RemoveListener(OnLandmarkLocationHighlighted);
			_isFirstSetup = true;
		}

		private void OnQuestClicked()
		{
			// Quests without a landmark action ignore clicks.
			if (!MediatedBaseBuildingQuestView.QuestData.LandmarkActionType.HasValue)
			{
				return;
			}

			LandmarkActionType landmarkActionType = MediatedBaseBuildingQuestView.QuestData.LandmarkActionType.Value;
			Building.BuildingTileData buildingTileData = MediatedBaseBuildingQuestView.QuestData.BuildingTileData;
			// A second click on an already highlighted tile clears the highlight instead of
			// highlighting it again.
			if (_isShowingTileHighlight)
			{
				//Revert landmark has no quest level selector, after landmark confirmation it will be reverted
				if (landmarkActionType == LandmarkActionType.Revert)
				{
					LandmarkLocationSelectedSignal.Dispatch(landmarkActionType, buildingTileData);
				}

				LandmarkLocationHighlightSignal.Dispatch(false, buildingTileData);
			}
			else
			{
				LandmarkLocationHighlightSignal.Dispatch(true, buildingTileData);
			}
		}

		public override void OnDisabled()
		{
			base.OnDisabled();
			// Forgets the highlight so the first click after re-enabling highlights the tile
			// again.
			_isShowingTileHighlight = false;
		}

		protected override void UpdateViewAffordability() { }

		private BuildingUpgradeData _buildingUpgradeData;
		private bool _isShowingTileHighlight = false;
		private bool _isFirstSetup = true;

		protected override void OnViewSetup()
		{
			if (!_isFirstSetup)
			{
				return;
			}

			DelayedDispatcher.DelayedPromise(MediatedBaseBuildingQuestView.QuestData.LandmarkDelayBeforeOpen).Then(() =>
			{
				// Checked again after the delay has passed.
				if (_isFirstSetup)
				{
					LandmarkBuildingQuestView.StartLandmarkAppear();
				}
			});
		}

		private void OnLandmarkLocationHighlighted(bool showHighlight, Building.BuildingTileData buildingTileData)
		{
			// The idle animation runs only while no tile is highlighted.
			LandmarkBuildingQuestView.SetAnimation(!showHighlight);
			// Reference comparison, so this is true only for this quest's own tile object; a
			// highlight of another landmark's tile gives false and scales this marker down.
			_isShowingTileHighlight = showHighlight && (object)buildingTileData == (object)MediatedBaseBuildingQuestView.QuestData.BuildingTileData;
			if (!showHighlight)
			{
				// Clearing a highlight returns this marker to normal scale.
				LandmarkBuildingQuestView.ResetQuestSacale();
				return;
			}

			if (_isShowingTileHighlight)
			{
				LandmarkBuildingQuestView.ScaleUpQuest();
			}
			else
			{
				LandmarkBuildingQuestView.ScaleDownQuest();
			}
		}

	}
}
