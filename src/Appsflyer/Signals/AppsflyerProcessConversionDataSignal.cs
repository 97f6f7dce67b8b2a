/*
 * A parameterless signal; dispatching it runs the listeners bound to it, which start conversion
 * data processing.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Appsflyer.Signals
{
    public class AppsflyerProcessConversionDataSignal : Signal
    {
        public AppsflyerProcessConversionDataSignal() : base()
        {
        }
    }
}
