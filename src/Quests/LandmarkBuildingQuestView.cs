/*
 * Landmark quest marker view. It shows and colors a build or revert icon from the quest's landmark
 * action and drives the appear and idle animator parameters. It also tweens its scale when tiles
 * are highlighted. Opening the bubble only dispatches OnQuestClickedSignal for the mediator, while
 * closing, text, icon, affordability and most animation hooks are overridden to do nothing.
 */
using BoardKings.Economy;
using BoardKings.Landmarks.Data;
using BoardKings.Utils;
using BoardKings.Utils.DelayDispatch;
using DG.Tweening;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Quests
{
	public class LandmarkBuildingQuestView : BaseBuildingQuestView
	{
		[SerializeField]
		protected GameObject _iconBuild;

		[SerializeField]
		protected GameObject _iconRevert;

		[SerializeField]
		protected Color _iconBuildBackgroundColor;

		[SerializeField]
		protected Color _iconRevertBackgroundColor;
		private const string START_LANDMARK_APPEAR_TRIGGER = "StartLandmarkAppear";

		private const string ANIMATOR_PARAM_IS_ANIMATING = "IsAnimating";
		private const float SELECTED_SCALE = 1.2f;
		private const float UNSELECTED_SCALE = 0.8f;
		private const float SCALE_TWEEN_DURATION = 0.25f;

		public readonly Signal OnQuestClickedSignal = new Signal();

		public override void Setup(BKResource availableFunds, int currentScore, BuildingQuestData questData, Vector3 buildingWorldPosition)
		{
			// Kills any running scale tween and resets the scale so a reused view starts at normal
			// size.
			transform.DOKill();
			transform.localScale = Vector3.one;
			if (questData.LandmarkActionType.HasValue)
			{
				GameObjectUtils.SafeSetActive(this._iconBuild, questData.LandmarkActionType.Value == LandmarkActionType.Build);
				GameObjectUtils.SafeSetActive(this._iconRevert, questData.LandmarkActionType.Value == LandmarkActionType.Revert);
				// The pointer and the fill get the same color, e.g. a Revert action uses the
				// revert background color on both.
				var color = questData.LandmarkActionType.Value == LandmarkActionType.Build ? this._iconBuildBackgroundColor : this._iconRevertBackgroundColor;
				this._questPointerFill.color = color;
				this._questFill.color = color;
			}
			base.Setup(availableFunds, currentScore, questData, buildingWorldPosition);
		}

		public void StartLandmarkAppear()
		{
			_questAnimator.SetTrigger(START_LANDMARK_APPEAR_TRIGGER);
		}

		public void SetAnimation(bool isAnimating)
		{
			_questAnimator.SetBool(ANIMATOR_PARAM_IS_ANIMATING, isAnimating);
		}

		protected override void ApplyQuestIcon() { }

		public void ScaleUpQuest()
		{
			// Each scale method kills the previous tween first, so rapid highlight changes don't
			// leave two tweens on the scale.
			transform.DOKill();
			transform.DOScale(SELECTED_SCALE, SCALE_TWEEN_DURATION);
		}

		public void ScaleDownQuest()
		{
			transform.DOKill();
			transform.DOScale(UNSELECTED_SCALE, SCALE_TWEEN_DURATION);
		}

		public void ResetQuestSacale()
		{
			transform.DOKill();
			// Scale 1 is the normal size, between 0.8 unselected and 1.2 selected.
			transform.DOScale(1, SCALE_TWEEN_DURATION);
		}

		/// <summary>
		/// Available funds do not change this view.
		/// </summary>
		public override void UpdateAvailableFunds(BKResource availableFunds, int currentScore = 0) { }

		protected override void ApplyQuestText() { }

		public override void OpenBubble()
		{
			// Clicks go to the mediator instead of opening a bubble.
			OnQuestClickedSignal.Dispatch();
		}

		public override void CloseBubble() { }
		protected override void ShowClosedState() { }
		protected override void ApplyDefaultAnimatorState() { }
		protected override void UpdateAnimationHoveringState() { }
		protected override void UpdateAnimationBigQuestState() { }
		protected override void TriggerOpenAnimation() { }
	}
}
