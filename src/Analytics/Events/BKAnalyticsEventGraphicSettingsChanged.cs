/*
 * Records a graphics quality change as Graphics_Settings_Changed, keeping the QualitySettingType
 * enum value itself rather than a string.
 */
using BoardKings.Services;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventGraphicSettingsChanged : BaseBKAnalyticsSessionEvent
    {
        public BKAnalyticsEventGraphicSettingsChanged(QualitySettingType qualitySettingType) : base("Graphics_Settings_Changed")
        {
            QualitySettingType = qualitySettingType;
        }

        public QualitySettingType QualitySettingType { get; private set; }
    }
}
