/*
 * Serializable state of one board building, with an equivalence check, cloning and a string form
 * used as a checksum; the identifier string comes from BuildingUtils.
 */
using System;
using BoardKings.Game.Configuration;
using BoardKings.Player;

namespace BoardKings.Building
{
    [Serializable]
    public class BuildingData
    {
        public BuildingData()
        {
            Type = BuildingType.Regular;
            Level = 0;
            SkinVariation = 0;
            IsDamaged = false;
            LandmarkId = null;
        }
        
        public BuildingType Type { get; set; }
        public int Level { get; set; }
        public int LogicalLevel { get; set; }
        public int HighestLevel { get; set; }
        public byte SkinVariation { get; set; }
        public bool IsDamaged { get; set; }
        public BasePlayer OccupiedBy { get; set; }
        public int? LandmarkId { get; set; }
        public byte NumberOfTiles { get; set; }
        public string BuildingIdentifier => BuildingUtils.GetBuildingIdentifierFromBuildingData(this);

        /// <summary>
        /// LogicalLevel and HighestLevel are not compared, so buildings differing only in those
        /// count as equivalent; a null argument never matches.
        /// </summary>
        public bool IsEquivalent(BuildingData otherBuilding)
        {
            if (otherBuilding == null) { return false; }

            return Type == otherBuilding.Type
                    && Level == otherBuilding.Level
                    && SkinVariation == otherBuilding.SkinVariation
                    && IsDamaged == otherBuilding.IsDamaged
                    && OccupiedBy == otherBuilding.OccupiedBy
                    && LandmarkId == otherBuilding.LandmarkId
                    && NumberOfTiles == otherBuilding.NumberOfTiles;
        }

        /// <summary>
        /// Copies every property; OccupiedBy goes through CloneAsBasePlayer instead of direct
        /// assignment, and a null occupant stays null.
        /// </summary>
        public BuildingData Clone()
        {
            return new BuildingData
            {
                Type = Type,
                Level = Level,
                LogicalLevel = LogicalLevel,
                SkinVariation = SkinVariation,
                IsDamaged = IsDamaged,
                OccupiedBy = OccupiedBy != null ? OccupiedBy.CloneAsBasePlayer() : null,
                HighestLevel = HighestLevel,
                LandmarkId = LandmarkId,
                NumberOfTiles = NumberOfTiles,
            };
        }

        /// <summary>
        /// An undamaged, unoccupied landmark collapses to its id alone, e.g. LandmarkId 5 gives
        /// "#5#"; any other building uses the full data string.
        /// </summary>
        public string GetChecksum()
        {
            var isDefaultLandmark = LandmarkId != null && IsDamaged == false && OccupiedBy == null;
            return isDefaultLandmark ? $"#{LandmarkId}#" : GetDataString();
        }

        /// <summary>
        /// Fields joined by commas between # marks in fixed order; LogicalLevel and HighestLevel
        /// are left out, a null occupant or landmark becomes empty, and Type is written as its byte
        /// value. E.g. undamaged, level 2, unoccupied, skin 0, no landmark, one tile gives
        /// "#False,2,,0,T,,1#" with T the type byte.
        /// </summary>
        public string GetDataString()
        {
            return
                $"#{IsDamaged},{Level}," +
                $"{(OccupiedBy == null ? string.Empty : OccupiedBy.GetDataString())}," +
                $"{SkinVariation}," +
                $"{(byte)Type}," +
                $"{LandmarkId}," +
                $"{NumberOfTiles}#";
        }
    }
}
