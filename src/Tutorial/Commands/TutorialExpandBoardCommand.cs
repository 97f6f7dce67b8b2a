/*
 * Runs the board-expansion tutorial step, which has two independent waits. One waits, through the
 * base class, for the building quest upgrade response. On that response it shows the quest panel,
 * sets the fake player "TutorialFakeId-1" as king with 3 rolls to unlock, and shows the main
 * button. The other waits once for the board expansion animations to finish, and then for the main
 * panel's population update. Only after that does EndStep swap the tutorial bunny counter for the
 * progress bar and show the progression and path tile visuals, and then the command is released.
 */
using BoardKings.GUI.MainPanel.Signals;
using BoardKings.Steal;
using BoardKings.Game.DisplayManager;
using BoardKings.GUI.MainPanel;
using BoardKings.Building;
using BoardKings.Board;
using BoardKings.Board.Signals;
using BoardKings.Quests;
using BoardKings.Progression;

namespace BoardKings.Tutorial.Commands
{
	public class TutorialExpandBoardCommand : BaseWaitForBuildingQuestCommand, IDisplayBorrower
	{


		[Inject]
		public IKingStealModel KingStealModel {get; private set;}


		[Inject]
		public IDisplayManager DisplayManager {get; private set;}

		[Inject]
		public IProgressionService ProgressionService { get; private set; }

		[Inject]
		public BoardExpandAnimationsFinishedSignal ExpandAnimationsFinishedSignal {get; private set;}
		
		[Inject]
		public DoneUpdatingPopulationGraduallySignal DoneUpdatingPopulationGraduallySignal {get; private set;}
		//*************************************************************************************************
		public TutorialExpandBoardCommand () { }

		protected override void InternalExecute ()
		{
			// Held until OnDoneUpdatingPopulation, after the expansion and the population update
			// have both finished.
			Retain ();

			// AddOnce means only the first expansion-finished dispatch ends this step.
			ExpandAnimationsFinishedSignal.AddOnce(OnExpansionFinished);
			WaitForBuildingQuest (OnBuildingUpgraded);
		}
		

		private void OnBuildingUpgraded(ServerResponseBuildingUpgrade upgrade, BuildingUpgradeRequestData buildingUpgradeRequestData)
		{
			ChangeQuestPanelVisibility(true);
			UpdateFakeCarrotKing ();
			ChangeMainButtonVisibility(true);
		}
		
		private void OnExpansionFinished ()
		{
			// The step ends from the Finally callback on PopulationResourceUpdated, not right
			// after the expansion. This way the currency display swap waits until the population
			// update has finished.
			DisplayManager.UseDisplayer<IMainPanelDisplayer>(this, displayer => displayer.PopulationResourceUpdated.Finally(() => 
			     {
				    OnDoneUpdatingPopulation(displayer);
				}));	
		}

		private void OnDoneUpdatingPopulation (IMainPanelDisplayer mainDisplayer)
		{
			EndStep (mainDisplayer);
			Release ();
		}

		private void UpdateFakeCarrotKing ()
		{
			// Fetches the fake player with this ID from the tutorial model to act as king.
			var fakePlayer = TutorialModel.GetTutorialPlayer ("TutorialFakeId-1");

			KingStealModel.UpdateKing (fakePlayer);
			// The fake king is given 3 rolls to unlock.
			KingStealModel.UpdateRollsToUnlock (3);
		}
		
		protected override void SkipStep ()
		{
			// SkipStep neither retains nor releases. It applies the main button and end-of-step
			// visuals at once, without waiting for the upgrade or the expansion.
			ChangeMainButtonVisibility(true);
			DisplayManager.UseDisplayer<IMainPanelDisplayer>(this, displayer => EndStep(displayer));
		}

		private void EndStep (IMainPanelDisplayer mainDisplayer)
		{
			ChangeUpgradeInidicatorsVisiblity (true);
			ChangeBunnyIndicatorVisibility(mainDisplayer);
		}

		private void ChangeBunnyIndicatorVisibility (IMainPanelDisplayer mainDisplayer)
		{
			// Hides the tutorial bunny counter and shows the progress bar in its place.
			mainDisplayer.ShowHideCurrencyDisplay (CurrencyDisplayType.TutorialBunnies, false);
			mainDisplayer.ShowHideCurrencyDisplay (CurrencyDisplayType.ProgressBar, true);
			ProgressionService.ProgressionChangedSignal.Dispatch(false);
		}

		private void ChangeUpgradeInidicatorsVisiblity (bool isVisible)
		{
			DisplayManager.UseDisplayer<ITilesDisplayer> (this, displayer => 
			                                              {
			                                              // The same isVisible flag drives both the
			                                              // progression indicators and the path tile visuals.
			                                              displayer.ChangeProgressionIndicatorsVisibility(isVisible); 
			                                              displayer.ChangePathTilesVisualsVisibility(isVisible);
			});
		}

		private void ChangeQuestPanelVisibility (bool show)
		{
			DisplayManager.UseDisplayer<IQuestPanelDisplayer> (this, displayer => 
														  	   {
			                                                   // Picks Show or Hide from the flag. In this class it
			                                                   // is only called with true.
			                                                   if (show)
			                                                   {
					                                               displayer.Show ();
				                                               }
				                                               else
				                                               {
					                                               displayer.Hide ();
				                                               }
					});
		}
	}
}
