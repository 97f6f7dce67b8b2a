using BoardKings.Economy;

namespace BoardKings.Game.Communication
{
    public class BaseServerPlayerResourceResponse : BaseServerResponse
    {
        /// <summary>
        /// This is the current total of resources, unlike the gained amount below.
        /// </summary>
        public BKResource CurrentResources { get; set; }

        /// <summary>
        /// This is not current resource!
        /// This is only the reward given from the jail fine!
        /// Should not be displayed anywhere - it just for analytic purposes for now.
        /// </summary>
        public BKResource GainedJailFineResources { get; set; }

        /// <summary>
        /// DEPRECATED: Moved to D_Lobby
        /// Resoruces that were collected from climb that are paid and Pooled
        /// we need to do an animation of them climbing back to the pool bar.
        /// </summary>
        public BKResource? ClimablePoolResources { get; set; }
    }
}
