/*
 * Scripts the first fake visitor, "TutorialFakeId-1". After the player's first move, the visitor
 * is placed at tile 12 and the camera zooms to it, while a second wait for one player move starts.
 * After the camera move and a pause of PAUSE_FOR_EFFECT_VISITOR, the visitor occupies a building 3
 * steps away and the camera returns. The visitor then moves 6 steps, then 4, then leaves through
 * the airport 3 steps on, with VISITOR_TIME_TO_MOVE between each message. The command is released
 * on the second call to ReportFinish: one comes from the occupy step and one from the second
 * player move.
 */
using BoardKings.Game.DisplayManager;
using BoardKings.Player;
using BoardKings.Tutorial.Effects;
using BoardKings.Utils.DelayDispatch;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.RemoteEventService.Messages.Data;
using BoardKings.RemoteEventService.Messages.Players;

namespace BoardKings.Tutorial.Commands
{
	public class TutorialFirstVisitorCommand : BaseVisitorTutorialCommand, IDisplayBorrower
	{
		//Constants ////////////////////////////////////////////////////
		private const int FINISHES_COUNT				= 2;
		private const byte VISITOR_START_TILE_INDEX		= 12;
		/// <summary>
		/// Steps for the move that ends in the Occupy landing.
		/// </summary>
		private const byte VISITOR_STEPS_TO_OCCPUY		= 3;
		private const byte VISITOR_STEPS_FIRST_MOVE		= 6;
		private const byte VISITOR_STEPS_SECOND_MOVE	= 4;
		private const byte VISITOR_STEPS_TO_TRAIN		= 3;
		/// <summary>
		/// Delay passed to DelayedDispatcher between consecutive visitor move messages.
		/// </summary>
		private const float VISITOR_TIME_TO_MOVE        = 2.0f;
		/// <summary>
		/// Pause after the camera reaches the visitor and before the visitor starts moving.
		/// </summary>
		private const float PAUSE_FOR_EFFECT_VISITOR    = 1.0f;
		//Variables ////////////////////////////////////////////////////
		private BasePlayer _visitorPlayer;
		/// <summary>
		/// Counts ReportFinish calls. The equality check releases exactly once, on the second call,
		/// whichever of the two sources comes first.
		/// </summary>
		private int _finishCounter;
		//*************************************************************************************************
		//Injections ///////////////////////////////////////////////////

		[Inject]
		public IPlayerModel PlayerModel {get; private set;}

		[Inject]
		public IDelayedDispatcher DelayedDispatcher {get; private set;}
		
		[Inject]
		public IDisplayManager DisplayManager {get; private set;}

		///////////////////////////////////////////////////////////////

		//*************************************************************************************************
		public TutorialFirstVisitorCommand () : base () { }
		
		protected override void InternalExecute ()
		{
			Retain ();
			// Held until ReportFinish has been called FINISHES_COUNT (2) times.
			WaitForMoves (1, OnPlayerFinishedMoves, true);
		}

		private void OnPlayerFinishedMoves ()
		{
			CreateVisitor ();
			ZoomIntoVisitor ();
			// This second wait runs while the visitor sequence plays, and its callback gives one
			// of the two finish reports.
			WaitForMoves (1, OnPlayerMovesRanOut, true);
		}

		private void ZoomIntoVisitor ()
		{
			DisplayManager.UseDisplayer<ITutorialEffectsManagerDisplayer> (this, displayer => {
			// StartMoveCamera's completion callback starts the pause before the visitor moves.
			StartMoveCamera(displayer.FirstVisitorCameraDirectionData, false, delegate{
					DelayedDispatcher.Dispatch(delegate{
						StartVisitorMovement();
					}, PAUSE_FOR_EFFECT_VISITOR);
				});}
			);	
		}

		private void StartVisitorMovement ()
		{
			MoveVisitorToOccupy ();
			ReturnCameraToDefault ();
		}

		private void OnPlayerMovesRanOut ()
		{
			ReportFinish ();
		}
		
		private void CreateVisitor ()
		{
			ResetVisitorPosition (VISITOR_START_TILE_INDEX);
			// The initial message has no landing action; it only makes the visitor appear at its
			// start tile.
			TutorialEventProvider.SendMessage (GeneratePlayerMove (RealTimeLandingActionType.None));
		}

		private void MoveVisitorToOccupy ()
		{
			RemotePlayerMoveMessage message = GeneratePlayerMove (RealTimeLandingActionType.Occupy, VISITOR_STEPS_TO_OCCPUY);
			// The board owner's score drops by the mock base building score; for example, a
			// BaseBuildingScore of 10 gives a delta of -10.
			message.BoardOwnerScoreDelta = -BoardKings.Game.ServerMock.Server.MockLoginSettings.GetDefaultLoginSettings().BaseBuildingScore;
			TutorialEventProvider.SendMessage (message);
			// Starts the chain occupy → 6 steps → 4 steps → exit, each link delayed by
			// VISITOR_TIME_TO_MOVE. The chain can keep running after the command is released.
			DelayedDispatcher.Dispatch(MoveVisitor, VISITOR_TIME_TO_MOVE);
			// Counts as one of the two finishes, right after the occupy message is sent.
			ResumePlayerGame ();
		}

		private void MoveVisitor ()
		{
			TutorialEventProvider.SendMessage (GeneratePlayerMove (RealTimeLandingActionType.None, VISITOR_STEPS_FIRST_MOVE));
			DelayedDispatcher.Dispatch(MoveVisitorAgain, VISITOR_TIME_TO_MOVE);
		}

		private void MoveVisitorAgain ()
		{
			TutorialEventProvider.SendMessage (GeneratePlayerMove (RealTimeLandingActionType.None, VISITOR_STEPS_SECOND_MOVE));
			DelayedDispatcher.Dispatch(MoveVisitorToExit, VISITOR_TIME_TO_MOVE);
		}

		private void MoveVisitorToExit ()
		{
			TutorialEventProvider.SendMessage (GeneratePlayerMove (RealTimeLandingActionType.DidLeaveThroughAirPort, VISITOR_STEPS_TO_TRAIN));
			// The analytics event is sent after the exit move message.
			ReportToAnalytics (new BKAnalyticsEventTutorial (TutorialEventType.TutorialFirstVisitorLeft));
		}

		//OVERRIDES ////////////////////////////////////////////////////

		protected override BasePlayer GetVisitor ()
		{
			// Cached so every move message uses the same visitor and avatar.
			if (_visitorPlayer != null)
			{
				return _visitorPlayer;
			}
			
			_visitorPlayer 		  = TutorialModel.GetTutorialPlayer ("TutorialFakeId-1").CloneAsBasePlayer();
			_visitorPlayer.Avatar   = TutorialModel.GenerateRandomAvatarNonSelected ();
			return _visitorPlayer;
		}
		
		protected override string GetVisitorPublicId ()
		{
			return "TutorialFakeId-1";
		}

		private void ResumePlayerGame ()
		{
			ReportFinish ();
		}

		private void ReportFinish ()
		{
			_finishCounter ++;

			if (_finishCounter == FINISHES_COUNT)
			{
				Release ();
			}
		}

		/// <summary>
		/// Skipping does nothing, and no visitor is created.
		/// </summary>
		protected override void SkipStep ()
		{
		}
	}
}
