/*
 * Drives a quest bubble whose body switches between intro, brick collection, buy-bricks and finish
 * sections. UpdateQuestData fills the slider, counters, description and price from quest data,
 * then HandleState picks a section from quest progress and brick balance. Enabling, disabling,
 * opening and closing share _isVisible, _isFirstVisit, IsOpen and _isButtonPressable. The first
 * enable opens the bubble by itself; later enables leave it closed and only set the pulse when the
 * quest is finished. While the bubble is open, the button dispatches QuestButtonPressedSignal at
 * most once per opening.
 */
using BoardKings.Building;
using BoardKings.Economy;
using BoardKings.Scriptables;
using BoardKings.Utils;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Quests
{
	public class LayoutEndQuestView : BaseBunnyQuestView
	{
		private const string ITEMS_COUNTER_FORMAT = "{0}/{1}";
		private const string ITEM_REMAIN_FORMAT = "GET {0} BRICK";
		private const string ITEMS_REMAIN_FORMAT = "GET {0} BRICKS";

		[SerializeField]
		private Image _questSlider;

		[SerializeField]
		private Text[] _questCounters;

		[SerializeField]
		private Text _questDescription;

		[SerializeField]
		private Text _questPurchasePrice;

		[SerializeField]
		private GameObject _questIntroSection;

		[SerializeField]
		private GameObject _questBrickSection;

		[SerializeField]
		private GameObject _questBricksBuySection;

		[SerializeField]
		private GameObject _questFinishSection;

		[SerializeField]
		private Color _defaultPriceColor;

		private bool _isVisible;
		/// <summary>
		/// Stays true until the first close or disable. While it is true, enabling opens the bubble
		/// and HandleState shows Intro whenever bricks are short.
		/// </summary>
		private bool _isFirstVisit = true;
		/// <summary>
		/// OpenBubble sets this back to true, so each opening allows a single
		/// QuestButtonPressedSignal.
		/// </summary>
		private bool _isButtonPressable = true;
		private QuestState _state;
		private BaseQuestData _quest;
		private bool _buttonEnabled;

		public Signal QuestButtonPressedSignal = new Signal();
		public Signal QuestOpenRequestedSignal = new Signal();
		public Signal QuestClosedSignal = new Signal();

		private static readonly int PulseHash = Animator.StringToHash("shouldPulse");
		private static readonly int OpenHash = Animator.StringToHash("open");
		private static readonly int CloseHash = Animator.StringToHash("close");

		public override void Setup(Building.BuildingUpgradeData upgradeData, Transform bunnyTransform, int playerLevel)
		{
			base.Setup(upgradeData, bunnyTransform, playerLevel);
			_quest = upgradeData;
			_bunnyTransform = bunnyTransform;
			// The view always starts in Intro here; a later UpdateQuestData or OpenBubble can move
			// it to another section through HandleState.
			IsSetup = true;
			_isQuestOn = true;

			SetState(QuestState.Intro);

			SetupFinished.Dispatch();
		}

		public void UpdateQuestData(BaseQuestData quest, BKResource playerResource)
		{
			_quest = quest;

			if (quest == null)
			{
				return;
			}

			if (_questSlider != null)
			{
				if (quest.QuestItemsRequired > 0)
				{
					// The fill is the fraction of bricks collected, so a balance of 3 out of 5
					// gives 0.6. A requirement of zero or less shows a full bar and avoids the
					// division.
					_questSlider.fillAmount = (float)(quest.QuestItemsBalance) / quest.QuestItemsRequired;
				}
				else
				{
					_questSlider.fillAmount = 1.0f;
				}
			}
			
			foreach (var counter in _questCounters)
			{
				counter.text = string.Format(ITEMS_COUNTER_FORMAT, quest.QuestItemsBalance, quest.QuestItemsRequired);
			}

			// With 5 required and 4 held, remaining is 1 and the singular text is used. A
			// remaining count of 0 or below also takes the singular format, because only values
			// above 1 take the plural.
			var remainingItems = quest.QuestItemsRequired - quest.QuestItemsBalance;
			_questDescription.text = string.Format(remainingItems > 1 ? ITEMS_REMAIN_FORMAT : ITEM_REMAIN_FORMAT, remainingItems);
			
			SetPriceLabel(quest.Price.PremiumCurrency, playerResource.PremiumCurrency);
			// HandleState runs after _quest is replaced, so the section choice uses the new data.
			HandleState();
		}

		protected override void InternalEnableQuestView()
		{
			// Skips the work when the view is already visible or is inactive in the hierarchy, so
			// repeated enables do not reopen or re-pulse it.
			if (_isVisible || !gameObject.activeInHierarchy)
			{
				return;
			}

			_isVisible = true;
			ShowClosedState();

			if (_isFirstVisit)
			{
				OpenBubble();
			}
			else
			{
				// On later visits the bubble stays closed and pulses only when the current state
				// is Finish.
				_questAnimator.SetBool(PulseHash, _state == QuestState.Finish);
			}
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			InternalEnableQuestView();
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			InternalDisableQuestView();

			_isVisible = false;
			// Once the view has been disabled, later enables no longer open the bubble
			// automatically.
			_isFirstVisit = false;
		}

		public void PressBubbleButton()
		{
			// While open, the first press dispatches the signal and locks the button until the
			// next OpenBubble. While closed, a press opens the bubble instead.
			if (IsOpen)
			{
				if (!_isButtonPressable)
				{
					return;
				}

				QuestButtonPressedSignal.Dispatch();
				_isButtonPressable = false;
			}
			else
			{
				OpenBubble();
			}
		}

		public void PressHelpButton()
		{
			SetState(QuestState.Intro);
		}

		public override void OpenBubble()
		{
			// Calling this on an open bubble acts as a toggle and closes it.
			if (IsOpen)
			{
				CloseBubble();
				return;
			}

			QuestOpenRequestedSignal.Dispatch();
			
			HandleState();

			_questAnimator.SetTrigger(OpenHash);

			IsOpen = true;
			_isButtonPressable = true;
		}

		private void HandleState()
		{
			if (_quest == null)
			{
				return;
			}

			// The checks run in order. Both conditions met gives Finish. On a first visit, being
			// short of bricks gives Intro. Progress met but bricks short gives BuyBricks. Anything
			// else gives BrickCollection. For example, progress met with 2 of 5 bricks, after the
			// first visit, gives BuyBricks.
			var completedQuest = _quest.CurrentProgress >= _quest.TargetProgress;
			var hasEnoughBricks = _quest.QuestItemsBalance >= _quest.QuestItemsRequired;
			var newState = _state;

			if (completedQuest && hasEnoughBricks)
			{
				newState = QuestState.Finish;
			}
			else if (_isFirstVisit && !hasEnoughBricks)
			{
				newState = QuestState.Intro;
			}
			else if (completedQuest)
			{
				newState = QuestState.BuyBricks;
			}
			else
			{
				newState = QuestState.BrickCollection;
			}
			
			// Leaving an unchanged state alone avoids re-toggling the sections and resetting the
			// pulse bool.
			if (newState == _state)
			{
				return;
			}
			
			SetState(newState);
		}

		public override void CloseBubble()
		{
			if (!IsOpen)
			{
				return;
			}
			
			// Closing ends the first visit, so HandleState stops forcing Intro afterwards.
			_isFirstVisit = false;
			_questAnimator.SetTrigger(CloseHash);
			
			IsOpen = false;

			QuestClosedSignal.Dispatch();
		}

		protected override void InternalDisableQuestView()
		{
			if (!_isVisible)
			{
				return;
			}

			ResetQuestView();
		}

		private void ResetQuestView()
		{
			// Rebind returns the animator to its default values, and Update(0f) applies them at
			// once, so the next enable starts from the closed pose.
			_questAnimator.Rebind();
			_isVisible = false;
			_questAnimator.Update(0f);
			IsOpen = false;
		}

		private void SetState(QuestState state)
		{
			// Only the section that matches the state is active; None deactivates all four. The
			// pulse is set only for Finish.
			GameObjectUtils.SafeSetActive(_questIntroSection, state == QuestState.Intro);
			GameObjectUtils.SafeSetActive(_questBricksBuySection, state == QuestState.BuyBricks);
			GameObjectUtils.SafeSetActive(_questBrickSection, state == QuestState.BrickCollection);
			GameObjectUtils.SafeSetActive(_questFinishSection, state == QuestState.Finish);
			_questAnimator.SetBool(PulseHash, state == QuestState.Finish);

			_state = state;
		}
		
		private void SetPriceLabel(int priceAmount, long currencyOwned)
		{
			_questPurchasePrice.text = StringFormattingUtils.GetShortSuffixedNumberDisplay(priceAmount);
			
			// The price shows the NotEnoughRss color while the player owns less premium currency
			// than it costs, and the serialized default color otherwise.
			_questPurchasePrice.color = currencyOwned < priceAmount
				? BKGraphicSettings.Settings.GetColor(BKColorType.NotEnoughRss)
				: _defaultPriceColor;
		}
		
		private enum QuestState
		{
			None,
			Intro,
			BrickCollection,
			BuyBricks,
			Finish
		}
	}
}
