/*
 * Draws the player progress bar: two level labels, a slider filled either instantly or through a
 * GradualUpdater animation, a bunny image picked by population moral, and a swap controller for
 * the next-layout hint. The _changeImmediate flag ties the level-up calls together. PrepareLevelUp
 * animates the slider to its maximum and sets the flag, FinishLevelUp snaps to the maximum, and
 * the next UpdatePlayerProgression applies its value directly and clears the flag.
 * _lastLevelProgression is the value the slider was last sent toward, and the next animation
 * starts from it.
 */
using System;
using Assets.Scripts.Utils.GUI;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;
using System.Linq;
using BoardKings.Building;
using BoardKings.PopulationMoral;
using UnityEngine.Assertions.Must;

namespace BoardKings.ProgressBar
{
    public class ProgressBarView : View
    {
        #region Data members

        [SerializeField] private float _sliderFillDuration = 0.7f;

        [SerializeField] private float _sliderFillStartDelay = 3f;
        
        [SerializeField] private MoralSprite[] _moralTypeToSprites;
        
        [SerializeField] private Text _levelText;
        
        [SerializeField] private Text _nextLevelText;
        
        [SerializeField] private UISwapController _nextUISwapController;
        
        [SerializeField] private Slider _slider;
        
        [SerializeField] private Image _bunnyImage;
        
        private bool _changeImmediate;
        
        private int _playerLevel;
        
        private float _lastLevelProgression;

        private GradualUpdater _gradualUpdater;

        #endregion

        #region Properties
        
        public int CurrentPlayerLevel => _playerLevel;

        #endregion
        
        #region Methods

        [PostConstruct]
        public void Initialize()
        {
            _slider.value = 0;
            _playerLevel = 1;
            _levelText.text = "1";
            _nextLevelText.text = "2";
            // The updater is built here because its delay and duration come from serialized
            // fields.
            _gradualUpdater = new GradualUpdater(_sliderFillStartDelay, _sliderFillDuration);
        }

        public void UpdateMoral(PopulationMoralType moralType)
        {
            MoralSprite moralSprite = GetBunnyEmotion(moralType);
            // If the table is missing or no entry matches the moral type, the current sprite stays
            // as it is.
            if (moralSprite == null)
            {
                return;
            }
            
            _bunnyImage.sprite = moralSprite.BunnyEmotion;
        }

        public void UpdatePlayerProgression(float currentProgress, int playerLevel, bool isNextLayout, BuildingType currentDependencyBuilding)
        {
            UpdatePlayerLevel(playerLevel, isNextLayout);
            // The value is applied without animation right after a level-up or while the object is
            // inactive in the hierarchy. The immediate flag is used up by this call.
            if (_changeImmediate || !gameObject.activeInHierarchy)
            {
                UpdatePlayerProgress(currentProgress);
                _changeImmediate = false;
                return;
            }

            // Animates from the previously stored value to the new one, then stores the new value
            // as the starting point of the next animation.
            _gradualUpdater.UpdateResourceGradually(currentProgress, _lastLevelProgression, (value, done) => _slider.value = value);
            _lastLevelProgression = currentProgress;
        }
        
        public void PrepareLevelUp(int nextLevel)
        {
            // Asking for the level already stored returns without animating or setting the
            // immediate flag.
            if (nextLevel == _playerLevel)
            {
                return;
            }

            _gradualUpdater.UpdateResourceGradually(_slider.maxValue, _lastLevelProgression, (value, done) => _slider.value = value);
            _playerLevel = nextLevel;
            _changeImmediate = true;
        }

        public void FinishLevelUp()
        {
            if (!_changeImmediate)
            {
                return;
            }
            
            StopAllCoroutines();
            // Stops any running fill and pins both the slider and the stored value at the maximum.
            // The updater is given the same value so its next animation starts from full.
            _slider.value = _lastLevelProgression = _slider.maxValue;
            _gradualUpdater.SetValue(_lastLevelProgression);
        }
        
        private MoralSprite GetBunnyEmotion(PopulationMoralType moralType)
        {
            if (_moralTypeToSprites == null)
            {
                return null;
            }

            // Returns the first entry with a matching moral type, so any later duplicates are
            // never used.
            return _moralTypeToSprites.FirstOrDefault(moralSprite => moralSprite.MoralType == moralType);
        }
        
        private void UpdatePlayerProgress(float currentProgress)
        {
            _gradualUpdater.StopAllCoroutines();
            _lastLevelProgression = currentProgress;
            _slider.value = currentProgress;
        }

        private void UpdatePlayerLevel(int playerLevel, bool isNextLayout)
        {
            _playerLevel = playerLevel;
            // The labels show the stored level plus one and plus two. For example, level 4 shows 5
            // and 6.
            _levelText.text = (_playerLevel + 1).ToString();
            _nextLevelText.text = (_playerLevel + 2).ToString();
            // A next-layout quest starts the looping swap. Otherwise any running swap is stopped
            // and the main UI is restored.
            if (isNextLayout)
            {
                _nextUISwapController.Swap(true);
                return;
            }
            _nextUISwapController.ResetUI();
        }

        #endregion

        #region Inner Types

        /// <summary>
        /// Serializable so the inspector can fill the moral-to-sprite table.
        /// </summary>
        [Serializable]
        public class MoralSprite
        {
            public PopulationMoralType MoralType;
            public Sprite BunnyEmotion;
        }

        #endregion
    }
}
