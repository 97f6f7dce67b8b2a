/*
 * Maps Front to -1 and any other direction to 1, the sign used for the looping track scroll.
 */
namespace BoardKings.TrainSystem
{
    public static class TrainUtil
    {
        public static int GetIntDirection(TrainDirectionType direction)
        {
            return direction == TrainDirectionType.Front ? -1 : 1;
        }
    }
}
