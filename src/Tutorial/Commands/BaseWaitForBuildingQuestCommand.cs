/*
 * Adds building-upgrade and jail-fine signals to the move-waiting base and ties the wait for a
 * building quest into the token scheme.
 */
using System;
using BoardKings.Building;
using BoardKings.Building.Signals;
using BoardKings.Police.Signals;
using MideRel.Extensions;

namespace BoardKings.Tutorial.Commands
{
  public abstract partial class BaseWaitForBuildingQuestCommand : BaseWaitForThrowsTutorialCommand
  {
    [Inject]
    public ResponseBuildingUpgradeSignal ResponseBuildingUpgradeSignal { get; private set; }

    [Inject]
    public JailFineCollectedSignal JailFineCollectedSignal { get; private set; }

    protected void WaitForBuildingQuestTokened( Action<ServerResponseBuildingUpgrade, BuildingUpgradeRequestData> onWaitOver = null )
    {
      StartTokenedAction( token =>
        WaitForBuildingQuest( ( upgrade, buildingUpgradeData ) =>
        {
          // The token is returned before onWaitOver runs, so if it was the last one,
          // FinishedTokenedActions runs first.
          FinalizeWithToken( token );
          onWaitOver.SafeInvoke( upgrade, buildingUpgradeData );
        } ) );
    }
  }
}
