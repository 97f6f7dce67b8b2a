/*
 * A train step for a cutscene: it holds which train action to run, its direction and its speed
 * type. The caller chooses ShouldWait, and ActionType reports TrainAction.
 */
using BoardKings.TrainSystem;

namespace BoardKings.Cutscenes.Action
{
    public class TrainCutsceneAction : CutsceneActionBase
    {
        public TrainCutsceneAction(TrainCutsceneActionType trainActionType, bool shouldWait, TrainDirectionType direction, TrainSpeedType speedType)
            : base(shouldWait)
        {
            TrainActionType = trainActionType;
            Direction = direction;
            SpeedType = speedType;
        }

        public override GeneralCutsceneActionType ActionType { get { return GeneralCutsceneActionType.TrainAction; } }

        public TrainCutsceneActionType TrainActionType { get; private set; }
        public TrainDirectionType Direction { get; private set; }
        public TrainSpeedType SpeedType { get; private set; }
    }
}
