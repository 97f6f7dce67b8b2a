/*
 * Shows the bar beneath the engage button. SetData shows and fills the slider when progress is
 * given, hides it when not, and writes text when some is given. SetSize looks up a width in the
 * serialized per-size table, and Awake starts the bar at Normal.
 */
using System;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.EngageButton
{
	public class EnergyBarView : MonoBehaviour
	{
		[Serializable]
		private class BarSizeData
		{
			public EnergyBarSizeType SizeType;

			public float Width;
		}
		public enum EnergyBarSizeType
		{
			Normal,
			SuperSize
		}

		[SerializeField]
		private BarSizeData[] barSizes;

		[SerializeField]
		private RectTransform _barRect;

		[Tooltip("Slider element inside the bar")]
		[SerializeField]
		private Slider _barSlider;

		[Tooltip("Textual element inside the bar")]
		[SerializeField]
		private Text _barText;

		[Tooltip("The gameobject that contains the slider elements, used to turn on/off the progress visuals")]
		[SerializeField]
		private GameObject _sliderBarContainer;

		public bool IsVisible
		{
			get { return gameObject.activeSelf; }
			set { gameObject.SetActive(value); }
		}

		private void Awake()
		{
			SetSize(EnergyBarSizeType.Normal);
		}

		public void SetData(EngageButtonBarData data)
		{
			// Without progress the slider container is hidden but the text keeps its last value,
			// so text and progress can be updated independently.
			if (data.Progress.HasValue)
			{
				SetProgress(data.Progress.Value);
				SetProgressBarVisibility(true);

			}
			else
			{
				SetProgressBarVisibility(false);
			}

			// A null Text keeps whatever the label already shows.
			if (data.Text != null)
			{
				SetText(data.Text);
			}
		}

		public void SetSize(EnergyBarSizeType sizeType)
		{
			// The first entry with a matching size type wins; with no match the width is left
			// unchanged.
			var data = barSizes.FirstOrDefault(data1 => data1.SizeType == sizeType);

			if (data != null)
			{
				// Only the width changes; the height is carried over from the current sizeDelta.
				_barRect.sizeDelta = new Vector2(data.Width, _barRect.sizeDelta.y);
			}
		}


		private void SetText(string text)
		{
			_barText.text = text;
		}

		private void SetProgress(float progress)
		{
			_barSlider.value = progress;
		}

		private void SetProgressBarVisibility(bool value)
		{
			_sliderBarContainer.SetActive(value);
		}
	}
}
