/*
 * Quest bubble that tracks a moving bunny. InternalSetup turns the quest on, stores the bunny
 * transform, stops any earlier coroutines and signals that setup is finished. StartFollowingBunny
 * then moves the bubble every frame until Hide clears the state.
 */
using System.Collections;
using BoardKings.Building;
using BoardKings.GUI.MainPanel;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Quests
{
	public class BaseBunnyQuestView : BaseQuestView
	{
		#region Constructors
		public BaseBunnyQuestView()
		{
		}
		#endregion

		#region Inspector Variables
		[SerializeField]
		private QuestViewColorData _enabledColors;

		[SerializeField]
		private QuestViewColorData _disabledColors;

		[SerializeField]
		private Vector3 _questOffsetFromBunny;
		#endregion

		#region Internal Variables
		/// <summary>
		/// Ends the follow loop when it is cleared.
		/// </summary>
		protected bool _isQuestOn;
		protected Transform _bunnyTransform;
		#endregion

		#region Getters & Setters
		#region Properties
		public readonly Signal SetupFinished = new Signal();

		public bool IsSetup { get; protected set; }
		#endregion
		#endregion

		#region Setup
		/// <summary>
		/// Does nothing in this class; subclasses call InternalSetup from their own version.
		/// </summary>
		public virtual void Setup(BuildingUpgradeData upgradeData, Transform bunnyTransform, int playerLevel)
		{
		}

		public void Hide()
		{
			_isQuestOn = false;
			_bunnyTransform = null;

			Reset();
			DisableQuestView();

			// Cleared last, so IsSetup stays true while the view is reset and disabled.
			IsSetup = false;
		}

		public void StartFollowingBunny()
		{
			StartCoroutine(UpdateQuestLocation());
		}

		protected void InternalSetup(Transform bunnyTransform)
		{
			_isQuestOn = true;
			_bunnyTransform = bunnyTransform;

			// Ends a follow loop left over from an earlier setup before a new one is started.
			StopAllCoroutines();

			FastCloseBubble();
			EnableQuestView();
			IsSetup = true;
			SetupFinished.Dispatch();
		}

		private IEnumerator UpdateQuestLocation()
		{
			// The loop also ends when the transform becomes null, which a destroyed Unity object
			// compares equal to.
			while (_isQuestOn && _bunnyTransform != null)
			{
				// Example: a bunny at (2, 0, 5) with offset (0, 1.5, 0) puts the bubble at (2,
				// 1.5, 5).
				Vector3 questPosition = _bunnyTransform.position + _questOffsetFromBunny;
				ApplyAttachmentPosition(questPosition);
				SyncQuestCanvasPosition();

				yield return null;
			}
		}
		#endregion

		#region Enable / Disable
		protected override void InternalEnableQuestView()
		{
			ApplyColors(isEnabled: true);
		}

		protected override void InternalDisableQuestView()
		{
			ApplyColors(isEnabled: false);

			// A disabled bubble keeps its buy button clickable; only the colors change.
			_buyButton.interactable = true;
		}
		#endregion

		#region General
		protected virtual void ApplyColors(bool isEnabled)
		{
			QuestViewColorData colorData = GetQuestColors(isEnabled);
			_buyButtonText.color = colorData.ButtonTextColor;
			_questFill.color = colorData.QuestFillColor;
		}

		private QuestViewColorData GetQuestColors(bool isEnabled)
		{
			return isEnabled ? _enabledColors : _disabledColors;
		}
		#endregion
	}
}
