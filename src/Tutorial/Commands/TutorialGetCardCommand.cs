/*
 * Waits for one move and then hides the quest panel and main button. After a card is dismissed, it
 * returns the camera and releases once that finishes. SkipStep returns the camera immediately and
 * hides the same UI, without Retain.
 */
using BoardKings.Cards.Signals;
using BoardKings.Game.DisplayManager;
using BoardKings.Quests;


namespace BoardKings.Tutorial.Commands
{
	public class TutorialGetCardCommand : BaseWaitForThrowsTutorialCommand, IDisplayBorrower
	{
		[Inject]
		public CardDismissedSignal CardDismissedSignal {get; private set;}
		
		[Inject]
		public IDisplayManager DisplayManager {get; private set;}
		public TutorialGetCardCommand () { }

		protected override void InternalExecute ()
		{
			Retain ();
			// AddOnce means only the first card dismissal leads to the release.
			CardDismissedSignal.AddOnce (OnCardFinished);
			WaitForMoves (1, OnMoveFinished, true);
		}


		private void OnMoveFinished ()
		{
			HideInteractableUI ();
		}

		private void OnCardFinished ()
		{
			ReturnCameraToDefault (OnCameraReturned);
		}

		private void OnCameraReturned ()
		{
			Release ();
		}

		private void HideInteractableUI ()
		{
			DisplayManager.UseDisplayer<IQuestPanelDisplayer> (this, (displayer) => displayer.Hide ());
			ChangeMainButtonVisibility (false);
		}


		protected override void SkipStep ()
		{
			ReturnCameraToDefaultImmediate ();
			HideInteractableUI ();
		}
	}
}
