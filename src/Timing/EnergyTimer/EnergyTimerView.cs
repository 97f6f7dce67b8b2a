/*
 * Empty view that gives EnergyTimerMediator an object to attach to.
 */
using strange.extensions.mediation.impl;

namespace BoardKings.Timing.EnergyTimer
{
  public class EnergyTimerView : View
  {
  }
}
