/*
 * Record of one trial's state: id and name are fixed at construction, while state, prize theme,
 * remaining seconds, claim flag, condition score and description stay settable afterwards.
 */
using BoardKings.Tournament.Data;

namespace BoardKings.PlayerTrial.Data
{
    public class TrialServiceData
    {
        public TrialServiceData(string trialId, string trialName, TournamentStateType state)
        {
            TrialId = trialId;
            TrialName = trialName;
            State = state;
        }

        public string TrialId { get; private set; }
        public string TrialName { get; private set; }
        /// <summary>
        /// Stays null unless assigned after construction, since the constructor leaves it unset.
        /// </summary>
        public byte? PrizeThemeId { get; set; }

        public int TrialRemainingTimeInSeconds { get; set; }
        public bool PrizeClaimed { get; set; }
        public long PlayerConditionScore { get; set; }
        public string TrialDescription { get; set; }

        public TournamentStateType State { get; set; }
    }
}
