/*
 * Displays income relative to a 100 percent baseline. It shows a percentage badge that is hidden
 * at exactly 100, and a total income label coloured by whether income is below, at or above
 * baseline. It also shows one morale image on each side, picked by the PopulationMoralType.
 * Initialize is the only entry point and runs the three parts in order; they share no state beyond
 * the inspector fields.
 */
using BoardKings.PopulationMoral;
using BoardKings.Utils;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.QuestMenuPanel
{
    public class QuestMenuIncomeSection : MonoBehaviour
    {
        private const string NEGETIVE_PERCENT_FORMAT = "(-{0}%)";
        private const string POSITIVE_PERCENT_FORMAT = "(+{0}%)";

        [SerializeField]
        private Text _percentageLabel;
        [SerializeField]
        private GameObject _percentageHolder;

        [SerializeField]
        private Text _totalIncomeLabel;

        [SerializeField]
        private Shadow _totalIncomeShadow;

        [SerializeField]
        private Image _percentBG;

        [SerializeField]
        private MoralSpritePair[] _leftMoralSprites;

        [SerializeField]
        private MoralSpritePair[] _rightMoralSprites;

        [SerializeField]
        private Color _modifiedColor;

        [SerializeField]
        private Color _defaultColor;

        [SerializeField]
        private Color _positiveColor;

        [SerializeField]
        private Color _positiveShadowColor;

        [SerializeField]
        private Color _defaultShadowColor;

        public void Initialize(float incomePercentage, long totalIncome, PopulationMoralType moral)
        {
            SetupPercentage(incomePercentage);
            SetupTotalIncome(incomePercentage, totalIncome);
            SetupMoralImages(moral);
        }

        private void SetupPercentage(float incomePercentage)
        {
            // The badge shows only the distance from 100, rounded with the N0 format: 75 gives
            // "(-25%)" and 130 gives "(+30%)".
            _percentageHolder.gameObject.SetActive(incomePercentage != 100);

            if (incomePercentage < 100)
            {
                _percentageLabel.text = string.Format(NEGETIVE_PERCENT_FORMAT, (100 - incomePercentage).ToString("N0"));
            }
            else
            {
                _percentageLabel.text = string.Format(POSITIVE_PERCENT_FORMAT, (incomePercentage - 100).ToString("N0"));
            }

            // Exactly 100 takes the positive colour, but the badge is hidden in that case.
            _percentBG.color = incomePercentage < 100 ? _modifiedColor : _positiveColor;
        }

        private void SetupTotalIncome(float incomePercentage, long totalIncome)
        {
            _totalIncomeLabel.text = StringFormattingUtils.GetShortSuffixedNumberDisplay(totalIncome);

            // Below and at baseline share the default shadow; only above-baseline income gets the
            // positive shadow colour.
            if (incomePercentage < 100)
            {
                _totalIncomeLabel.color = _modifiedColor;
                _totalIncomeShadow.effectColor = _defaultShadowColor;
            }
            else if (incomePercentage == 100)
            {
                _totalIncomeLabel.color = _defaultColor;
                _totalIncomeShadow.effectColor = _defaultShadowColor;
            }
            else
            {
                _totalIncomeLabel.color = _positiveColor;
                _totalIncomeShadow.effectColor = _positiveShadowColor;
            }
        }

        private void SetupMoralImages(PopulationMoralType moral)
        {
            SetMoralImageSide(_leftMoralSprites, moral);
            SetMoralImageSide(_rightMoralSprites, moral);
        }

        private void SetMoralImageSide(MoralSpritePair[] moralVariation, PopulationMoralType moral)
        {
            // Every variant is switched off first, so at most one image per side stays active.
            for (var i = 0; i < moralVariation.Length; i++)
            {
                GameObjectUtils.SafeSetActive(moralVariation[i].Image, false);
            }

            for (var i = 0; i < moralVariation.Length; i++)
            {
                // The first entry matching the morale wins; if none match, that side shows no
                // image.
                if (moralVariation[i].Type == moral)
                {
                    moralVariation[i].Image.SetActive(true);
                    break;
                }
            }
        }

        /// <summary>
        /// Serializable so the pairs can be edited as arrays in the inspector.
        /// </summary>
        [Serializable]
        private class MoralSpritePair
        {
            public PopulationMoralType Type;
            public GameObject Image;
        }
    }
}
