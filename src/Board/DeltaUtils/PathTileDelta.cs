/*
 * Per-tile difference between two boards: whether the linked building changed, how the cop flag
 * changed, or a one-side marker.
 */
using BoardKings.Utils;

namespace BoardKings.Board.DeltaUtils
{
    public class PathTileDelta : IDeltaComparer
    {
        /// <summary>
        /// True when the two tiles' linked building indices differ.
        /// </summary>
        public bool LinkedBuildingIndexMatching;
        public BoolDeltaType HasCopDelta;


        /// <summary>
        /// Shared markers compared by reference; their fields stay default, so only identity makes
        /// them count in HasDelta.
        /// </summary>
        public static PathTileDelta OnlyAExists = new PathTileDelta();

        public static PathTileDelta OnlyBExists = new PathTileDelta();


        public override string ToString() {
            if (this == OnlyAExists) return "Only A exists";
            if (this == OnlyBExists) return "Only B exists";

            return (HasDelta)
                ? string.Format("[PathTileDelta: LinkedBuildingIndexMatching={0}, HasCopDelta={1}, HasDelta={2}]", LinkedBuildingIndexMatching, HasCopDelta, HasDelta)
                : "Equals";
        }

        public bool HasDelta {
            get {
                return HasCopDelta != BoolDeltaType.None
                    || LinkedBuildingIndexMatching
                    || this == OnlyAExists
                    || this == OnlyBExists;
            }
        }
    }
}
