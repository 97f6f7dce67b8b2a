/*
 * Builds the tutorial's baked replies for throws, attack throws and upgrades, and works out the
 * dice each throw needs. Every throw factory passes a target-tile function to a private builder,
 * which fills DiceResults inside the reply's PreAction. The walk is therefore measured from the
 * player's tile at the moment the reply is prepared, after earlier steps have moved the player.
 * FindTileOfBuilding picks targets by building and prefers a tile one throw can reach, and
 * GetDiceResultsTo turns the distance into dice. Upgrade replies store the quests they hand out as
 * the player's current quests, after the caller's action has run.
 */
using System;
using System.Collections.Generic;
using BoardKings.Board.Data;
using BoardKings.Building;
using BoardKings.Cards;
using BoardKings.Dice.Communication;
using BoardKings.Game.ServerMock.Server;

namespace BoardKings.Tutorial.Server.StepPackGenerators
{
    /// <summary>
    /// Builds the baked replies of the step packs. Dice are chosen when the reply is served, from
    /// the player's tile at that moment.
    /// </summary>
    public static class StepGenerationUtils
    {
        /// <summary>
        /// The highest face of a die. The long-walk loop adds this as a whole die.
        /// </summary>
        private const int MAX_DIE = 6;
        /// <summary>
        /// Two dice cover walks of 2 to 12 tiles. Shorter distances get a lap added, and longer
        /// ones get extra dice.
        /// </summary>
        private const int MIN_STEPS = 2;
        private const int MAX_STEPS = 12;

        /// <summary>
        /// The target tile is fixed. preAction runs after the dice are set and may change the
        /// reply.
        /// </summary>
        public static BakedThorwResponse GenerateDiceThrowToPathTile(int targetTile,
            Action<MockServerPlayerData, BakedThorwResponse> preAction = null,
            Action<MockServerPlayerData, TutorialServerContext, ServerResponseDiceThrow> postAction = null,
            CardData card = null)
        {
            return GenerateDiceThrow(data => targetTile, preAction, postAction, card);
        }

        /// <summary>
        /// The target is found when the reply is prepared, as the first matching building tile
        /// counted from the player's current tile.
        /// </summary>
        public static BakedThorwResponse GenerateDiceThrowToBuildingOfType(BuildingType buildingType,
            Action<MockServerPlayerData, TutorialServerContext, ServerResponseDiceThrow> postAction = null,
            CardData card = null)
        {
            return GenerateDiceThrow(data => FindTileOfBuilding(data.BoardData, data.PlayerData.CurrentTile, b => b.Type == buildingType),
                                     null, postAction, card);
        }

        /// <summary>
        /// This matches a building by its position in the board's Buildings list.
        /// </summary>
        public static BakedThorwResponse GenerateDiceThrowToBuildingIndex(int buildingIndex,
            Action<MockServerPlayerData, TutorialServerContext, ServerResponseDiceThrow> postAction = null)
        {
            return GenerateDiceThrow(data => FindTileOfBuilding(data.BoardData, data.PlayerData.CurrentTile,
                                                                b => data.BoardData.Buildings.IndexOf(b) == buildingIndex),
                                     null, postAction, null);
        }

        /// <summary>
        /// Attack throws count tiles on the attacked board, AttackPlayerBoardData, but start from
        /// the player's own CurrentTile.
        /// </summary>
        public static BakedAttackThrowResponse GenerateAttackDiceThrowToPathTile(int targetTile,
            Action<MockServerPlayerData, TutorialServerContext, BakedAttackThrowResponse> postAction = null)
        {
            return GenerateAttackDiceThrow(data => targetTile, postAction);
        }

        public static BakedAttackThrowResponse GenerateAttackDiceThrowToBuildingOfType(BuildingType buildingType,
            Action<MockServerPlayerData, TutorialServerContext, BakedAttackThrowResponse> postAction = null)
        {
            return GenerateAttackDiceThrow(data => FindTileOfBuilding(data.AttackPlayerBoardData, data.PlayerData.CurrentTile,
                                                                      b => b.Type == buildingType),
                                           postAction);
        }

        /// <summary>
        /// Starts with no quests. The caller's postAction may fill NewQuests, and the wrapped
        /// action below then stores them.
        /// </summary>
        public static BakedUpgradeResponse GenerateBakedUpgradeResponse(byte? buildingIndexToUpgrade,
            Action<ServerResponseBuildingUpgrade, MockServerPlayerData, TutorialServerContext> postAction = null)
        {
            var bakedResponse = new BakedUpgradeResponse(new BuildingUpgradeData[0], buildingIndexToUpgrade);
            bakedResponse.PostAction = (data, context, response) =>
            {
                if (postAction != null)
                {
                    postAction(response, data, context);
                }
                // The quests the reply hands out become the server's quests, so the next step's
                // upgrade finds its quest.
                data.CurrentQuests = new List<BuildingUpgradeData>(response.NewQuests ?? new List<BuildingUpgradeData>());
                data.SavePlayerData();
            };
            return bakedResponse;
        }

