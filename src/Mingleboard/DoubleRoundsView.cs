/*
 * Displays the double-rounds banner. It writes the count to every text field and activates the
 * holder and plays its intro animation, or deactivates the holder to reset.
 */
using BoardKings.Utils;
using MideRel.Extensions;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Mingleboard
{
    public class DoubleRoundsView : View
    {
        /// <summary>
        /// Hashed once per instance when the view is created. Play uses the hash to start that
        /// state directly.
        /// </summary>
        private readonly int DOUBLE_ROUND_START_ANIMATION = Animator.StringToHash("DoubleRound_in");
        
        [SerializeField]
        private Animator _doubleRoundsAnimator;

        [SerializeField]
        private GameObject _doubleRoundsHolder;

        [SerializeField]
        private Text[] _roundsAmountTextFields;
        
        public void ResetToDefault()
        {
            _doubleRoundsHolder.SafeSetActive(false);
        }

        public void SetRoundsAmount(int roundsCount)
        {
            // A null or empty array leaves nothing to write, so the method returns at once.
            if (_roundsAmountTextFields.IsNullOrEmpty())
            {
                return;
            }

            var countText = roundsCount.ToString();

            for (var index = 0; index < _roundsAmountTextFields.Length; index++)
            {
                _roundsAmountTextFields[index].text = countText;
            }
        }

        public void ShowDoubleRounds()
        {
            _doubleRoundsHolder.SafeSetActive(true);

            _doubleRoundsAnimator.Play(DOUBLE_ROUND_START_ANIMATION);
        }
    }
}
