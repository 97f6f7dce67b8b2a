/*
 * Trial data: eligibility, action info list, description data and visual bundle, reusing
 * tournament types.
 */
using System.Collections.Generic;
using BoardKings.Scriptables;
using BoardKings.Tournament.Communication;
using BoardKings.Tournament.Data;
using BoardKings.Player;

namespace BoardKings.PlayerTrial
{
	public interface IPlayerTrialData
	{
		bool IsPlayerEligibleForTrial { get; }

		List<TournamentActionInfo> TrialActionInfo { get; }

		TournamentDescriptionData TrialDescriptionData { get; }

		ScriptableTournamentBundle TrialVisualConfiguration { get; }
	}
}
