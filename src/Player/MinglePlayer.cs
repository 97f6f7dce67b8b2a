using BoardKings.Economy;

namespace BoardKings.Player
{
    /// <summary>
    /// Extends the base player with a resource bundle. Both the constructor and CloneAsMinglePlayer
    /// call Clone on the resources rather than keeping the given reference.
    /// </summary>
    public class MinglePlayer : BasePlayer
    {
        public BKResource Resources;

        public MinglePlayer()
        {
        }

        public MinglePlayer(BasePlayer playerData, BKResource resources) : base(playerData)
        {
            // The resources argument must not be null, since Clone is called on it.
            Resources = resources.Clone();
        }

        /// <summary>
        /// Resources must be set before cloning: an instance made with the empty constructor has
        /// null Resources, and Resources.Clone() would throw.
        /// </summary>
        public MinglePlayer CloneAsMinglePlayer()
        {
            return new MinglePlayer
            {
                Avatar = Avatar,
                FacebookId = FacebookId,
                Name = Name,
                Score = Score,
                PublicPlayerId = PublicPlayerId,
                Resources = Resources.Clone(),
                ImageId = ImageId,
                AvatarSize = AvatarSize,
                IsBonusReward = IsBonusReward,
                IsOnline = IsOnline,
                Rounds = Rounds
            };
        }
    }
}
