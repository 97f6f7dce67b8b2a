/*
 * Shows a floating price on two text faces with optional bonus icons, then plays an animation and
 * calls back once it ends. Initialize must run before SetPrice, because it captures the front
 * label's starting color, and SetPrice passes that color to the number-type lookup as the base.
 */
using System;
using System.Collections;
using BoardKings.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Building
{
	public class MingleHoverPrice : MonoBehaviour
	{
		[SerializeField]
		private Text _frontFaceLabel;

		[SerializeField]
		private Text _backFaceLabel;

		[SerializeField]
		private UnityEngine.Animation _animation;

		[SerializeField]
		private GameObject _frontIcon;

		[SerializeField]
		private GameObject _backIcon;

		private Color _defaultPriceTextColor;

		public void Initialize(Vector3 position)
		{
			transform.position = position;
			transform.localRotation = Quaternion.identity;
			_defaultPriceTextColor = _frontFaceLabel.color;
		}

		public void SetPrice(long price, bool showBonusIcon)
		{
			NumberDescriptionType numberType = NumberUtils.DescriptionTypeForNumber(price);
			Color numberColor = numberType.NumberColor(_defaultPriceTextColor);
			string shortSuffixedNumberDisplay = StringFormattingUtils.GetShortSuffixedNumberDisplay(price);
			_backFaceLabel.text = (_frontFaceLabel.text = shortSuffixedNumberDisplay);
			_frontFaceLabel.color = (_backFaceLabel.color = numberColor);
			_frontIcon.SetActive(showBonusIcon);
			_backIcon.SetActive(showBonusIcon);
		}

		public void Play(Action onDonePlaying)
		{
			StartCoroutine(PlayRoutine(onDonePlaying));
		}

		private IEnumerator PlayRoutine(Action onDonePlaying)
		{
			_animation.Play();
			// This waits the clip's full length instead of polling, so onDonePlaying runs after
			// that time even if the animation stops early.
			yield return new WaitForSeconds(_animation.clip.length);
			onDonePlaying();
		}
	}
}
