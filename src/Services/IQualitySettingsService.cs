/*
 * Gets or sets the current QualitySettingType, with a signal carrying a QualitySettingType.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Services
{
    public interface IQualitySettingsService
    {
        QualitySettingType CurrentQualitySetting { get; set; }
        Signal<QualitySettingType> QualityChangedSignal { get; }
    }
}
