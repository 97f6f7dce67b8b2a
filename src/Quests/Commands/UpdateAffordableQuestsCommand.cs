/*
 * Recounts affordable quests in the quest model, then signals that they should be displayed; the
 * recount comes first so the display reads the new count.
 */
namespace BoardKings.Quests.Commands
{
    using BoardKings.Quests.Signals;
    using strange.extensions.command.impl;

    public class UpdateAffordableQuestsCommand : Command
    {
        [Inject]
        public IQuestModel QuestModel { get; set; }

        [Inject]
        public DisplayAffordableQuestsSignal DisplayAffordableQuestsSignal { get; set; }

        public override void Execute()
        {
            QuestModel.UpdateAffordableQuestsCount();
            DisplayAffordableQuestsSignal.Dispatch();
        }
    }
}
