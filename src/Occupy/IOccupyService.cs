/*
 * Hands out occupy visuals, an occupy sign, an occupy mini-game view or a take-back mini-game
 * view, and takes each back through a matching Return method. OccupyType chooses between a sign
 * and a present.
 */
using BoardKings.GUI.Base;
using UnityEngine;
using BoardKings.MiniGames.Occupy;
using RSG;
using BoardKings.Minigames.Occupy.TakeBack;

namespace BoardKings.Occupy
{
	public enum OccupyType
	{
		Sign,
		Present
	}

	public interface IOccupyService
	{
		OccupyType OccupyType { get; }

		void Initialize ();

		// Factory
		Player3DProfileView ProvideOccupySign ();

		MiniGameOccupyView ProvideOccupyMinigame ();

		OccupyTakeBackView ProvideTakebackMinigame ();

		void ReturnOccupySign (Player3DProfileView occupySign);

		void ReturnOccupyMinigame (MiniGameOccupyView minigame);

		void ReturnTakebackMinigame (OccupyTakeBackView minigame);
	}
}
