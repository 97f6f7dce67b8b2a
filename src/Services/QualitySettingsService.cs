/*
 * Maps each quality level to a render-height scale, resizes the fullscreen resolution to match
 * when the service starts and whenever the level is set, and then announces the new level.
 */
using System.Collections.Generic;
using BoardKings;
using BoardKings.Core;
using BoardKings.Logs;
using strange.extensions.signal.impl;
using UnityEngine;
using Screen = UnityEngine.Screen;

namespace BoardKings.Services
{
    public class QualitySettingsService : IQualitySettingsService
    {
        private int _screenHeight;
        private float _aspectRatio;

        /// <summary>
        /// Fractions of the full screen height; Fast renders at half height. A quality index
        /// without an entry here makes the lookups throw.
        /// </summary>
        private readonly Dictionary<QualitySettingType, float> _qualityResolutionDictionary = new Dictionary<QualitySettingType, float>
        {
            { QualitySettingType.Fast, 0.5f },
            { QualitySettingType.Good, 1f },
            { QualitySettingType.Fantastic, 1f }
        };

        private Signal<QualitySettingType> _qualityChangedSignal = new Signal<QualitySettingType>();

        public Signal<QualitySettingType> QualityChangedSignal
        {
            get
            {
                return this._qualityChangedSignal;
            }
        }

        /// <summary>
        /// Static, so the applied ratio outlives an instance; PostConstruct divides by it to
        /// recover the full height, e.g. 540 at ratio 0.5 gives 1080.
        /// </summary>
        private static float _currentResolutionRatio = 1f;

        [PostConstruct]
        public void PostConstruct()
        {
            this._aspectRatio = (float)Screen.width / Screen.height;
            this._screenHeight = (int)(Screen.height / _currentResolutionRatio);
            var qualityResolution = this._qualityResolutionDictionary[this.CurrentQualitySetting];
            SetResolution(qualityResolution);
        }

        public QualitySettingType CurrentQualitySetting
        {
            get
            {
                return (QualitySettingType)QualitySettings.GetQualityLevel();
            }
            // The level is read back through the getter after setting, and the resolution changes
            // before the signal so listeners see it applied.
            set
            {
                QualitySettings.SetQualityLevel((int)value, true);          
                SetResolution(this._qualityResolutionDictionary[CurrentQualitySetting]);
                this.QualityChangedSignal.Dispatch(CurrentQualitySetting);            
            }
        }

        private void SetResolution(float resolutionRatio)
        {
            if (resolutionRatio == _currentResolutionRatio)
            {
                return;
            }

            // Example: full height 1080, aspect 16:9 and ratio 0.5 give 540 by 960; an unchanged
            // ratio returns early without resizing.
            var heigth = Mathf.RoundToInt(resolutionRatio * this._screenHeight);
            var width = Mathf.RoundToInt(this._aspectRatio * heigth);

            UnityEngine.Screen.SetResolution(width, heigth, true);

            _currentResolutionRatio = resolutionRatio;
        }
    }
}
