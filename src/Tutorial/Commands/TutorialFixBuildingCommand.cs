/*
 * Waits for the next building upgrade response, handling it only once through AddOnce, then
 * releases. The response contents are not used, and SkipStep does nothing.
 */
using BoardKings.Building.Signals;
using BoardKings.Building;

namespace BoardKings.Tutorial.Commands
{
	public class TutorialFixBuildingCommand : BaseTutorialCommand
	{
		[Inject]
		public ResponseBuildingUpgradeSignal ResponseBuildingUpgradeSignal {get; private set;}

		protected override void InternalExecute ()
		{
			Retain ();
			ResponseBuildingUpgradeSignal.AddOnce(OnBuildingFixed);
		}

		private void OnBuildingFixed (
			ServerResponseBuildingUpgrade response,
			BuildingUpgradeRequestData buildingUpgradeRequestData)
		{
			Release ();
		}

		protected override void SkipStep ()
		{
		}
	}
}
