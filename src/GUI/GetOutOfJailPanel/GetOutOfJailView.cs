/*
 * Presents the jail panel by loading the proxy prefab from Resources the first time it is needed
 * and parenting it under this object. The fine price and affordability are cached, so a sync that
 * arrives before the proxy exists is applied when the proxy is created. Showing enables this
 * object, waits a camera-focus delay, reveals the panel and plays the enter state on animator
 * layers 0 and 1. It then types a title with a random prisoner number, followed by the subtitle.
 * Hiding plays the exit state and deactivates this object once that state's exit promise resolves.
 */
using BoardKings.Economy;
using BoardKings.Scriptables;
using BoardKings.Utils;
using BoardKings.Utils.Animation;
using BoardKings.Utils.DelayDispatch;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.GetOutOfJailPanel
{
	public class GetOutOfJailView : View
	{
		const string SHOW_STATE = "Vignette_Enter";
		const string HIDE_STATE = "Vignette_Exit";

		const string PRISONER_TEXT = "HELLO PRISONER NO. ";
		const string SUBTITLE_TEXT = "Wanna break out and stay on this board?";

		[SerializeField]
		string _proxyLoadPath;

		[SerializeField]
		Color _normalColor;

		GetOutOfJailProxy _proxy;

		string _jailPrice;
		bool _canAfford;

		[Inject]
		public IDelayedDispatcher DelayedDispatcher { get; private set; }

		[SerializeField]
		float _cameraFocusDelay = 1f;

		public readonly Signal PayFineClickedSignal = new Signal();
		public readonly Signal GoHomeClickedSignal = new Signal();

		public void SyncJailFineAmountLabel(BKResource jailFine, bool canAfford)
		{
			_jailPrice = StringFormattingUtils.GetCommaCurrency(jailFine.PremiumCurrency);
			_canAfford = canAfford;

			if (_proxy != null)
			{
				_proxy.KeysPriceLabel.text = _jailPrice;
				SetPriceColor();
			}
		}

		public void ShowGUIPanel()
		{
			InitializeProxy();
			gameObject.SetActive(true);
			StartCoroutine(ShowGUIDelayed(_cameraFocusDelay));
		}

		void InitializeProxy()
		{
			if (_proxy != null)
			{
				return;
			}

			var newProxy = Resources.Load <GetOutOfJailProxy>(_proxyLoadPath);
			// Passing false for worldPositionStays keeps the prefab's own local layout under this
			// transform.
			_proxy = Instantiate(newProxy, transform, false);

			_proxy.transform.localScale = Vector3.one;

			_proxy.KeysPriceLabel.text = _jailPrice;
			SetPriceColor();

			_proxy.InitializeButtons(PayFineClickedSignal, GoHomeClickedSignal);
			// The panel starts hidden; ShowGUIDelayed switches it on after the camera-focus delay.
			_proxy.Panel.gameObject.SetActive(false);
		}

		void SetPriceColor()
		{
			if ( ! _canAfford)
			{
				_proxy.KeysPriceLabel.color = BKGraphicSettings.Settings.GetColor(BKColorType.NotEnoughRss);
			}
			else
			{
				_proxy.KeysPriceLabel.color = _normalColor;
			}
		}

		IEnumerator ShowGUIDelayed(float delay)
		{
			// Labels are cleared first, so text from a previous showing is not visible during the
			// wait.
			_proxy.TitleLabel.text = string.Empty;
			_proxy.SubtitleLabel.text = string.Empty;

			yield return new WaitForSeconds(delay);

			_proxy.Panel.gameObject.SetActive(true);

			DelayedDispatcher.DelayedPromise(1f).Then(() =>
			{
				// With int arguments Random.Range excludes the upper bound, so the number runs
				// from 1000 to 9999 and always has four digits.
				var name = PRISONER_TEXT + Random.Range(1000, 10000).ToString("0");
				// Returning the title promise makes the subtitle wait until the title animation
				// completes.
				return _proxy.TextAnimator.AnimateTitle(name);

			}).Then(() =>
			{
				_proxy.TextAnimator.AnimateSubtitle(SUBTITLE_TEXT);
			});

			_proxy.PanelAnimator.Play(SHOW_STATE, 0);
			_proxy.PanelAnimator.Play(SHOW_STATE, 1);
		}

		public void HideGUIPanel()
		{
			_proxy.TitleLabel.text = string.Empty;
			_proxy.SubtitleLabel.text = string.Empty;

			_proxy.PanelAnimator.Play(HIDE_STATE, 0);
			_proxy.PanelAnimator.Play(HIDE_STATE, 1);

			var behaviour = _proxy.PanelAnimator.GetBehaviour<BasicAnimationState>();
			// Needs a BasicAnimationState behaviour on the panel animator. The object is
			// deactivated only after the hide state has been exited.
			behaviour.GetExitPromise(Animator.StringToHash(HIDE_STATE)).Then(() => gameObject.SetActive(false));
		}

		public void ChangeFineVisibility(bool show)
		{
			// Both toggles load the proxy first, so they work even before the panel has been
			// shown.
			InitializeProxy();
			_proxy.FineButton.gameObject.SafeSetActive(show);
		}

		public void ChangeSubtitleVisiblity(bool show)
		{
			InitializeProxy();
			_proxy.SubtitleLabel.gameObject.SafeSetActive(show);
		}
	}
}
