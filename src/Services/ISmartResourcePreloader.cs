/*
 * Load, set and save operations for SmartResourceData.
 */
namespace BoardKings.Services
{
    public interface ISmartResourcePreloader
    {
        SmartResourceData LoadSmartData();
        void SetSmartData();
        void SaveSmartData();
    }
}
