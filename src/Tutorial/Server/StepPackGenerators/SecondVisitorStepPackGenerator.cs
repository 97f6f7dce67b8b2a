/*
 * Holds the callback for the second visitor throw. It damages building 15, adds a fix-building
 * quest and records the second visitor jail fine as the fines received. It also subtracts the
 * default base building score, clears the cop from tile 9 and saves.
 */
using BoardKings.Building;
using BoardKings.Dice.Communication;
using BoardKings.Economy;
using BoardKings.Game.ServerMock.Server;
using BoardKings.Tutorial.Commands;

namespace BoardKings.Tutorial.Server.StepPackGenerators
{
	public partial class SecondVisitorStepPackGenerator : BaseStepPackGenerator<TutorialSecondVisitorCommand>
	{
		public SecondVisitorStepPackGenerator()
		{
		}

		private static void OnServerResponse(MockServerPlayerData data, TutorialServerContext context, ServerResponseDiceThrow response) {
			BuildingUpgradeData fixBuilingQuest = TutorialConsts.FakeFixBuildingUpgrade();
			data.BoardData.Buildings[15].IsDamaged = true;
			data.CurrentQuests.Add(fixBuilingQuest);
			BKResource missingResourcesFine = TutorialConsts.GetSecondVisitorJailFine();
			// The fine is assigned, not added, so it replaces any earlier value of
			// JailFinesReceived.
			data.PlayerData.JailFinesReceived = missingResourcesFine;
			data.PlayerData.Score -= MockLoginSettings.GetDefaultLoginSettings().BaseBuildingScore;
			data.BoardData.Tiles[9].HasCop = false;
			data.BoardData.Tiles[9].CopType = null;
			data.SavePlayerData();
		}
	}
}
