/*
 * Town hall sequence: prepare, play the entering sequence as a promise, and finish.
 */
using RSG;

namespace BoardKings.LevelUp
{
    public interface ITownHallController
    {
        void PrepareTownhall();
        IPromise PlayTownhallEnteringSequence();
        void FinishSequence();
    }
}
