/*
 * Scripts the player's first train trip and a fake remote visitor on the board they reach. It
 * turns off the train panel's auto-show and waits for one move. The first time the train UI
 * appears, it waits TRAIN_DISPLAY_LOOP_TIME and then requests travel to a random board. After the
 * train arrives and the player makes 3 moves, the visitor "TutorialFakeId-2" is placed at tile 12
 * and a move message is sent. After VISITOR_TIME_TO_JAIL, a second message moves it 5 steps with
 * an EnterJail landing. The next train arrival turns auto-show back on and releases the command.
 */
using BoardKings.Game.DisplayManager;
using BoardKings.Player;
using BoardKings.RemoteEventService.Messages.Data;
using BoardKings.RemoteEventService.Messages.Players;
using BoardKings.TrainSystem;
using BoardKings.Utils.DelayDispatch;
using BoardKings.GUI.TrainPanel;
using BoardKings.GUI.TrainPanel.Signals;
using BoardKings.Mingleboard.Signals;
using BoardKings.Mingleboard.Data;

namespace BoardKings.Tutorial.Commands
{
	public class TutorialFirstRemoteVisitCommand : BaseVisitorTutorialCommand, IDisplayBorrower
	{
		//Constants ////////////////////////////////////////////////////
		private const byte VISITOR_START_TILE_INDEX		= 12;
		/// <summary>
		/// Number of steps the visitor moves in the message that lands it in jail.
		/// </summary>
		private const byte VISITOR_STEPS_TO_JAIL		= 5;
		/// <summary>
		/// Number of moves the player makes on the new board before the visitor appears.
		/// </summary>
		private const int MOVES_TO_SHOW_OTHER_VISITOR   = 3;
		/// <summary>
		/// Delay passed to DelayedDispatcher between the visitor appearing and its move to jail.
		/// </summary>
		private const float VISITOR_TIME_TO_JAIL        = 1.0f;
		/// <summary>
		/// Delay passed to DelayedDispatcher between the train UI showing and the automatic travel
		/// request.
		/// </summary>
		private const float TRAIN_DISPLAY_LOOP_TIME     = 2.0f;
		//Variables ////////////////////////////////////////////////////
		private BasePlayer _visitOwnerPlayer;
		//Injections ///////////////////////////////////////////////////

		[Inject]
		public IPlayerModel PlayerModel {get; private set;}

		[Inject]
		public IDisplayManager DisplayManager {get; private set;}

		[Inject]
		public ITrainSystemService TrainSystemService {get; private set;}

		[Inject]
		public ShowTrainUISignal ShowTrainUISignal {get; private set;}

		[Inject]
		public IDelayedDispatcher DelayedDispatcher {get; private set;}

		[Inject]
		public RequestGoToBoardSignal RequestGoToBoardSignal {get; set;}
		///////////////////////////////////////////////////////////////

		#region Executions

		protected override void InternalExecute ()
		{
			// Held until OnGotBack, after the second train arrival.
			Retain ();
			// AddOnce means only the first train UI display starts the automatic travel.
			ShowTrainUISignal.AddOnce (SendAutoTrainSelection);
			// Auto-show stays off for the whole scripted sequence. OnGotBack turns it back on.
			ChangeTrainAutoShowState (false);
			WaitForMoves (1, null, true);
		}

		private void SendAutoTrainSelection ()
		{
			DelayedDispatcher.Dispatch(ShowTrainBeforeSendingRequest, TRAIN_DISPLAY_LOOP_TIME);
		}

		private void ShowTrainBeforeSendingRequest ()
		{
			// The arrival handler is subscribed before the travel request, so the arrival caused
			// by this request is not missed.
			TrainSystemService.TrainArrivedToStationSignal.AddOnce(OnPlayerFinishedTravel);
			
			RequestGoToBoardSignal.Dispatch(new RequestGoToBoardData()
			                                {
				TravelToType = TravelType.Random
			});
		}
		
		private void OnPlayerFinishedTravel ()
		{
			WaitForMoves (MOVES_TO_SHOW_OTHER_VISITOR, ShowOtherVisitor, false);
		}

		private void ShowOtherVisitor ()
		{
			// The visitor's position is reset to tile 12 before the first message, so the move
			// messages start from there.
			ResetVisitorPosition (VISITOR_START_TILE_INDEX);

			RemotePlayerMoveMessage message = GeneratePlayerMove (RealTimeLandingActionType.None);
			TutorialEventProvider.SendMessage (message);
			
			DelayedDispatcher.Dispatch(MoveOtherVisitorToCop, VISITOR_TIME_TO_JAIL);
		}

		private void MoveOtherVisitorToCop ()
		{
			// A move of 5 steps with an EnterJail landing action.
			RemotePlayerMoveMessage message = GeneratePlayerMove (RealTimeLandingActionType.EnterJail, VISITOR_STEPS_TO_JAIL);
			TutorialEventProvider.SendMessage (message);

			ResumePlayer ();
		}

		private void ResumePlayer ()
		{
			// This second AddOnce catches the next train arrival, and that arrival ends the step.
			TrainSystemService.TrainArrivedToStationSignal.AddOnce(OnGotBack);
			WaitForMoves (1, null, false);
		}

		private void OnGotBack ()
		{
			ChangeTrainAutoShowState (true);

			Release ();
		}



		private void ChangeTrainAutoShowState (bool autoShow)
		{
			var trainPanelDisplayer	= DisplayManager.BorrowDisplayer<ITrainPanelDisplayer>(this);
			trainPanelDisplayer.ChangeAutoShowState (autoShow);
			DisplayManager.ReturnDisplayer<ITrainPanelDisplayer>(trainPanelDisplayer, this);
		}


		#endregion

		#region overrides

		/// <summary>
		/// Skipping does nothing, so the train auto-show state is left unchanged.
		/// </summary>
		protected override void SkipStep ()
		{
		}

		protected override BasePlayer GetVisitor ()
		{
			// The visitor is built once and cached, so every move message uses the same player and
			// avatar.
			if (_visitOwnerPlayer != null)
			{
				return _visitOwnerPlayer;
			}

			_visitOwnerPlayer 	   	   = TutorialModel.GetTutorialPlayer ("TutorialFakeId-2").CloneAsBasePlayer ();
			// The random avatar is chosen only on the first call and kept with the cached player.
			_visitOwnerPlayer.Avatar   = TutorialModel.GenerateRandomAvatarNonSelected ();
			
			return _visitOwnerPlayer;
		}

		protected override string GetVisitorPublicId ()
		{
			// Matches the ID that GetVisitor loads the visitor from.
			return "TutorialFakeId-2";
		}

		#endregion
	}
}
