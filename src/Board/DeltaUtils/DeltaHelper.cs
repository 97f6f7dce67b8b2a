/*
 * Maps a bool pair to a change kind: true then false gives BFalseATrue, false then true
 * AFalseBTrue, equal values None.
 */
using BoardKings.Utils;

namespace BoardKings.Board.DeltaUtils
{
    public static class DeltaHelper
    {
        public static BoolDeltaType GetBoolDelta(bool a, bool b) {
            if (a && !b) return BoolDeltaType.BFalseATrue;
            if (!a && b) return BoolDeltaType.AFalseBTrue;

            return BoolDeltaType.None;
        }
    }
}
