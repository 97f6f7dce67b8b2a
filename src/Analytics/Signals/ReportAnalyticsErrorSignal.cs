/*
 * A signal whose dispatch passes one BKAnalyticsEventError to every listener.
 */
using strange.extensions.signal.impl;
using BoardKings.Analytics.Events;

namespace BoardKings.Analytics.Signals
{
    public class ReportAnalyticsErrorSignal : Signal<BKAnalyticsEventError>
    {
        public ReportAnalyticsErrorSignal()
            : base()
        {
        }
    }
}
