/*
 * A parameterless signal whose listeners run when it is dispatched.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Analytics.Signals
{
    public class ReportAnalyticsFacebookConnectedSignal : Signal
    {
        public ReportAnalyticsFacebookConnectedSignal() : base()
        {
        }
    }
}
