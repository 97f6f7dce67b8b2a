/*
 * Abstract quest bubble attached to a building. InternalSetup stores the quest data, positions the
 * bubble, applies its icon, text and animation, then sets IsSetupFinished and fires SetupFinished,
 * which the building mediator listens to. Enabling and disabling swap between two inspector color
 * sets and toggle the GameObject; InternalReset clears the data and the setup flag.
 */
using BoardKings.Building;
using BoardKings.Economy;
using BoardKings.GUI.MainPanel;
using BoardKings.GUI.QuestMenuPanel.ListItems.Data;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Quests
{
	public abstract class BaseBuildingQuestView : BaseQuestView
	{
		#region Consts
		private const string UPGRADE_BUTTON_TEXT = "UPGRADE";
		private const string FIX_BUTTON_TEXT = "FIX";
		#endregion

		#region Inspector Variables
		[SerializeField]
		protected QuestViewColorData _disabledColors;
		[SerializeField]
		protected QuestViewColorData _enabledColors;
		#endregion

		#region Internal Variables
		/// <summary>
		/// Null until InternalSetup runs, and null again after InternalReset.
		/// </summary>
		protected BuildingQuestData _questData;
		#endregion

		#region Getters & Setters
		#region Properties
		public readonly Signal SetupFinished = new Signal();

		public bool IsSetupFinished { get; private set; }
		#endregion

		public BuildingQuestData QuestData
		{
			get { return _questData; }
		}
		#endregion

		#region Setup
		protected void InternalSetup(BuildingQuestData questData, Vector3 buildingWorldPosition)
		{
			_questData = questData;

			ApplyAttachmentPosition(buildingWorldPosition);
			SyncQuestCanvasPosition();
			ApplyQuestIcon();
			ApplyQuestText();
			ApplyDefaultAnimatorState();

			// The flag is set before the signal so listeners that read IsSetupFinished see true.
			IsSetupFinished = true;
			SetupFinished.Dispatch();
		}
		#endregion

		#region Enable / Disable
		protected override void InternalEnableQuestView()
		{
			ApplyColors(isEnabled: true);
			gameObject.SetActive(true);
		}

		protected override void InternalDisableQuestView()
		{
			ApplyColors(isEnabled: false);
			// Closes the bubble before the GameObject is deactivated.
			CloseBubble();

			gameObject.SetActive(false);
		}
		#endregion

		#region General
		protected virtual void ApplyColors(bool isEnabled)
		{
			QuestViewColorData colorData = GetQuestColors(isEnabled);
			_buyButtonText.color = colorData.ButtonTextColor;
			_questFill.color = colorData.QuestFillColor;
			// The pointer fill takes the same color as the quest fill.
			_questPointerFill.color = colorData.QuestFillColor;
		}

		private QuestViewColorData GetQuestColors(bool isEnabled)
		{
			return isEnabled ? _enabledColors : _disabledColors;
		}

		protected virtual void ApplyQuestText()
		{
			// With no upgrade data the button keeps its current text.
			if (_questData.UpgradeData == null)
			{
				return;
			}

			bool isRepair = _questData.UpgradeData.QuestType == QuestType.Repair;
			// Repair quests show FIX; all other quest types show UPGRADE.
			_buyButtonText.text = isRepair ? FIX_BUTTON_TEXT : UPGRADE_BUTTON_TEXT;
		}
		#endregion

		#region Reset
		protected override void InternalReset()
		{
			_questData = null;
			IsSetupFinished = false;
		}
		#endregion

		#region Abstracts

		/// <summary>
		/// The base passes only the quest data and position on; subclasses use the funds and score
		/// through UpdateAvailableFunds.
		/// </summary>
		public virtual void Setup(BKResource availableFunds, int currentScore, BuildingQuestData questData, Vector3 buildingWorldPosition)
		{
			InternalSetup(questData, buildingWorldPosition);
		}

		protected abstract void ApplyQuestIcon();

		public abstract void UpdateAvailableFunds(BKResource availableFunds, int currentScore = 0);
		#endregion

		#region Animations
		/// <summary>
		/// State hashes are computed once and compared against shortNameHash.
		/// </summary>
		private static readonly int BigQuestAnimatorStateName = Animator.StringToHash("Quest_Breathing pulse 2");
		private static readonly int NormalQuestAnimatorStateName = Animator.StringToHash("Idle");
		private static readonly int DefaultQuestAnimatorStateName = Animator.StringToHash("Quest_Default");
		private static readonly int StateResolverAnimationStateName = Animator.StringToHash("State Resolver");

		protected virtual void ApplyDefaultAnimatorState()
		{
			// Only a bubble in the default or resolver state on layer 0 is switched, so one
			// already animating keeps its state.
			bool wasInDefaultOrStateResolver = _questAnimator.GetCurrentAnimatorStateInfo(0).shortNameHash == DefaultQuestAnimatorStateName ||
								  _questAnimator.GetCurrentAnimatorStateInfo(0).shortNameHash == StateResolverAnimationStateName;
			if (!wasInDefaultOrStateResolver)
			{
				return;
			}

			// Big mode plays the breathing pulse; otherwise the view returns to Idle.
			_questAnimator.Play(BigModeAvailable ? BigQuestAnimatorStateName : NormalQuestAnimatorStateName);
		}
		#endregion

	}
}
