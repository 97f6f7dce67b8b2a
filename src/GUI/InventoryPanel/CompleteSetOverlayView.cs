/*
 * Popup view for a completed dice set. It signals when its show animation ends so the mediator can
 * start the idle timer. The Use button dispatches OnUseDiceClicked before starting the popup's own
 * hide. The dice Image is looked up in Awake and exposed so the mediator can fill it with the
 * received dice sprite.
 */
using BoardKings.GUI.OverlayPopup;
using BoardKings.Scriptables;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.InventoryPanel
{
	public class CompleteSetOverlayView : BaseOverlayPopupView
	{
		public readonly Signal OpenCompletSetAnimationComplete = new Signal();
		public readonly Signal OnUseDiceClicked = new Signal();

		[SerializeField]
		private GameObject _dice;

		[SerializeField]
		private GameObject _diceOutOfPopupHolder;

		[SerializeField]
		private AnimationCurve _diceSendToInventoryAnimationCurve;

		[SerializeField]
		private Vector3 _diceSendToInventoryEndScale;

		private Transform _diceOriginalParent;
		private bool _hideAnimationStarted;

		public Image DiceSprite { get; private set; }

		protected override void Awake()
		{
			DiceSprite = _dice.GetComponent<Image>();
		}

		public void Play()
		{
			// Resets the hide flag on each showing before the base popup plays.
			_hideAnimationStarted = false;
			base.Play();
		}

		protected override void OnHideAnimationStarted()
		{
			base.OnHideAnimationStarted();
			if (_hideAnimationStarted) return;
			_hideAnimationStarted = true;
		}

		protected override void OnShowAnimationEnded()
		{
			base.OnShowAnimationEnded();
			OpenCompletSetAnimationComplete.Dispatch();
		}

		public void OnUseDiceClick()
		{
			// The dispatch comes before Hide, so the mediator marks the dice as used before the
			// hide animation can finish.
			OnUseDiceClicked.Dispatch();
			Hide();
		}
	}
}
