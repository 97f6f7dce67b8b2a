// Stand-in for Fabric Crashlytics (Fabric.Crashlytics): no crash reporting; keys and user name are only kept.
using System.Collections.Generic;

namespace Fabric.Crashlytics
{
    public static class Crashlytics
    {
        static readonly Dictionary<string, string> _keys = new Dictionary<string, string>();
        static string _userName;

        public static void SetUserName(string name) { _userName = name; }

        public static void SetKeyValue(string key, string value) { _keys[key] = value; }

        // The test crash of the admin tools: nothing reports crashes here.
        public static void Crash() { }
    }
}
