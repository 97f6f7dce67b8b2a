/*
 * Three quality levels; numeric values follow declaration order.
 */
namespace BoardKings.Services
{
    public enum QualitySettingType
    {
        Fast,
        Good,
        Fantastic
    }
}
