/*
 * Displays the navigation offer's image and an optional sale countdown, and forwards clicks as
 * PressedShopSignal. Initialize applies the sprite at its native size, clamped to 300 per side,
 * marks the view initialized and activates it. Deactivate clears the timer text and hides the
 * object. Once active, visibility is driven by an Animator bool rather than the active state. As a
 * sale timer consumer it receives the remaining time or an end notice.
 */
using System;
using BoardKings.GUI.Shop;
using BoardKings.Timing.SaleTimer;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Navigation
{
	public class NavigationButtonView : View, ISaleTimerConsumer
	{
		private const string TICKER_ENDING_TEXT = "ENDING";
		private const int MAX_NAV_SIZE = 300;
		
		[SerializeField] private Image _navigationImage;
		[SerializeField] private Text _navigationTimer;
		[SerializeField] private Animator _animator;

		private bool _initialized;

		public Signal PressedShopSignal = new Signal();

		private static readonly int VisibleHash = Animator.StringToHash("Visible");

		public bool Initialized => _initialized;

		/// <summary>
		/// A null sprite hides the object but leaves _initialized unchanged. With a valid sprite, a
		/// native size of 450x200 is clamped to 300x200.
		/// </summary>
		public void Initialize(Sprite navigationSprite)
		{
			if (navigationSprite == null)
			{
				gameObject.SetActive(false);
				return;
			}
			
			_navigationImage.sprite = navigationSprite;
			_navigationImage.SetNativeSize();
			_initialized = true;
			
			gameObject.SetActive(true);

			_navigationImage.rectTransform.sizeDelta = new Vector2(
				Mathf.Clamp(_navigationImage.rectTransform.sizeDelta.x, 0, MAX_NAV_SIZE),
				Mathf.Clamp(_navigationImage.rectTransform.sizeDelta.y, 0, MAX_NAV_SIZE));
		}

		public void Deactivate()
		{
			_initialized = false;
			_navigationTimer.text = String.Empty;
			gameObject.SetActive(false);
		}

		public void SetVisibility(bool visible)
		{
			_animator.SetBool(VisibleHash, visible);
		}

		public void PressedMe()
		{
			PressedShopSignal.Dispatch();
		}

		public void SetActiveTimer(bool active)
		{
			_navigationTimer.gameObject.SetActive(active);
		}

		public void SetSaleTime(TimeSpan timeSpan)
		{
			// Formatting is delegated to the shop's special-offer formatter.
			_navigationTimer.text = ShopSpecialOfferView.GetSaleTime(timeSpan);
		}

		public void SetSaleEnd()
		{
			// At sale end the countdown is replaced by the fixed ENDING text.
			_navigationTimer.text = TICKER_ENDING_TEXT;
		}
	}
}
