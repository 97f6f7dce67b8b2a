/*
 * Tutorial step for the first roll: it shows the main button, waits for one move, then shows the
 * carrots currency display and releases. SkipStep does both at once, without Retain or waiting.
 */
using BoardKings.Game.DisplayManager;
using BoardKings.GUI.MainPanel;


namespace BoardKings.Tutorial.Commands
{
	public class TutorialFirstRollCommand : BaseWaitForThrowsTutorialCommand, IDisplayBorrower
	{
		[Inject]
		public IDisplayManager DisplayManager {get; private set;}


		//*************************************************************************************************
		public TutorialFirstRollCommand () { }

		protected override void InternalExecute ()
		{
			Retain ();
			StartStep ();
			WaitForMoves(1, OnPlayerMovedOnce, true);
		}

		protected override void SkipStep ()
		{
			StartStep ();
			EndStep ();
		}

		private void OnPlayerMovedOnce ()
		{
			EndStep ();
			Release ();
		}

		private void StartStep ()
		{
			ChangeMainButtonVisibility (true);
		}

		private void EndStep ()
		{
			CurrencyDisplayType currencyToDisplay = CurrencyDisplayType.Carrots;
			// The currency is fixed to carrots; the lambda shows that display on the main panel.
			DisplayManager.UseDisplayer<IMainPanelDisplayer> (this, (displayer) => displayer.ShowHideCurrencyDisplay (currencyToDisplay, true));
		}
	}
}
