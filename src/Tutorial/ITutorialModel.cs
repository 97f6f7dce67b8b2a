/*
 * Tutorial state: persistent state is initialized, marked finished and saved, unconverted-player
 * state can be cleared, and random tutorial players are applied and looked up by public id.
 */
using System.Collections.Generic;
using BoardKings.Analytics;
using BoardKings.Player;
using BoardKings.Tutorial;

namespace BoardKings.Tutorial
{
	public interface ITutorialModel
	{
		TutorialPersistentData TutorialState { get; }
		bool IsTutorialInProgress { get; }
		bool IsUnconvertedTutorialPlayer { get; }

		void InitializeTutorialState();
	
		void ApplyTutorialFinishedState();
		
		void SaveTutorialState();
		void ClearUnconvertedTutorialState();
		
		void ApplyRandomTutorialPlayers(List<BasePlayer> tutorialPlayers);
		MinglePlayer GetTutorialPlayer(string publicPlayerId);

		int GenerateRandomAvatarNonSelected();
	}
}
