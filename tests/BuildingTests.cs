using System.Linq;
using BoardKings.Board;
using BoardKings.Building;
using BoardKings.Building.Communication;
using BoardKings.Building.Signals;
using BoardKings.Economy;
using BoardKings.Game.ServerMock.Server;
using BoardKings.Player;
using BoardKings.Quests;
using BoardKings.Services;
using Xunit;

namespace Game.Tests
{
	public class BuildingTests
	{
		// Job 32: a build quest the player can pay in keys upgrades the building; keys, score and quests follow the server.
		[Fact]
		public void UpgradingABuildingPaysTheQuestAndRaisesItsLevel()
		{
			var game = GameHarness.Boot();
			GiveKeys(game, 100000);
			var quest = game.Get<IQuestModel>().CopyBuildingUpgradeData().First(q => q.QuestType == QuestType.Regular);
			var building = game.Get<IBoardModel>().GetBuildingById(quest.BuildingIndexToUpgrade);

			Upgrade(game, quest);

			Assert.True(game.RunUntil(() => building.Level == 1));
			// The upgrade animation (a view not in the scene) tells the sequence to go on.
			game.Get<UpgradeAnimationCompleteSignal>().Dispatch();
			game.RunFrames(10);
			Assert.Equal(Quests(Saved().CurrentQuests), Quests(game.Get<IQuestModel>().CopyBuildingUpgradeData()));
			Assert.InRange(Saved().PlayerData.Resources.Keys, 100000 - quest.Price.Keys, 99999);
			Assert.Equal(1, Saved().BoardData.Buildings[quest.BuildingIndexToUpgrade].Level);
			Assert.False(game.Get<IPlayerEngagementService>().IsProcessingQuest);
		}

		static void Upgrade(GameHarness game, BaseQuestData quest)
		{
			game.Get<RequestBuildingUpgradeSignal>().Dispatch(new BuildingUpgradeRequestContext { QuestData = quest, VisualPrice = quest.Price });
		}

		static string Quests(System.Collections.Generic.IEnumerable<BuildingUpgradeData> quests) =>
			string.Join(",", quests.OrderBy(q => q.BuildingIndexToUpgrade).Select(q => $"{q.QuestType}{q.BuildingIndexToUpgrade}:{q.Price.Keys}"));

		static MockServerPlayerData Saved() => MockServerPlayerData.GetPlayerData("default tester");

		// Gives the player keys on the server and in the client, as a purchase would.
		static void GiveKeys(GameHarness game, long keys)
		{
			var saved = Saved();
			saved.PlayerData.Resources.Keys = keys;
			saved.SavePlayerData();
			game.Get<IResourcesModel>().SetPlayerResources(saved.PlayerData.Resources);
		}
	}
}
