/*
 * Each helper adds a one-shot listener to a signal and forwards that signal's arguments to the
 * given callback. A null callback still uses up the single subscription, and each call adds its
 * own listener.
 */
using System;
using BoardKings.Building;

namespace BoardKings.Tutorial.Commands
{
  public abstract partial class BaseWaitForBuildingQuestCommand
  {
    protected void WaitForBuildingQuest( Action<ServerResponseBuildingUpgrade, BuildingUpgradeRequestData> onWaitOver )
    {
      ResponseBuildingUpgradeSignal.AddOnce( ( upgrade, requestData ) =>
      {
        if ( onWaitOver != null )
        {
          onWaitOver( upgrade, requestData );
        }
      } );
    }

    protected void WaitForCollectJailFine( Action onWaitOver )
    {
      JailFineCollectedSignal.AddOnce( () =>
      {
        if ( onWaitOver != null )
        {
          onWaitOver();
        }
      } );
    }
  }
}
