/*
 * Holds the processed attribution data in memory for other code to read. It stays null until
 * SetAppsFlyerData is called, IsAppsFlyerDataSet reports whether it has been set, and passing null
 * clears it again.
 */
using BoardKings.Appsflyer.Data;

namespace BoardKings.Appsflyer
{
    public class AppsFlyerModel : IAppsFlyerModel
    {
        private AppsFlyerData _appsFlyerData;

        public AppsFlyerModel()
        {
        }

        public void SetAppsFlyerData(AppsFlyerData appsFlyerData)
        {
            _appsFlyerData = appsFlyerData;
        }

        public AppsFlyerData GetAppsFlyerData()
        {
            return _appsFlyerData;
        }

        public bool IsAppsFlyerDataSet
        {
            get { return _appsFlyerData != null; }
        }
    }
}
