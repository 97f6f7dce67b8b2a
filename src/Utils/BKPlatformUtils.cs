/*
 * Converts between the client's target-platform enum and the server's platform enum, and gives the
 * name of the running Unity platform.
 */
using BoardKings.Game.Communication;
using MideRel.Utils;
using UnityEngine;

namespace BoardKings.Utils
{
    public static class BKPlatformUtils
    {
        public static PlatformType ToServerPlatformType(this TargetPlatformType sourcePlatformType)
        {
            // Amazon builds are reported to the server as Android.
            if (sourcePlatformType == TargetPlatformType.Amazon ||
                sourcePlatformType == TargetPlatformType.Android)
            {
                return PlatformType.Android;
            }

            if (sourcePlatformType == TargetPlatformType.iOS)
            {
                return PlatformType.Ios;
            }

            if (sourcePlatformType == TargetPlatformType.Facebook)
            {
                return PlatformType.Facebook;
            }

            // Any other client platform, Editor included, maps to Unknown.
            return PlatformType.Unknown;
        }

        public static TargetPlatformType ToClientPlatformType(this PlatformType sourcePlatformType)
        {
            switch (sourcePlatformType)
            {
                case PlatformType.Ios:
                    return TargetPlatformType.iOS;

                case PlatformType.Android:
                    return TargetPlatformType.Android;

                case PlatformType.Facebook:
                    return TargetPlatformType.Facebook;
            }

            // Unknown and any other server value map to Editor, so Amazon converted to the server
            // and back comes out as Android.
            return TargetPlatformType.Editor;
        }

        public static string GetPlatform()
        {
            var rntimePlatform = Application.platform;
            // Returns the RuntimePlatform enum member's name as a string.
            return rntimePlatform.ToString();
        }
    }
}
