/*
 * Per-building difference between two boards: signed level and skin deltas, damage and occupancy
 * changes, or a marker for a building on only one side.
 */
using BoardKings.Utils;

namespace BoardKings.Board.DeltaUtils
{
    public class BuildingDataDelta : IDeltaComparer
    {
        public int LevelDelta;
        public int SkinVariationDelta;
        public BoolDeltaType DamageDelta;
        public OccupyDelta OccupyStatusDelta;

        /// <summary>
        /// Markers are told apart by reference; their fields stay at defaults, and one instance
        /// serves every comparison.
        /// </summary>
        public static BuildingDataDelta OnlyAExists = new BuildingDataDelta();

        public static BuildingDataDelta OnlyBExists = new BuildingDataDelta();


        public override string ToString() {
            if (this == OnlyAExists) return "Only A exists";
            if (this == OnlyBExists) return "Only B exists";

            return (HasDelta)
                ? string.Format("[BuildingDataDelta: LevelDelta={0}, SkinVariationDelta={1}, DamageDelta={2}, OccupyStatusDelta={3}]", LevelDelta, SkinVariationDelta, DamageDelta, OccupyStatusDelta)
                : "Equals";
        }

        /// <summary>
        /// A marker always counts as a difference, even though its own fields are zero.
        /// </summary>
        public bool HasDelta {
            get {
                return this == OnlyAExists
                    || this == OnlyBExists
                    || LevelDelta != 0
                    || SkinVariationDelta != 0
                    || DamageDelta != BoolDeltaType.None
                    || OccupyStatusDelta != OccupyDelta.None;
            }
        }
    }
}
