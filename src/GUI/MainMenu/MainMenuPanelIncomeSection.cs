/*
 * Fills the main menu income section: total income as a short suffixed number, the moral bunny,
 * and a percentage badge relative to 100.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.MainMenu
{
	public class MainMenuPanelIncomeSection : MonoBehaviour
	{
		private const string NEGETIVE_PERCENT_FORMAT = "-{0}%";
		private const string POSITIVE_PERCENT_FORMAT = "+{0}%";
		[SerializeField]
		private Text _totalIncomeLabel;
		[SerializeField]
		private GameObject _percentageHolder;
		[SerializeField]
		private Text _percentageLabel;
		[SerializeField]
		private Image _percentageBackground;
		[SerializeField]
		private BunnyMoralController _moralController;
		[SerializeField]
		private Color _modifiedColor;
		[SerializeField]
		private Color _positiveColor;

		public void Initialize(float incomePercentage, long totalIncome, BoardKings.PopulationMoral.PopulationMoralType moral)
		{
			SetupPercentage(incomePercentage);
			SetupTotalIncome(totalIncome);
			_moralController.UpdateMoral(moral);
		}

		private void SetupPercentage(float incomePercentage)
		{
			// The badge is hidden at exactly 100. Below 100 it shows the shortfall in the modified
			// color, e.g. 80 gives -20%; above it shows the surplus in the positive color, e.g.
			// 125 gives +25%, with N0 rounding to whole numbers.
			_percentageHolder.gameObject.SetActive(incomePercentage != 100);

			if(incomePercentage < 100)
			{
				_percentageLabel.text = string.Format(NEGETIVE_PERCENT_FORMAT, (100f - incomePercentage).ToString("N0"));
			}
			else
			{
				_percentageLabel.text = string.Format(POSITIVE_PERCENT_FORMAT, (incomePercentage - 100).ToString("N0"));
			}
			_percentageBackground.color = incomePercentage < 100 ? _modifiedColor : _positiveColor;
		}

		private void SetupTotalIncome(long totalIncome)
		{
			_totalIncomeLabel.text = BoardKings.Utils.StringFormattingUtils.GetShortSuffixedNumberDisplay(totalIncome);
		}

	}
}
