/*
 * Holds references to the jail panel's UI parts in a prefab that the view loads and instantiates.
 * It forwards the two button clicks to the signals given to InitializeButtons. The panel starts
 * hidden in Awake. InitializeButtons must run before any click, because the signal fields are
 * unset until then.
 */
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.signal.impl;

namespace BoardKings.GUI.GetOutOfJailPanel
{
	public class GetOutOfJailProxy : MonoBehaviour
	{
		public RectTransform Panel;
		public Text KeysPriceLabel;

		public Animator PanelAnimator;

		public Text TitleLabel;
		public Text SubtitleLabel;
		public RectTransform FineButton;

		public TextAnimator TextAnimator;

		Signal _payFineSignal;
		Signal _goHomeSignal;

		void Awake()
		{
			Panel.gameObject.SetActive(false);
		}

		public void InitializeButtons(Signal payFine, Signal goHome)
		{
			_payFineSignal = payFine;
			_goHomeSignal = goHome;
		}

		public void OnPayFineButtonClick()
		{
			_payFineSignal.Dispatch();
		}

		public void OnGoHomeButtonClick()
		{
			_goHomeSignal.Dispatch();
		}
	}
}
