/*
 * Fills a dependency quest row: the level numbers before and after the upgrade, the current reward
 * and its bonus, the dependency icon and tint, and every reward icon. It also fills the two avatar
 * images through the base class. SetProgression is a separate call that sets the progress slider
 * and its colour.
 */
using RSG;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.QuestMenuPanel.ListItems.PartialViews
{
    public class DependencyQuestListItemInfoSection : BaseQuestListItemInfoSection
    {
        private const string BONUS_TEXT_FORMAT = "+{0}";
        
        [SerializeField]
        private Text _preUpgradeLevelText;

        [SerializeField]
        private Text _postUpgradeLevelText;

        [SerializeField]
        private Text _existingResourceText;

        [SerializeField]
        private Text _resourcesGainedFromUpgradeText;

        [SerializeField]
        private Image[] _rewardIcons;

        [SerializeField]
        private Slider _progressionSlider;

        [SerializeField]
        private Image _progressionSliderColorTarget;

        [SerializeField]
        private Image _dependencyIcon;

        [SerializeField]
        private Image _dependencyIconColorTarget;

        public void Populate(IPromise<Sprite> preUpgradeSpritePromise, IPromise<Sprite> postUpgradeSpritePromise, Sprite rewardSprite, int preUpgradeLevel, int postUpgradeLevel, int currentRewardAmount, int rewardAmountGainedFromUpgrade, Sprite dependencySprite, Color dependencyColor)
        {
            _preUpgradeLevelText.text = preUpgradeLevel.ToString();
            _postUpgradeLevelText.text = postUpgradeLevel.ToString();
            _existingResourceText.text = currentRewardAmount.ToString();
            // The bonus gets a plus sign, so a gain of 25 reads "+25".
            _resourcesGainedFromUpgradeText.text = string.Format(BONUS_TEXT_FORMAT, rewardAmountGainedFromUpgrade);
            
            _dependencyIcon.sprite = dependencySprite;
            _dependencyIconColorTarget.color = dependencyColor;
            
            // All reward icons get the same sprite.
            foreach (var rewardIcon in _rewardIcons)
            {
                rewardIcon.sprite = rewardSprite;
            }

            PopulateImages(preUpgradeSpritePromise, postUpgradeSpritePromise);
        }

        public void SetProgression(int requiredScore, int currentScore, int minScore, Color color)
        {
            if (_progressionSlider != null)
            {
                // The range is set before the value because the slider clamps its value to the
                // range. With min 100, required 200 and current 150, the bar sits halfway.
                _progressionSlider.minValue = minScore;
                _progressionSlider.maxValue = requiredScore;
                _progressionSlider.value = currentScore;

                // The colour is only applied when the slider exists.
                _progressionSliderColorTarget.color = color;
            }
        }
    }
}
