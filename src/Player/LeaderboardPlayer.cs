/*
 * Extends the base player with a tournament score and a leaderboard position. The three-argument
 * constructor starts from an existing player's base data and adds both values.
 * CloneAsLeaderboardPlayer builds a fresh instance from the listed fields.
 */
namespace BoardKings.Player
{
    public class LeaderboardPlayer : BasePlayer
    {
        public LeaderboardPlayer()
        {
        }

        public LeaderboardPlayer(BasePlayer playerData, long tournamentScore, int position) : base(playerData)
        {
            TournamentScore = tournamentScore;
            Position = position;
        }

        public long TournamentScore{ get; set; }
        public int Position { get; set; }

        /// <summary>
        /// Only the listed fields are carried over; any other base player field keeps its default
        /// in the clone.
        /// </summary>
        public LeaderboardPlayer CloneAsLeaderboardPlayer ()
        {
            return new LeaderboardPlayer
            {
                Avatar = Avatar,
                FacebookId = FacebookId,
                Name = Name,
                Score = Score,
                PublicPlayerId = PublicPlayerId,
                ImageId = ImageId,
                AvatarSize = AvatarSize,
                IsBonusReward = IsBonusReward,
                TournamentScore = TournamentScore,
                Position = Position,
            };
        }
    }
}
