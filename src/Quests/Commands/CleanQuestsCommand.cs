/*
 * Clears all building quests by handing the quest model an empty upgrade array in place of the
 * current data.
 */
using BoardKings.Building;

namespace BoardKings.Quests.Commands
{
    using BoardKings.Quests.Signals;
    using strange.extensions.command.impl;
   
    public class CleanQuestsCommand : Command
    {
        #region Injectors
        [Inject]
        public IQuestModel QuestModel { get; private set; }
        #endregion

        #region Core
        public override void Execute()
        {
            QuestModel.SetBuildingUpgradeData(new BuildingUpgradeData[]{},true);
        }
        #endregion
    }
}
