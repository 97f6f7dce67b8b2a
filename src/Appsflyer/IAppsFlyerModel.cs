/*
 * Holds AppsFlyer data; IsAppsFlyerDataSet lets callers check for it before calling
 * GetAppsFlyerData.
 */
using BoardKings.Appsflyer.Data;

namespace BoardKings.Appsflyer
{
    public interface IAppsFlyerModel
    {
        bool IsAppsFlyerDataSet { get; }
        void SetAppsFlyerData(AppsFlyerData appsFlyerData);
        AppsFlyerData GetAppsFlyerData();
    }
}
