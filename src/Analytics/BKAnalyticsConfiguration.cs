/*
 * Plain settings container implementing IConfigurable, with analytics switches for enabled, mock
 * and error reports, excluded error codes, and tokens and URLs for MixPanel, anonymous tracking
 * and JDP. It holds no logic.
 */
using MideRel.Configuration.Interfaces;

namespace BoardKings.Analytics
{
    public class BKAnalyticsConfiguration: IConfigurable
    {
        public bool IsEnabled { get; set; }
        public string MixPanelAppToken { get; set; }
        public bool Mock { get; set; }
        public bool DisableErrorReports { get; set; }
        public int[] ExcludedErrorCodes { get; set; }
        public string AnonymousTrackingUrl { get; set; }
        public string AnonymousTrackingToken { get; set; }
        public string AnonymousTrackingGameId { get; set; }
        public string JDPTrackURL{ get; set; }
        public string JDPEngageURL { get; set; }
    }
}
