/*
 * News item for one of the player's buildings being hit, recording the building index and whether
 * it was damaged or destroyed; that damage type picks both the verb in the message and which
 * analytics counter goes up.
 */
using BoardKings.News;
using BoardKings.Player;
using BoardKings.Mingleboard.Data;

namespace DataObjects.Player.Data.News
{
    public class DamageDestroyNewsItem : BaseBuildingNewsItem
    {
        private readonly string DAMAGE_INFO_TEXT = "{0} one of your buildings";
        private readonly string DAMAGE_TEXT = "Damaged";
        private readonly string DESTROY_TEXT = "Destroyed";

        public DamageDestroyNewsItem(BasePlayer byWhom, byte buildingIndex, BuildingDamageType damageType)
            : base(byWhom, buildingIndex)
        {
            DamageType = damageType;
        }

        #region Public Properties

        public BuildingDamageType DamageType { get; set; }

        #endregion

        public override string GetInfoText()
        {
            // Any damage type other than Damage is worded as Destroyed.
            var resultText = DamageType == BuildingDamageType.Damage ? DAMAGE_TEXT : DESTROY_TEXT;
            return string.Format(DAMAGE_INFO_TEXT, resultText);
        }

        public override void UpdateNewsAnalyticParam(NewsAnalyticParams newsAnalyticParam)
        {
            // Two separate checks rather than if/else: a damage type that is neither Damage nor
            // Destroy raises no counter at all.
            if (DamageType == BuildingDamageType.Damage)
            {
                newsAnalyticParam.IncreaseBuildingsDamaged();
            }

            if (DamageType == BuildingDamageType.Destroy)
            {
                newsAnalyticParam.IncreaseBuildingsDestroyed();
            }
        }
    }
}
