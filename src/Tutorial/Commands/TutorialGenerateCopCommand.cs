/*
 * Runs the police car step as two tokened actions. Player moves are tracked right away. When a
 * move starts, ZoomIntoPoliceCar begins after DELAY_BEFORE_CAMERA_ZOOM. Each action closes its own
 * token through FinalizeWithToken. FinishedTokenedActions releases the command at once and
 * schedules the camera reset DELAY_BEFORE_CAMERA_RESET later.
 */
using BoardKings.Game.DisplayManager;
using BoardKings.Tutorial.Effects;
using BoardKings.Utils.DelayDispatch;
namespace BoardKings.Tutorial.Commands
{
	public class TutorialGenerateCopCommand : BaseWaitForThrowsTutorialCommand, IDisplayBorrower
	{
		private const float DELAY_BEFORE_CAMERA_RESET 	= 2.3f;
		private const float DELAY_BEFORE_CAMERA_ZOOM 	= 2.5f;

		[Inject]
		public IDelayedDispatcher DelayedDispatcher { get; private set; }

		[Inject]
		public IDisplayManager DisplayManager {get; private set;}

		public TutorialGenerateCopCommand () : base () { }
		
		protected override void InternalExecute ()
		{
			Retain ();
			// The zoom token is created only inside this delayed callback, so it does not exist
			// until a move has started and DELAY_BEFORE_CAMERA_ZOOM has passed.
			WaitForStartMove (delegate 
			{ 
					DelayedDispatcher.Dispatch(delegate {
						StartTokenedAction(ZoomIntoPoliceCar);
					}, DELAY_BEFORE_CAMERA_ZOOM);

			}, true);
			StartTokenedAction(WaitForPlayerMoves);
		}
		
		private void WaitForPlayerMoves(string token)
		{
			WaitForMoves (1, delegate
			               {FinalizeWithToken(token);
			}, true);
		}

		private void ZoomIntoPoliceCar(string zoomToken)
		{
			DisplayManager.UseDisplayer<ITutorialEffectsManagerDisplayer> (this, displayer => 
			                                                               {
				StartMoveCamera(displayer.PoliceCarCameraDirectionData, false, delegate 
				                {
					// The zoom token is closed only after the camera move completes.
					FinalizeWithToken(zoomToken);
				});
			});
		}

		protected override void FinishedTokenedActions ()
		{
			DelayedDispatcher.Dispatch(delegate {
				ReturnCameraToDefault();
			},DELAY_BEFORE_CAMERA_RESET);
			
			// Release runs right away; the camera reset still happens after the delay.
			Release ();
		}

		protected override void SkipStep ()
		{
		}
		
	}
}
