/*
 * Connects the quest badge view to the quest model. While registered, it listens for
 * DisplayAffordableQuestsSignal and on each dispatch either shows the model's affordable quest
 * count on the badge or hides the badge when that count is zero.
 */
using strange.extensions.mediation.impl;
using BoardKings.GUI.Base;
using BoardKings.GUI.Signals;
using BoardKings.Quests.Signals;
using BoardKings.Tutorial.Signals;

namespace BoardKings.Quests
{
    public class QuestBadgeMediator : BaseBadgeMediator
    {
        #region Fields

        [Inject]
        public QuestBadgeView QuestBadgeView { get; set; }

        [Inject]
        public IQuestModel QuestModel { get; set; }

        [Inject]
        public DisplayAffordableQuestsSignal DisplayAffordableQuestsSignal { get; set; }

        /// <summary>
        /// Hands the injected view to the base mediator, which uses it for showing and clearing the
        /// badge.
        /// </summary>
        protected override BaseBadgeView BaseBadgeView { get { return QuestBadgeView; } }

        #endregion


        #region Public Methods

        public override void OnRegister()
        {
            base.OnRegister();
            DisplayAffordableQuestsSignal.AddListener(DisplayAffordableQuests);
        }

        /// <summary>
        /// Undoes OnRegister in reverse order: the listener is removed first, then base cleanup
        /// runs.
        /// </summary>
        public override void OnRemove()
        {          
            DisplayAffordableQuestsSignal.RemoveListener(DisplayAffordableQuests);
            base.OnRemove();
        }

        #endregion

        #region Handlers

        /// <summary>
        /// Reads the count cached on the model without recomputing it, so
        /// QuestModel.UpdateAffordableQuestsCount must already have run. A count of 3 shows "3",
        /// and 0 hides the badge.
        /// </summary>
        public void DisplayAffordableQuests()
        {
            int affordableQuestCount = QuestModel.AffordableQuestsCount;

            if (affordableQuestCount == 0)
            {
                ClearAndHideBadge();
                return;
            }

            SetAndShowBadge(affordableQuestCount);
        }

        #endregion
    }
}
