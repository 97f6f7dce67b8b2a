/*
 * Strange signal with no payload, declared as its own type.
 */
using strange.extensions.signal.impl;

namespace BoardKings.GUI.MainPanel.Signals
{
   public class DoneUpdatingPopulationGraduallySignal : Signal
   {
   }
}
