/*
 * Server reply to a landing-quest purchase, carrying the player's resources from its base type
 * plus three optional parts: a new cop tile, an updated landing quest and a cop offer price. The
 * success command applies each nullable part only when it is present.
 */
namespace BoardKings.Building
{
    using BoardKings.Game.Communication;
    using BoardKings.Quests;

    public class ServerResponseLandingQuestPurchase : BaseServerPlayerResourceResponse
    {
        #region Members
        private const string NEW_COP_POSITION_FORMAT = "NewCopPosition: {0} ";
        private const string LANDING_QUEST_FORMAT = "LandedBuildingType: {0}, NextCopGemPrice: {1}";
        #endregion

        #region Properties  
        public byte? NewCopPosition { get; set; }

        public LandingQuest LandingQuest { get; set; }

        public int? CopOfferPrice { get; set; }
        #endregion

        #region Overrides
        /// <summary>
        /// Builds a log line from whichever of the cop position and the landing quest are set, and
        /// returns an empty string when neither is set.
        /// </summary>
        public override string ToString()
        {            
            string stringValue = string.Empty;

            if(NewCopPosition != null)
            {
                stringValue = string.Format(NEW_COP_POSITION_FORMAT, NewCopPosition);
            }

            if (LandingQuest != null)
            {
                stringValue = string.Format(LANDING_QUEST_FORMAT, LandingQuest.LandedBuildingType, LandingQuest.Price.PremiumCurrency);
            }

            return stringValue;
        }
        #endregion
    }
}
