/*
 * Attack variant of the base move command. Dice come from the attack server response, and movement
 * can stop early at an airport. The last step records the quest items gained, and the finished
 * move is shown through ShowPlayerMoveSignal with the injected promise.
 */
using System.Collections.Generic;
using BoardKings.Building;
using BoardKings.Layouts;
using BoardKings.Player.Signals;
using strange.extensions.promise.api;
using BoardKings.Dice.Communication;

namespace BoardKings.Player.Commands
{
	public class AttackMovePlayerCommand : BaseMovePlayerCommand
	{
		[Inject]
		public ShowPlayerMoveSignal ShowPlayerMoveSignal { get; private set; }

		[Inject]
		public ServerResponseAttackThrowDice ParamServerResponseThrowDice { get; private set; }

		[Inject]
		public IPromise ParamMovePlayerPromise { get; private set; }

		[Inject]
		public ILayoutQuestService LayoutQuestService { get; private set; }

		/// <summary>
		/// With an owned board state, walks ahead from the current index, wrapping modulo
		/// PathTileCount, and stops at the first airport. E.g. at index 18 on 20 tiles, a roll of 5
		/// with an airport at 1 gives 3.
		/// </summary>
		protected override int GetTileTranveresedAmount(IList<byte> diceResults)
		{
			var baseResult = base.GetTileTranveresedAmount(diceResults);

			if (ParamServerResponseThrowDice.OwnedBoardState == null)
				return baseResult;

			var tileIndex = PlayerModel.CurrentOnBoardIndex;
			for (int i = 1; i <= baseResult; i++)
			{
				tileIndex = (tileIndex + 1) % BoardModel.PathTileCount;
				if (BoardModel.GetAttachedBuilding(tileIndex).BuildingData.Type == BuildingType.Airport)
					return i;
			}

			return baseResult;
		}

		protected override void OnStepPerformed(int tilesTraversedAmount, int totalToTraverse, PlayerStepMoveData currentStepData)
		{
			// Only the final step gets the difference between the server's new balance and the
			// current quest balance.
			if (tilesTraversedAmount == totalToTraverse)
			{
				if (ParamServerResponseThrowDice.NewQuestItemBalance.HasValue)
					currentStepData.LayoutItemsCollected = ParamServerResponseThrowDice.NewQuestItemBalance.Value - LayoutQuestService.LayoutQuest.QuestItemsBalance;
			}
		}

		protected override void OnMoveCreated(PlayerMoveData resultPlayerMoveData)
		{
			ShowPlayerMoveSignal.Dispatch(resultPlayerMoveData, ParamMovePlayerPromise);
		}

		protected override IList<byte> GetDiceResult()
		{
			return ParamServerResponseThrowDice.DiceResults;
		}
	}
}
