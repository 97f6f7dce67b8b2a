/*
 * Plain data holders for processed attribution. AttributionData starts as an empty dictionary so
 * callers can write keys straight away, and DynamicParameter is the name/value pair in which
 * server responses send attribution parameters.
 */
using System.Collections.Generic;

namespace BoardKings.Appsflyer.Data
{
    public class AppsFlyerData
    {
        public bool IsOrganic;
        public string AppsFlyerId;

        public Dictionary<string, string> AttributionData = new Dictionary<string, string>();
    }

    public class DynamicParameter
    {
        public string Name;
        public string Value;
    }
}
