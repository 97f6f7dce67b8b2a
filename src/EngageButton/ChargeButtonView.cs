/*
 * Drives the charge button's look and reports its engage animation timing. Initialize adds
 * listeners to the engage animator's EngagedAnimatorRootState. Leaving the BTN_Enter state raises
 * OnEngageAppeared, and entering BTN_Exit or BTN_Enter_Free raises OnEngageDissapearing.
 * SetVisibility flips the main animator's Visible flag, and ConfigureVisuals colours the fill and
 * switches between the default icon and the multiplier label. Initialize only adds listeners, so
 * it should run once before the two signals are relied on.
 */
using BoardKings.Multipliers;
using BoardKings.Utils.Animation;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.EngageButton
{
	public class ChargeButtonView : View
	{
		private const string MULTIPLIER_FORMAT = "x{0}";
		private static readonly int VisibleHash = Animator.StringToHash("Visible");
		private static readonly int EngageEnterStateHash = Animator.StringToHash("BTN_Enter");
		private static readonly int EngageExitStateHash = Animator.StringToHash("BTN_Exit");
		private static readonly int EngageEnterFreeHash = Animator.StringToHash("BTN_Enter_Free");

		public Signal OnEngageAppeared = new Signal();
		public Signal OnEngageDissapearing = new Signal();

		[SerializeField]
		private Animator _animator;

		[SerializeField]
		private Animator _engageAnimator;

		[SerializeField]
		private Image _colorable;

		[SerializeField]
		private GameObject _iconDefault;

		[SerializeField]
		private Text _multiplierLabel;

		[SerializeField]
		private string _defaultColor;

		public void Initialize()
		{
			// The exit listener gets the state that was left; only an exit from BTN_Enter
			// dispatches OnEngageAppeared, and any other state is ignored.
			_engageAnimator.GetBehaviour<EngagedAnimatorRootState>().ExitSignal.AddListener(delegate (Animator unused1, AnimatorStateInfo state, int unused3)
			{
				if (state.shortNameHash == EngageEnterStateHash)
				{
					OnEngageAppeared.Dispatch();
				}
			});
			// The enter listener treats the plain exit state and the free-spin enter state alike,
			// so either one starts the disappearing notice.
			_engageAnimator.GetBehaviour<EngagedAnimatorRootState>().EnterSignal.AddListener(delegate (Animator unused1, AnimatorStateInfo state, int unused3)
			{
				if (state.shortNameHash == EngageExitStateHash || state.shortNameHash == EngageEnterFreeHash)
				{
					OnEngageDissapearing.Dispatch();
				}
			});
		}

		public void SetVisibility(bool visible)
		{
			_animator.SetBool(VisibleHash, visible);
		}

		public void ConfigureVisuals(MultiplierSetting setting)
		{
			// A null setting leaves both colour and text as they were.
			if (setting == null)
			{
				return;
			}

			// A multiplier of 1 ignores the setting's own colour and uses _defaultColor: x1 gets
			// the default fill, x3 gets setting.Color.
			ConfigureColor(setting.Multiplier == 1 ? _defaultColor : setting.Color);
			ConfigureText(setting);
		}

		private void ConfigureColor(string htmlColorString)
		{
			Color fillColor;

			// A string that doesn't parse as an HTML colour leaves the current fill colour
			// unchanged.
			if (ColorUtility.TryParseHtmlString(htmlColorString, out fillColor))
			{
				_colorable.color = fillColor;
			}
		}

		private void ConfigureText(MultiplierSetting setting)
		{
			bool isDefaultMultiplier = setting.Multiplier == 1;

			_iconDefault.SetActive(isDefaultMultiplier);
			_multiplierLabel.gameObject.SetActive(!isDefaultMultiplier);
			// The label text is written even when hidden, so x1 still sets "x1"; a multiplier of 5
			// shows "x5" with the default icon turned off.
			_multiplierLabel.text = string.Format(MULTIPLIER_FORMAT, setting.Multiplier.ToString());
		}
	}
}