        /// <summary>
        /// Dice that move a player from fromTile to toTile on a loop of tileCount tiles, with two dice
        /// (more for long walks) and no double where one can be avoided.
        /// </summary>
        public static List<byte> GetDiceResultsTo(int fromTile, int toTile, int tileCount)
        {
            // The double modulo keeps the distance in 0..tileCount-1 even when C#'s % goes
            // negative. For example, going from 10 to 3 on 20 tiles gives (-7 % 20 + 20) % 20 =
            // 13.
            int steps = ((toTile - fromTile) % tileCount + tileCount) % tileCount;
            // A distance of 0 or 1 gets a full lap added, so going from 5 to 6 on 20 tiles becomes
            // 21 steps.
            while (steps < MIN_STEPS)
            {
                steps += tileCount;
            }

            var results = new List<byte>();
            // Each extra six brings the walk down toward two dice. For example, 21 becomes 15 and
            // then 9, leaving [6, 6] so far.
            while (steps > MAX_STEPS)
            {
                results.Add(MAX_DIE);
                steps -= MAX_DIE;
            }
            // The first die takes up to six and leaves at least one for the second. Nine steps
            // give 6 and 3, and four steps give 3 and 1.
            int first = Math.Min(MAX_DIE, steps - 1);
            int second = steps - first;
            if (first == second && first > 1)
            {
                first--;
                second++;
            }
            results.Add((byte) first);
            results.Add((byte) second);
            return results;
        }

        /// <summary>
        /// The main board's tile count sets the loop length. PostAction is attached unchanged,
        /// while the caller's preAction is wrapped so that it runs after the dice are computed.
        /// </summary>
        private static BakedThorwResponse GenerateDiceThrow(Func<MockServerPlayerData, int> getTargetTile,
            Action<MockServerPlayerData, BakedThorwResponse> preAction,
            Action<MockServerPlayerData, TutorialServerContext, ServerResponseDiceThrow> postAction, CardData card)
        {
            var bakedResponse = new BakedThorwResponse { Card = card, PostAction = postAction };
            bakedResponse.PreAction = (data, context) =>
            {
                // The dice are computed here rather than when the reply is built, because the
                // player's tile is known only once earlier steps have run.
                bakedResponse.DiceResults = GetDiceResultsTo(data.PlayerData.CurrentTile, getTargetTile(data), data.BoardData.Tiles.Count);
                if (preAction != null)
                {
                    preAction(data, bakedResponse);
                }
            };
            return bakedResponse;
        }

        /// <summary>
        /// The attack's action runs before the throw, so the quests it hands back are used by it.
        /// </summary>
        private static BakedAttackThrowResponse GenerateAttackDiceThrow(Func<MockServerPlayerData, int> getTargetTile,
            Action<MockServerPlayerData, TutorialServerContext, BakedAttackThrowResponse> postAction)
        {
            var bakedResponse = new BakedAttackThrowResponse();
            bakedResponse.PreAction = (data, context) =>
            {
                // The attacked board's tile count is used, so the loop matches the board being
                // attacked.
                bakedResponse.DiceResults = GetDiceResultsTo(data.PlayerData.CurrentTile, getTargetTile(data), data.AttackPlayerBoardData.Tiles.Count);
                if (postAction != null)
                {
                    postAction(data, context, bakedResponse);
                }
            };
            return bakedResponse;
        }

        /// <summary>
        /// The first tile a throw can reach from fromTile whose building matches; else the first one
        /// further along the loop.
        /// </summary>
        private static int FindTileOfBuilding(BoardData board, int fromTile, Predicate<BuildingData> match)
        {
            // Each tile one step ahead up to a full lap is checked. The last check, at tileCount
            // steps, is the current tile itself.
            int tileCount = board.Tiles.Count;
            int fallback = -1;
            for (int steps = 1; steps <= tileCount; steps++)
            {
                int tile = (fromTile + steps) % tileCount;
                // A tile's LinkedBuildingIndex chooses the building that the match test sees.
                if (!match(board.Buildings[board.Tiles[tile].LinkedBuildingIndex]))
                {
                    continue;
                }
                // A match within 2 to 12 steps is returned at once. For example, from tile 0 on 20
                // tiles, with matches at tiles 1 and 15, neither is in range, so tile 1 becomes
                // the fallback and later gets a lap added.
                if (steps >= MIN_STEPS && steps <= MAX_STEPS)
                {
                    return tile;
                }
                if (fallback < 0)
                {
                    fallback = tile;
                }
            }
            if (fallback < 0)
            {
                // This throws only when no tile on the loop links to a matching building.
                throw new InvalidOperationException("No tile of the wanted building on the board");
            }
            return fallback;
        }
    }
}
