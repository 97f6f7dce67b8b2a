/*
 * Tournament login data plus the challenge type and the start and end promotion popups that
 * ChallengeService exposes.
 */
using BoardKings.LoginSettings;
using BoardKings.Tournament.Data;

namespace BoardKings.Challenge.Data
{
	public class ChallengeLoginData : TournamentLoginData
	{
		public TrialTypes ChallengeType { get; set; }

		public PromotionPopupData StartPopup { get; set; }
		public PromotionPopupData EndPopup { get; set; }
	}
}
