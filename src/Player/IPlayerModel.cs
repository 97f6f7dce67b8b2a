/*
 * Holds the local player's profile, score, energy, board position and jail state. SetPlayerData
 * fills it with player data and energy settings, and the three Get...Clone methods return the
 * player as player data, base player or remote-board player. Avatar type and size can be set
 * through the enum properties or from raw bytes.
 */
using BoardKings.Economy;
using BoardKings.Timing.Timer;
using BoardKings.LoginSettings;


namespace BoardKings.Player
{
	public interface IPlayerModel
	{
		bool IsInitialized { get; }

		string FacebookId { get; set; }

		int AvatarId { get; set; }

		AvatarType AvatarType { get; set; }

		AvatarSizeType AvatarSize { get; set; }

		/// <summary>
		/// Takes the raw byte form of the byte-backed AvatarType.
		/// </summary>
		void SetAvatarType (byte avatarType);

		void SetAvatarSize (byte avatarSize);

		string PublicPlayerId { get; }

		int Score { get; set; }
		
		int HighestScore { get; }

		ICyclicTimer EnergyTimer { get; set; }

		int BaseMaxEnergy { get; set; }

		int FinalMaxEnergy { get; }

		string Name { get; set; }

		string FirstName { get; }

		int CurrentOnBoardIndex { get; set; }

		bool IsInJail { get; set; }

		BKResource JailFine { get; set; }

		BKResource JailFinesReceived { get; set; }

		bool IsOnTutorial { get; }

		void SetPlayerData (PlayerData playerData, EnergySettings energySettings);

		PlayerData GetPlayerDataClone ();

		BasePlayer GetBasePlayerClone ();

		MinglePlayer GetMinglePlayerClone ();

		void SetHighestScore (int highestScore);

		string GetAllUniquePublicPlayerIds ();

		bool IsMoving { get; set; }

        bool IsInTransition { get; }

        void ToggleIsInTransition(bool isInTransition);
    }
}
