/*
 * Applies layout quest state from the last login response once the post-login sequencer reaches
 * this item, and signals completion only after any running cutscene ends. Execute only enqueues
 * the command, and only on the player's own board; Run then sets the quest item tiles and the
 * layout quest.
 */
using BoardKings.Board;
using BoardKings.Building;
using BoardKings.Cutscenes.Action;
using BoardKings.Cutscenes.Signals;
using BoardKings.Game.Communication;
using BoardKings.Game.Session;
using BoardKings.Player;
using BoardKings.Layouts;
using BoardKings.StartupSequence.Commands;
using System.Collections.Generic;
using System.Linq;

namespace BoardKings.Game.StartupSequence.Commands
{
    public class SetLayoutQuestCutsceneCommand : BasePostLoginSequenceItemCommand
    {
        [Inject] public ISessionModel SessionModel { get; private set; }
        [Inject] public IBoardModel BoardModel { get; private set; }
        [Inject] public ICutsceneSystem CutsceneSystem { get; private set; }
        [Inject] public ILayoutQuestServiceUpdator LayoutQuestServiceUpdator { get; private set; }
        [Inject] public IPostLoginSequencer PostLoginSequencer { get; private set; }
        [Inject] public CutsceneHasEndedSignal CutsceneHasEndedSignal { get; private set; }
        
        #region BasePostLoginSequenceItemCommand
        public override void Execute()
        {
            // Only set this if we are on our own board.
            if (!BoardModel.IsOwnBoard)
            {
                // On someone else's board the command is never added, so Run is never reached.
                return;
            }

            PostLoginSequencer.AddToSequence(this);
        }
        
        public override void Run()
        {
            SetLayoutQuest();
        }          

        #endregion
        
        private void SetLayoutQuest()
        {
            ServerResponseLogin loginResponse = SessionModel.LastLoginResponse;
            //Set Layout Items
            List<int> layoutItemsToSet = loginResponse.RemoteBoardOwner == null ? loginResponse.LocalQuestItemTiles : loginResponse.MingleQuestItemTiles;
            // A login response without a remote board owner uses the local quest tiles; otherwise
            // the mingle tiles are used.
            LayoutQuestServiceUpdator.SetQuestItems(layoutItemsToSet, false);
            
            //Trigger Sync Event
            BuildingUpgradeData layoutQuestUpgradeData = loginResponse.Quests.FirstOrDefault(quest => quest.QuestType == QuestType.NewLayout);
            // FirstOrDefault yields null when no NewLayout quest exists, and that null is passed
            // on unchanged.
            LayoutQuestServiceUpdator.SetLayoutQuest(layoutQuestUpgradeData, /*isLayoutQuestNew*/false, /*allowInstantSnap*/true);

            // If a cutscene is running, completion waits for the next cutscene-ended signal,
            // subscribed once; otherwise the sequencer is told right away.
            if ( CutsceneSystem.IsCutscenePlaying)
            {
                CutsceneHasEndedSignal.AddOnce(NotifyDone);    
            }
            else
            {
                NotifyDone();
            }
        }
    }
}
