/*
 * Plays a tile's animation when the player steps on its path tile on the own board. A view reacts
 * only if it has a tile index, the step lands on that index and the path tile's type matches the
 * view's. The last step plays the land animation and earlier steps play the pass-by animation.
 */
using strange.extensions.mediation.impl;
using BoardKings.Board;
using BoardKings.Player;
using UnityEngine;
using BoardKings.Player.Signals;
using BoardKings.Building;

namespace BoardKings.Path
{
	public class TileAnimationMediator : Mediator
	{
		[Inject]
		public TileAnimationView MediatedTileAnimationView { get; set; }

		[Inject]
		public PlayerSteppedSignal PlayerSteppedSignal { get; set; }

		[Inject]
		public IBoardModel BoardModel { get; set; }

		public override void OnRegister()
		{
			// Removed in OnRemove so a removed view receives no further steps.
			PlayerSteppedSignal.AddListener(OnPlayerStepped);
		}

		public override void OnRemove()
		{
			PlayerSteppedSignal.RemoveListener(OnPlayerStepped);
		}

		void OnPlayerStepped(PlayerStepMoveData stepData)
		{
			if (MediatedTileAnimationView.TileIndex.HasValue)
			{
				int tileIndex = MediatedTileAnimationView.TileIndex.Value;
				var tileType = MediatedTileAnimationView.TileType;
				// Short-circuiting means the board model is queried only after the index matches.
				if (stepData.PathTileIndex == tileIndex && tileType == BoardModel.GetPathTile(stepData.PathTileIndex).TileType && BoardModel.IsOwnBoard)
				{
					var building = BoardModel.GetAttachedBuilding(stepData.PathTileIndex);
					if (building.BuildingData.Level == 0)
					{
						// Skip animation while the attached building has no level yet.
						return;
					}

					if (stepData.IsLastStep)
					{
						MediatedTileAnimationView.PlayLandAnimation();
					}
					else
					{
						MediatedTileAnimationView.PlayPassbyAnimation();
					}
				}
			}
		}

	}
}
